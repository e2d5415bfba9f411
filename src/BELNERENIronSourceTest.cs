/*
 * A debug screen for the ad manager. Start subscribes logging handlers to the manager's static
 * banner, interstitial and rewarded-video events, the app pause hook is forwarded, and OnGUI draws
 * a column of buttons that each log the press and then call one manager method. Initialize,
 * ValidateIntegration and SetAdaptersDebug are static, while load, show, hide and readiness calls
 * go through Instance. The handlers only log, so the Unity console shows the order in which button
 * presses and ad callbacks arrive.
 */
using UnityEngine;


//BELNERENIronSourceManager  IS的各個回調事件建議在外部類裏，例如CMPIronSourceTest.cs。-- 放在CMPIronSourceManager.cs會遇到Unity聲明周期遊戲對象無效的情況（放在此類中理解更容易）


public class BELNERENIronSourceTest : MonoBehaviour
{

    

    // Use this for initialization
    void Start()
    {
        // Subscribing in Start attaches the handlers before this component's first OnGUI, so no
        // button press can start a load before its callbacks are listening.
        Debug.Log("Init Start");
        //-----------------IS module callback event register start-----------------
        //-----Banner-----
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdLoaded += BannerOnAdLoaded;
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdFailedToLoad += BannerOnAdFailedToLoad;
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdOpening += BannerOnAdOpening; 
		BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdClosed += BannerOnAdClosed;
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdClick += BannerOnAdClick;
        // Banner is the only group with a leaving-application handler, which gives it six
        // subscriptions against five each for interstitial and rewarded video.
        BELNERENIronSourceManager.BELNERENIronSourceBannerOnAdLeavingApplication += BannerOnAdLeavingApplication;

        //-----Interstitial-----
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdLoaded += InterstitialOnAdLoaded;
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdFailedToLoad += InterstitialOnAdFailedToLoad;
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdOpening += InterstitialOnAdOpening;
               BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdClosed += InterstitialOnAdClosed;
        
        BELNERENIronSourceManager.BELNERENIronSourceInterstitialOnAdClick += InterstitialOnAdClick;
        //-----Video-----
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdLoaded += RewardVideoOnAdLoaded;
        // Rewarded video has no failed-to-load subscription, so a failed video load writes no CP:
        // line from this class.
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClosed += RewardVideoOnAdClosed;
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdOpening += RewardVideoOnAdOpening;
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdRewarded += RewardVideoOnAdRewarded;
        BELNERENIronSourceManager.BELNERENIronSourceRewardVideoOnAdClick += RewardVideoOnAdClick;

        //-----------------IS module callback event register end-----------------
    }

    void OnApplicationPause(bool isPaused)
    {
        // Unity passes true when the app is paused and false when it resumes, and the flag goes to
        // the manager unchanged.
        BELNERENIronSourceManager.OnPause(isPaused);
    }

