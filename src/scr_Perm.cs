/*
 * Holds the game's persistent static state: level, gems, vibration flags, consent, the per-level
 * stage count and the environment colours. Awake runs Load first, because SetLevel and
 * SetEnvironment both derive their values from the loaded i_level. Awake also starts the analytics
 * and Facebook SDKs, and Start sets up ads. Save and Load move the same fields, including fields
 * owned by scr_Game, scr_Map and scr_Shop, through one JSON file. Other scripts call the static
 * helpers for difficulty and enemy selection, and the instance methods show ads and send an
 * AppsFlyer event for each ad or game outcome.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections.Generic;
using Facebook.Unity;

public class scr_Perm : MonoBehaviour
{
    public static int i_level;
    public static int i_stages;
    public static int i_gems;
    public static bool bl_vibrate = true;
    public static bool bl_iphone;
    public static bool bl_setVibrate = true;
    public static int i_enemies = 0;

    public static bool pushnotstart;
    public static bool accept;
    /// <summary>
    /// revive is an instance field, unlike the statics around it. While it is true, ShowReward and
    /// ShownInterstitial show nothing.
    /// </summary>
    public bool revive;

    public static Color c_water, c_ground, c_bridge, c_markierung;
    public Material mat_objects; public Texture t_normal, t_dark, t_orange, t_pink, t_ice, t_blue;
    public static int environment;
    [Space(32)]
    public Material mat_haus1; public Material mat_haus2; public Material mat_haus3; public Texture[] txt_red, txt_orange, txt_yellow, txt_lila;
    [Space(32)]
    [Header("0 grün, 1 orange, 2 blau, 3 rot, 4 lila")]
    public Material mat_baum1; public Material mat_baum2; public Material mat_baum3;
    
    [Space(16)]
    public Texture[] txt_baum1, txt_baum2, txt_baum3;

    /// <summary>
    /// type collects enemy names from CalculateEnemies.
    /// </summary>
    public static List<string> type = new List<string>();
    public static int i_levelabstand = 0;

    public static int difficulty;

    void Awake()
    {
        // In Unity a non-zero vSyncCount overrides targetFrameRate, so vSync is turned off first
        // for the 60 fps cap to apply.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        Load();
        SetLevel();
        SetEnvironment();
        SetVibration();

        CMPlaySDKUtils.Initialize();
        CMPlaySDKUtils.Instance.SetUnityInit(true);

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");


        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");

        // ActivateApp is called only after Facebook is initialized, either at once or from the
        // FB.Init callback.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            //Handle FB.Init
            FB.Init(() => {
                FB.ActivateApp();
            });
        }


    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app is resuming, so Facebook activation is repeated on
        // each return.
        if (pauseStatus == false)
        {
            //被唤回
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() => {
                    FB.ActivateApp();
                });
            }


        }

    }

    private void Start()
    {
        BELNERENIronSourceManager.Initialize("YOUR_IRONSOURCE_APP_KEY", true, "", "", "", "", "", "", "", "", "", "");
        // An interstitial is requested at start so that one can be ready by the time
        // ShownInterstitial is first called.
        BELNERENIronSourceManager.Instance.RequestInterstitialAd(false);
    }

    public void BannerShow()
    {
        BELNERENIronSourceManager.Instance.RequestBanner(BELNERENIronSourceManager.BannerViewSize.BANNER, BELNERENIronSourceManager.BannerViewPostion.Bottom);
        InfoBanner();
    }

    public bool CheckNet()
    {
        // Readiness of a rewarded video is used as the check for a network connection.
        return BELNERENIronSourceManager.Instance.IsRewardedVideoReady();
    }

    /// <summary>
    /// Returns true only when a rewarded video was actually shown; a revive already in progress or
    /// an unready video gives false and sends no event.
    /// </summary>
    public bool ShowReward()
    {
        bool isShowReady = false;
        if (!revive&&BELNERENIronSourceManager.Instance.IsRewardedVideoReady())
        {
            BELNERENIronSourceManager.Instance.ShowRewardedVideoAd(0, 0, 0, 0);
            InfoRewardRevive();
            isShowReady = true;
        }
        return isShowReady;
    }

    public void ShownInterstitial()
    {
        if (!revive)
        {
            if (BELNERENIronSourceManager.Instance.IsInterstitialReady())
            {
                BELNERENIronSourceManager.Instance.ShowInterstitialAd(0, 0, 0, 0);
                InfoInterstitial();
            }
            else
            {
                // When no interstitial is ready, a new request is made for a later call, and the
                // miss is logged as a no-network event.
                BELNERENIronSourceManager.Instance.RequestInterstitialAd(false);
                InfoNoNetworkInterstitial();
            }
        }
    }

    /// <summary>
    /// Each Info method sends one AppsFlyer rich event with a single key. InfoStart, InfoWin and
    /// InfoFail send the current i_level as the value; the others send "1".
    /// </summary>
    public void InfoInterstitial()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("showInterstitial", "1");
        AppsFlyer.trackRichEvent("ShowInterstitial", eventValue);
    }

    public void InfoNoNetworkInterstitial()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("no_network_interstitial", "1");
        AppsFlyer.trackRichEvent("No_Net_Interstitial", eventValue);
    }

    public void InfoBanner()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("showBanner", "1");
        AppsFlyer.trackRichEvent("ShowBanner", eventValue);
    }

    public void InfoRewardRevive()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("showReward(Revive)", "1");
        AppsFlyer.trackRichEvent("ShowReward(Revive)", eventValue);
    }

    public void InfoRewardGems()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("showReward(Gems)", "1");
        AppsFlyer.trackRichEvent("ShowReward(Gems)", eventValue);
    }

    public void InfoStart()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("gameStart", i_level.ToString());
        AppsFlyer.trackRichEvent("GameStart", eventValue);
    }

    public void InfoWin()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("gameWin", i_level.ToString());
        AppsFlyer.trackRichEvent("GameWin", eventValue);
    }

    public void InfoFail()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("gameFail", i_level.ToString());
        AppsFlyer.trackRichEvent("GameFail", eventValue);
    }


    /// <summary>
    /// Maps the level to the number of stages: levels 0 and 1 give 2, levels 2 and 3 give 3, levels
    /// 4 to 6 give 4, and 7 or more give 5. scr_LevelBar builds one marker per stage.
    /// </summary>
    void SetLevel()
    {
        if (i_level <= 1)
        {
            i_stages = 2;
        }
        else if (i_level <= 3)
        {
            i_stages = 3;
        }
        else if (i_level <= 6)
        {
            i_stages = 4;
        }
        else
        {
            i_stages = 5;
        }
    }

    public static int CheckMesh()
    {
        // Gives the level's position within its group of five, from 0 to 4.
        return i_level % 5;
    }

void SetEnvironment()
    {
        // Each environment spans five levels, and the set repeats every 30 levels. For example,
        // level 37 gives 37 % 30 = 7 and 7 / 5 = 1, so environment 1. Level 29 gives 5, which
        // takes the final else branch.
        environment = i_level%(6*5)/5;

        if (environment == 0)
        {
            // Hues are given in degrees and divided by 360 because HSVToRGB takes all three
            // components in the 0 to 1 range.
            c_water = Color.HSVToRGB((float)225 / 360, 1, 1);
            c_ground = Color.HSVToRGB((float)25 / 360, 1, 1);
            c_markierung = Color.HSVToRGB((float)25 / 360, 1, 0.375f);
            c_bridge = Color.HSVToRGB((float)25 / 360, 1, 0.625f);
            // The fog in most environments uses saturation 0.175, which is 0.125 plus 0.05, so it
            // stays close to white.
            RenderSettings.fogColor = Color.HSVToRGB((float)180 / 360,0.125f+0.05f,1);
            mat_objects.SetTexture("_MainTex", t_normal);

            SetHouseMaterial(0);SetBaumMaterial(3);
        }
        else if (environment == 1)
        {
            c_water = Color.HSVToRGB((float)230 / 360, 1, 1);
            c_ground = Color.HSVToRGB((float)20 / 360, 1, 1);
            c_markierung = Color.HSVToRGB((float)20 / 360, 1, 0.375f);
            c_bridge = Color.HSVToRGB((float)20 / 360, 1, 0.625f);
            RenderSettings.fogColor = Color.HSVToRGB((float)25 / 360, 0.125f + 0.05f, 1);
            mat_objects.SetTexture("_MainTex", t_orange);

            SetHouseMaterial(3);SetBaumMaterial(0);
        }
        else if(environment == 2)
        {
            c_water = Color.HSVToRGB((float)160 / 360, 1, 0.25f);
            c_ground = Color.HSVToRGB((float)120 / 360, 0.625f, 1);
            c_markierung = Color.HSVToRGB((float)160 / 360, 1, 0.375f);
            c_bridge = Color.HSVToRGB((float)120 / 360, 0.625f, 0.625f);
            RenderSettings.fogColor = Color.HSVToRGB((float)60 / 360, 0.125f + 0.05f, 1);
            mat_objects.SetTexture("_MainTex", t_dark);

            SetHouseMaterial(2);SetBaumMaterial(1);
        }
        else if(environment == 3)
        {
            c_water = Color.HSVToRGB((float)350 / 360, 0.88f, 1);
            c_ground = Color.HSVToRGB((float)350 / 360, 0.75f, 1);
            c_markierung = Color.HSVToRGB((float)350 / 360, 1, 0.375f);
            c_bridge = Color.HSVToRGB((float)350 / 360, 0.75f, 0.625f);
            RenderSettings.fogColor = Color.HSVToRGB((float)25 / 360, 0.125f + 0.05f, 1);
            mat_objects.SetTexture("_MainTex", t_pink);

            SetHouseMaterial(3);SetBaumMaterial(2);
        }
        else if(environment == 4)
        {
            c_water = Color.HSVToRGB((float)200 / 360, 0.25f, 0.375f);
            c_ground = Color.HSVToRGB((float)25 / 360, 0, 0.5f);
            c_markierung = Color.HSVToRGB((float)205 / 360, 0, 0.25f);
            c_bridge = Color.HSVToRGB((float)25 / 360, 0, 0.375f);
            RenderSettings.fogColor = Color.HSVToRGB((float)160 / 360, 0.25f, 1);
            mat_objects.SetTexture("_MainTex", t_ice);

            SetHouseMaterial(1);SetBaumMaterial(4);
        }
        else
        {
            c_water = Color.HSVToRGB((float)205 / 360, 1, 0.375f);
            c_ground = Color.HSVToRGB((float)205 / 360, 0.75f, 1);
            c_markierung = Color.HSVToRGB((float)205 / 360, 1, 0.375f);
            c_bridge = Color.HSVToRGB((float)205 / 360, 0.75f, 0.625f);
            RenderSettings.fogColor = Color.HSVToRGB((float)280 / 360, 0.125f + 0.05f, 1);
            mat_objects.SetTexture("_MainTex", t_blue);

            SetHouseMaterial(0);SetBaumMaterial(3);
        }
    }

    /// <summary>
    /// Chooses one of four three-texture sets and puts its textures in order on the three house
    /// materials. Each chosen array needs at least three entries.
    /// </summary>
    public void SetHouseMaterial(int i)
    {
        Texture[] texture = new Texture[0];

        switch (i)
        {
            case 0:
                texture = txt_red;
                break;
            case 1:
                texture = txt_orange;
                break;
            case 2:
                texture = txt_yellow;
                break;
            case 3:
                texture = txt_lila;
                break;
        }

        mat_haus1.SetTexture("_MainTex", texture[0]);
        mat_haus2.SetTexture("_MainTex", texture[1]);
        mat_haus3.SetTexture("_MainTex", texture[2]);
    }

    public void SetBaumMaterial(int i)
    {
        // The three tree arrays are indexed in parallel, so each needs an entry at index i.
        // SetEnvironment passes values from 0 to 4.
        mat_baum1.SetTexture("_MainTex", txt_baum1[i]);
        mat_baum2.SetTexture("_MainTex", txt_baum2[i]);
        mat_baum3.SetTexture("_MainTex", txt_baum3[i]);
    }

    void SetVibration()
    {
        // Only iPhone and Android set these flags. Other platforms keep the field defaults, where
        // bl_vibrate starts true.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            bl_iphone = true;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            bl_vibrate = true;
            bl_iphone = false;
        }
    }

    /// <summary>
    /// Collects state from scr_Perm, scr_Game, scr_Map and scr_Shop into a Data object and
    /// overwrites data2.dat in the persistent data path with its JSON.
    /// </summary>
    public static void Save()
    {
        Data data = new Data
        {
            i_level = i_level,
            i_best = scr_Game.i_best,
            i_money = i_gems,
            index = scr_Map.index,
            max = scr_Map.max,
            i_selectedSkin = scr_Shop.i_selectedSkin,
            bl_setVibrate = scr_Perm.bl_setVibrate,
            skins = scr_Shop.skins,
            pushnotstart = pushnotstart,
            accept = accept
        };

        File.WriteAllText(Application.persistentDataPath + "/data2.dat", JsonUtility.ToJson(data));
    }

    public void Load()
    {
        // If the file is missing, or if its JSON throws ArgumentException, data stays null and
        // every static keeps its current value.
        if (File.Exists(Application.persistentDataPath + "/data2.dat"))
        {
            Data data = null;
            try
            {
                data = JsonUtility.FromJson<Data>(File.ReadAllText(Application.persistentDataPath + "/data2.dat"));
            }
            catch (System.ArgumentException)
            {
            }

            if (data != null)
            {
                i_level = data.i_level;
                scr_Game.i_best = data.i_best;
                i_gems = data.i_money;
                scr_Map.index = data.index;
                scr_Map.max = data.max;
                scr_Shop.i_selectedSkin = data.i_selectedSkin;
                scr_Perm.bl_setVibrate = data.bl_setVibrate;

                // A saved null skins list does not replace the skins that scr_Shop already holds.
                if (data.skins != null)
                {
                    scr_Shop.skins = data.skins;
                }

                pushnotstart = data.pushnotstart;
                accept = data.accept;
            }
        }
    }

    /// <summary>
    /// Moves difficulty up on a win and down on a loss, with no limit; GetDifficulty applies the
    /// limits.
    /// </summary>
    public static void SetDifficulty(bool win)
    {
        if (win)
        {
            difficulty = difficulty+1;
        }
        else
        {
            difficulty = difficulty-1;
        }
    }

    public static void GetDifficulty()
    {
        // Clamps difficulty to the range 0 to 10 and writes the clamped value back, then adds it
        // to the speed. scr_Player.Restart resets the speed to 50 first, so a stored 12 becomes 10
        // and gives a speed of 60.
        difficulty = difficulty > 10 ? 10 : difficulty < 0 ? 0 : difficulty;
        scr_Player.playerSpeed = scr_Player.playerSpeed + difficulty;
    }

    /// <summary>
    /// Only levels above i_levelabstand get enemies. The enemy count is i_level / 5, and the types
    /// added depend on how far the level is past i_levelabstand, in bands of five. For example,
    /// with i_levelabstand 0, level 12 gives 2 enemies and adds Enemy3.
    /// </summary>
    public static void CalculateEnemies()
    {
        if (i_level > i_levelabstand)
        {
            i_enemies = i_level / 5;

            if(i_level < i_levelabstand+5)
            {
                // Names are appended to the existing entries of type.
                type.Add("Enemy1");
            }
            else if(i_level < i_levelabstand+10)
            {
                type.Add("Enemy2");
            }
            else if(i_level < i_levelabstand+15)
            {
                type.Add("Enemy3");
            }
            else if (i_level < i_levelabstand+20)
            {
                type.Add("Enemy1");
                type.Add("Enemy2");
            }
            else if (i_level < i_levelabstand+25)
            {
                type.Add("Enemy1");
                type.Add("Enemy3");
            }
            else if (i_level < i_levelabstand+30)
            {
                type.Add("Enemy2");
                type.Add("Enemy3");
            }
            else
            {
                type.Add("Enemy1");
                type.Add("Enemy2");
                type.Add("Enemy3");
            }
        }
        else
        {
            i_enemies = 0;
        }
        
    }
}

/// <summary>
/// JsonUtility serializes these public field names as the JSON keys, so renaming a field stops its
/// value from loading out of an existing file.
/// </summary>
[System.Serializable]
class Data
{
    public int i_level;
    public int i_best;
    public int i_money;
    public int index;
    public bool max;
    public int i_selectedSkin;
    public bool bl_setVibrate;
    public List<int> skins;

    public bool pushnotstart;
    public bool accept;
}