    void OnApplicationDestroy()
    {
        BELNERENIronSourceManager.OnDestroy();
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame for layout and repaint, but GUILayout.Button
    /// returns true only on the event where the click is released, so each press makes one call.
    /// </summary>
    public void OnGUI()
    {
        
        if (GUILayout.Button("Init IS sdk", GUILayout.Width(500), GUILayout.Height(200))) 
        {
           Debug.Log("Init IS sdk");
            // No flag is kept here, so the load and show buttons below are not gated on this one
            // having been pressed.
            BELNERENIronSourceManager.Initialize("YOUR_IRONSOURCE_APP_KEY");

        }
        
        if (GUILayout.Button("banner load", GUILayout.Width(400), GUILayout.Height(200)))
        {
            Debug.Log("banner load");
            // Loading and showing are separate buttons, so BannerOnAdLoaded or
            // BannerOnAdFailedToLoad can be seen in the log before show is pressed.
            BELNERENIronSourceManager.Instance.RequestBanner(BELNERENIronSourceManager.BannerViewSize.BANNER, BELNERENIronSourceManager.BannerViewPostion.Bottom);
        }

        if (GUILayout.Button("banner show", GUILayout.Width(400), GUILayout.Height(200))) 
        {
           Debug.Log ("banner show");
           BELNERENIronSourceManager.Instance.ShowBannerView (0);
        }
        
        if (GUILayout.Button("banner hide", GUILayout.Width(400), GUILayout.Height(200)))
        {
            Debug.Log("banner hide");
            BELNERENIronSourceManager.Instance.HiddenBannerView ();
        }
        

        if (GUILayout.Button("interstitial load", GUILayout.Width(400), GUILayout.Height(200)))
        {
            Debug.Log("interstitial load");
            BELNERENIronSourceManager.Instance.RequestInterstitialAd(false);
        }

        if (GUILayout.Button("interstitial isReady", GUILayout.Width(400), GUILayout.Height(200)))
        {
            Debug.Log("interstitial isReady");
            // The result of the readiness check is not used here, and only the log line above
            // marks the press.
            BELNERENIronSourceManager.Instance.IsInterstitialReady();
        }

        if (GUILayout.Button("interstitial show", GUILayout.Width(400), GUILayout.Height(200))) 
        {
            Debug.Log ("interstitial show");
            BELNERENIronSourceManager.Instance.ShowInterstitialAd (0);
        }

        
        // Unlike banner and interstitial, rewarded video has no load button, so this panel only
        // checks its readiness and shows it.
        if (GUILayout.Button("video isReady", GUILayout.Width(400), GUILayout.Height(200)))
        {
            Debug.Log("video isReady");
            BELNERENIronSourceManager.Instance.IsRewardedVideoReady();
        }

        if (GUILayout.Button("video show", GUILayout.Width(400), GUILayout.Height(200))) 
        {
            Debug.Log ("video show");
            BELNERENIronSourceManager.Instance.ShowRewardedVideoAd (0);
        }

        if (GUILayout.Button("ValidateIntegration", GUILayout.Width(200), GUILayout.Height(200))) 
        {
            Debug.Log ("ValidateIntegration");
            BELNERENIronSourceManager.ValidateIntegration ();
        }

        //是否開啟適配器打印IS log
        if (GUILayout.Button("SetAdaptersDebug", GUILayout.Width(200), GUILayout.Height(200))) 
        {
            Debug.Log ("SetAdaptersDebug");
            BELNERENIronSourceManager.SetAdaptersDebug();
        }

        if (GUILayout.Button("PRIVIFEN-AD-TEST-VIEW", GUILayout.Width(200), GUILayout.Height(200)))
        {
            // This button only logs and calls nothing on the manager.
            Debug.Log("click PRIVIFEN-AD-TEST-VIEW button");
        }
        
    }

    #region BELNERENIronSourceManager callback register Handler

    //------------interstitial----------------------
    void InterstitialOnAdLoaded()
    {
        // Every handler logs with a CP: prefix, which separates ad callbacks from the unprefixed
        // button-press lines written in OnGUI.
        Debug.Log("CP:InterstitialOnAdLoaded");
    }

    void InterstitialOnAdFailedToLoad()
    {
        Debug.Log("CP:InterstitialOnAdFailedToLoad");
    }

    void InterstitialOnAdOpening()
    {
        Debug.Log("CP:InterstitialOnAdOpening");

    }

     void InterstitialOnAdClosed()
     {
        Debug.Log("CP:InterstitialOnAdClosed");
     }

   void InterstitialOnAdClick()
    {
        Debug.Log("CP:InterstitialOnAdClick");
    }
    //-------------end interstitial-----------------


    //----------------rewarded video------------------
    void RewardVideoOnAdLoaded()
    {
        Debug.Log("CP:RewardVideoOnAdLoaded");
    }

    void RewardVideoOnAdOpening()
    {
        Debug.Log("CP:RewardVideoOnAdOpening");
    }

    void RewardVideoOnAdClosed()
    {
        Debug.Log("CP:RewardVideoOnAdClosed");
    }

    void RewardVideoOnAdRewarded()
    {
        // The handler takes no parameters, so no reward details reach it, and it only marks that
        // the rewarded event fired.
        Debug.Log("CP:RewardVideoOnAdRewarded");
    }

    void RewardVideoOnAdClick()
    {
        Debug.Log("CP:RewardVideoOnAdClick");
    }
    //--------------end rewarded video-----------------


    #region Banner callback handlers

    void BannerOnAdLoaded()
    {
        Debug.Log("CP:BannerOnAdLoaded");
    }

    void BannerOnAdFailedToLoad()
    {
        Debug.Log("CP:BannerOnAdFailedToLoad");
    }

    void BannerOnAdOpening()
    {
        Debug.Log("CP:BannerOnAdOpening");
    }

     void BannerOnAdClosed()
     {
        Debug.Log("CP:BannerOnAdClosed");
     }

    void BannerOnAdClick()
    {
        Debug.Log("CP:BannerOnAdClick");
    }

    void BannerOnAdLeavingApplication()
    {
        Debug.Log("CP:BannerOnAdLeavingApplication");
    }
    #endregion

    #endregion
}
