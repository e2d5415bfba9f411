/*
 * Builds and runs one level of the scene. Start copies inspector references into static fields so
 * static methods can reach them, resets the static round flags, then Build places
 * scr_Perm.i_stages stages one after another along z, each with its cup, collectables and scenery,
 * followed by an end piece. GameStart unlocks play. When bl_waitEnd is set, Update calls End,
 * either after a delay or after a revive offer; End fills the win or fail panel and awards gems.
 * Update also drives the frame-timed animations: the gem counter, the score bounce, the panel
 * popup and the revive countdown.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using MoreMountains.NiceVibrations;

public class scr_Game : MonoBehaviour {

    /// <summary>
    /// Index into scr_cup that Weiter uses to pick the cup it rotates. Restart sets it back to 0.
    /// </summary>
    public static int stageNow;

    public GameObject pref_stage;
    public GameObject[] pref_end;
    public GameObject[] pref_endHouse;
    public GameObject[] pref_endForest;
    /// <summary>
    /// Ground transform (child 0) of the previously placed stage. Its z scale spaces the next stage
    /// or the end piece.
    /// </summary>
    Transform tr_preStage;
    /// <summary>
    /// Running placement point. z accumulates as each stage and the end piece are placed, and y is
    /// switched between -25.5 for stages and 1 for collectables.
    /// </summary>
    Vector3 v3_spawnPos = new Vector3(0, 25.5f, 0);
    /// <summary>
    /// Collectable layouts for stage indices 0 to 4, one array per stage. SpawnCollectables
    /// instantiates one random entry from the array that matches the stage index.
    /// </summary>
    public GameObject[] obj_balls1;
    public GameObject[] obj_balls2;
    public GameObject[] obj_balls3;
    public GameObject[] obj_balls4;
    public GameObject[] obj_balls5;
    /// <summary>
    /// Uniform scale given to every collectable that SpawnCollectables retags as Ball.
    /// </summary>
    float fl_ballSize = 1.25f;

    /// <summary>
    /// One cup per stage, indexed by stage number. SpawnStage fills it and Build passes each cup
    /// its ball count.
    /// </summary>
    public static scr_Cup[] scr_cup;

    [Space(16)]
    public static int i_score;
    public static int i_best;

    public Text txt_scoreOut;
    public Text txt_score;
    public Text txt_endScoreOut;
    public Text txt_endScore;
    /// <summary>
    /// Static mirrors of the end-panel labels, assigned in Start so the static End can write them.
    /// Each label has an Out twin, and both always receive the same string.
    /// </summary>
    public static Text txt_endScoreOutS;
    public static Text txt_endScoreS;
    public Text txt_endBestOut;
    public Text txt_endBest;
    public static Text txt_endBestOutS;
    public static Text txt_endBestS;

    public Text txt_FendScoreOut;
    public Text txt_FendScore;
    public static Text txt_FendScoreOutS;
    public static Text txt_FendScoreS;
    public Text txt_FendBestOut;
    public Text txt_FendBest;
    public static Text txt_FendBestOutS;
    public static Text txt_FendBestS;

    [Space(16)]
    public Material mat_water;
    public Material mat_ground;
    public Material mat_bridge;
    public Material mat_markierung;

    /// <summary>
    /// Set by GameStart when play begins and cleared by Restart.
    /// </summary>
    public static bool bl_start;

    public Text txt_myCrystal;
    public Text txt_myCrystalOut;
    public Text txt_endCrystal;
    public Text txt_endCrystalOut;
    /// <summary>
    /// Number currently displayed by the gem counter while it counts up. It starts at the gem total
    /// from before the award.
    /// </summary>
    static int i_animCrystal;
    /// <summary>
    /// Gems still to be counted up by Crystal. Start rolls it with the integer Random.Range, whose
    /// upper bound is exclusive, so it is 25 to 50.
    /// </summary>
    static int i_getCrystal;

    public Text EndLevelOut;
    public Text EndLevel;
    public Text FEndLevelOut;
    public Text FEndLevel;

    /// <summary>
    /// Outcome that Update passes to End once bl_waitEnd is set.
    /// </summary>
    public static bool won;

    [Space(16)]
    public GameObject obj_titel;
    public GameObject obj_tts;
    public GameObject obj_gems;
    public static GameObject obj_gemsS;
    public GameObject obj_shop;
    public GameObject obj_option;
    public GameObject obj_gridLevel;
    public GameObject obj_map;
    public GameObject obj_NoAD;

    public GameObject obj_win;
    public GameObject obj_fail;

    public static GameObject obj_gridLevelS;
    public static GameObject obj_scoreS;
    public static GameObject obj_winS;
    public static GameObject obj_failS;


    public static Text txt_coin;
    public Text _txt_coin;

    public Image img_start;

    public Image img_Vib;
    public Sprite spr_VibOn;
    public Sprite spr_VibOff;
    /// <summary>
    /// While true, Update calls TextBounce every frame. scoreBounceTo records whether the grow
    /// phase has finished.
    /// </summary>
    public static bool scoreBounceAnim;
    bool scoreBounceTo;

    /// <summary>
    /// Static so it can be set without an instance. Update checks it every frame, and
    /// fl_waitEndTime holds the one-second delay before a win is shown.
    /// </summary>
    public static bool bl_waitEnd = false;
    float fl_waitEndTime;

    public scr_Perm perm_;
    /// <summary>
    /// Static copy of perm_, assigned in Start, so that the static End can call instance methods on
    /// it.
    /// </summary>
    public static scr_Perm perm;

    [Space(16)]
    public GameObject[] pref_deko;
    public GameObject[] pref_haus;
    public GameObject[] pref_forest;

    [Space(16)]
    public Material mat_bonusLineGround;
    public Material mat_bonusLineMarkierung;
    public Mesh[] mesh;
    public Mesh ms_crystal;
    public Material mat_crystal;
    Transform tr_end, tr_balls;

    static int s;

    public GameObject can, can2;

    public static Text txt_myCrystalS;
    public static Text txt_myCrystalOutS;

    // Start is called before the first frame update
    void Start() {
        // Unity ignores targetFrameRate while vSyncCount is nonzero, so vsync is switched off
        // first to get the 60 fps cap.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        txt_endScoreOutS = txt_endScoreOut;
        txt_endScoreS = txt_endScore;
        txt_endBestOutS = txt_endBestOut;
        txt_endBestS = txt_endBest;

        txt_FendScoreOutS = txt_FendScoreOut;
        txt_FendScoreS = txt_FendScore;
        txt_FendBestOutS = txt_FendBestOut;
        txt_FendBestS = txt_FendBest;

        // Gems awarded for a win in this scene, 25 to 50 inclusive.
        i_getCrystal = UnityEngine.Random.Range(25, 51);

        // i_level is zero-based, so i_level 0 is displayed as "Level 1".
        EndLevelOut.text = "Level " + (scr_Perm.i_level + 1);
        EndLevel.text = "Level " + (scr_Perm.i_level + 1);
        FEndLevelOut.text = "Level " + (scr_Perm.i_level + 1);
        FEndLevel.text = "Level " + (scr_Perm.i_level + 1);

        txt_myCrystalS = txt_myCrystal;
        txt_myCrystalOutS = txt_myCrystalOut;

        txt_coin = _txt_coin;

        // Restart must run before Build and before any frame. Static fields keep their values
        // across scene loads, so flags left over from the previous round would otherwise leak in.
        // ChangeCoins depends on txt_myCrystalS, which is assigned just above.
        Restart();
        Build();
        ChangeCoins();

        txt_endCrystal.text = "+" + i_getCrystal.ToString();
        txt_endCrystalOut.text = "+" + i_getCrystal.ToString();

        obj_gridLevelS = obj_gridLevel;
        obj_scoreS = txt_scoreOut.gameObject;
        obj_winS = obj_win;
        obj_failS = obj_fail;

        obj_gemsS = obj_gems;

        SetText();
        ClickVib(true);

        // perm is assigned here, and MapMark and the gem-offer check below are the first calls in
        // Start that need it.
        perm = perm_;
        MapMark();
        // The gem offer appears on levels whose display number is a multiple of 3 (i_level 2, 5, 8
        // and so on), and only when perm.CheckNet() returns true.
        if((scr_Perm.i_level+1) % 3 == 0 && perm.CheckNet()) {
            obj_getGems.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the static round state. Score and best are not touched here.
    /// </summary>
    void Restart() {
        bl_crystalAnim = false;
        stageNow = 0;
        i_animCrystal = 0;
        bl_start = false;
        bl_waitEnd = false;
        won = false;
        bl_animPanelPopup = false;
    }

    /// <summary>
    /// Does nothing unless scr_Perm.accept is true. Otherwise it hides the menu objects, shows the
    /// score and level grid, and lets scr_Player move. obj_NoAD is optional and is skipped when
    /// unassigned.
    /// </summary>
    public void GameStart() {
        if (scr_Perm.accept) {
            perm.BannerShow();
            perm.InfoStart();
            obj_titel.SetActive(false);
            obj_tts.SetActive(false);
            obj_shop.SetActive(false);
            obj_option.SetActive(false);
            obj_map.SetActive(false);
            if (obj_NoAD)
                obj_NoAD.SetActive(false);
            scr_Player.bl_move = true;
            bl_start = true;

            txt_scoreOut.gameObject.SetActive(true);
            obj_gridLevel.SetActive(true);

            // Stops the full-screen start image from catching further clicks once play has begun.
            img_start.raycastTarget = false;
        }
    }

    /// <summary>
    /// A win tests i_level and a loss tests i_level + 1. For example, a loss at i_level 2 gives 3 %
    /// 3 == 0 and calls ShownInterstitial. Taking the gem reward (bl_gems) skips the call in both
    /// cases. The scene then fades to scene 0 and the progress is saved.
    /// </summary>
    public void GameRestart() {
        if (won) {
            if (scr_Perm.i_level % 3 == 0 && !bl_gems) {
                perm.ShownInterstitial();
            }
        }
        else {
            if ((scr_Perm.i_level+1) % 3 == 0 && !bl_gems) {
                perm.ShownInterstitial();
            }
        }

        Scr_Fade.SetScene(0);
        scr_Perm.Save();
    }

    /// <summary>
    /// Static entry point for finishing the round. It writes only through the static mirrors set in
    /// Start, so it must not run before Start. Both branches end by setting bl_animPanelPopup and
    /// bl_animWin, which makes AnimActivateEnd reveal the matching panel elements.
    /// </summary>
    public static void End(bool win) {
        if (win) {
            // On a win ShownInterstitial runs only when i_level is not a multiple of 3.
            if (scr_Perm.i_level % 3 != 0)
                perm.ShownInterstitial();
            perm.InfoWin();
            scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_win);
            obj_gridLevelS.SetActive(false);
            obj_scoreS.SetActive(false);
            obj_winS.SetActive(true);
            obj_gemsS.SetActive(true);

            // The counter snapshots the old total, and the award is added to i_gems at once so
            // that Save stores it. Example: 40 gems and an award of 30 give i_gems 70, and the
            // display then counts 40 to 70 at one step per 0.05 s, about 1.5 s.
            i_animCrystal = scr_Perm.i_gems;
            bl_crystalAnim = true;
            scr_Perm.i_gems += i_getCrystal;
            // Haptics need both the device flag bl_vibrate and the user setting bl_setVibrate.
            if (scr_Perm.bl_vibrate && scr_Perm.bl_setVibrate)
                MMVibrationManager.Haptic(HapticTypes.Success);

            if (i_score > i_best)
                i_best = i_score;
            scr_Perm.Save();

            txt_endScoreOutS.text = "Score " + i_score.ToString();
            txt_endScoreS.text = "Score " + i_score.ToString();
            txt_endBestOutS.text = "Best " + i_best.ToString();
            txt_endBestS.text = "Best " + i_best.ToString();

            scr_Perm.SetDifficulty(true);
            bl_animPanelPopup = true;
            bl_animWin = win;
        }
        else {
            // A round in which the revive was already used skips the interstitial.
            if (!perm.revive)
                perm.ShownInterstitial();
            perm.InfoFail();
            // The fail labels are written from i_score before it is reset to 0 below, and i_best
            // is raised first so the Best label is never below the Score.
            txt_FendScoreOutS.text = "Score " + i_score.ToString();
            txt_FendScoreS.text = "Score " + i_score.ToString();
            if (i_score > i_best)
                i_best = i_score;
            txt_FendBestOutS.text = "Best " + i_best.ToString();
            txt_FendBestS.text = "Best " + i_best.ToString();
            i_score = 0;
            obj_gridLevelS.SetActive(false);
            obj_scoreS.SetActive(false);
            obj_failS.SetActive(true);
            if (scr_Perm.bl_vibrate && scr_Perm.bl_setVibrate)
                MMVibrationManager.Haptic(HapticTypes.Failure);

            scr_Perm.SetDifficulty(false);
            bl_animPanelPopup = true;
            bl_animWin = win;
        }
    }

    void Build() {
        // The array must exist before SpawnStage stores each cup in it.
        scr_cup = new scr_Cup[scr_Perm.i_stages];

        for (int i = 0; i < scr_Perm.i_stages; i++) {
            // SpawnStage runs first because it sets v3_spawnPos.z and tr_preStage, which
            // SpawnCollectables then uses. Each cup receives the number of balls placed on its
            // stage.
            SpawnStage(i);
            scr_cup[i].Init(SpawnCollectables(i));
        }

        SetEnvironment();
    }

    /// <summary>
    /// Instantiates a stage prefab and fits it to stage index i. The prefab's children are used by
    /// position (0 is the ground, 1 the cup, then 2 and 3), and the stage width grows as 30 *
    /// 1.125^i: 30, 33.75, about 37.97 and so on.
    /// </summary>
    void SpawnStage(int i) {
        Transform tr_temp = Instantiate(pref_stage).transform;

        // Deko is placed only when neither SpawnHouse nor SpawnForest returns 2, that is, on
        // levels below 60.
        if (SpawnHouse() != 2 && SpawnForest() != 2) {
            Transform tr_deko = Instantiate(pref_deko[UnityEngine.Random.Range(0, pref_deko.Length)]).transform;
            tr_deko.SetParent(tr_temp, false);
            tr_deko.localPosition = new Vector3(0, 25, 0);
        }

        // sign alternates the side of each house and is not reset before the forest loop.
        int sign = 1;
        for (int a = 0; a < SpawnHouse(); a++) {
            Transform tr_haus = Instantiate(pref_haus[UnityEngine.Random.Range(0, pref_haus.Length)]).transform;
            tr_haus.SetParent(tr_temp, false);
            // Places each house outside the road edge. Example: for i = 0 and a house of x scale
            // 10, (20 + 30 + 10) / -2 = -30, so the first house sits at x -30 and the second at
            // +30, turned 180° about y.
            tr_haus.localPosition = new Vector3((20 + 30 * Mathf.Pow(1.125f, i) + tr_haus.localScale.x) / -2 * sign, 0, 0);
            if (a == 1) {
                tr_haus.localEulerAngles = Vector3.up * 180;
            }
            sign *= -1;
        }

        for (int a = 0; a < SpawnForest(); a++) {
            Transform tr_forest = Instantiate(pref_forest[UnityEngine.Random.Range(0, pref_forest.Length)]).transform;
            tr_forest.SetParent(tr_temp, false);
            tr_forest.localPosition = new Vector3((30 * Mathf.Pow(1.125f, i) + tr_forest.localScale.x) / -2 * sign, 0, 0);
            if (a == 1) {
                tr_forest.localEulerAngles = Vector3.up * 180;
            }
            sign *= -1;
        }

        scr_cup[i] = tr_temp.GetChild(1).GetComponent<scr_Cup>();
        // The unstretched ground scale, kept so the cup side pieces can later be scaled by the
        // same ratio.
        Vector3 vtemp = tr_temp.GetChild(0).localScale;
        tr_temp.GetChild(0).localScale += Vector3.forward * 180;

        // The first stage's centre sits half its length plus 15 from the origin. Each later stage
        // adds half its own length, half the previous ground's length and 10, which leaves a
        // 10-unit gap between consecutive grounds.
        if (i == 0)
            v3_spawnPos.z = tr_temp.GetChild(0).localScale.z / 2f + 15f;
        else
            v3_spawnPos.z += tr_temp.GetChild(0).localScale.z / 2f + tr_preStage.localScale.z / 2f + 10;
        v3_spawnPos.y = -25.5f;
        tr_temp.position = v3_spawnPos;
        tr_temp.GetChild(0).localScale = new Vector3(30 * Mathf.Pow(1.125f, i), tr_temp.GetChild(0).localScale.y, tr_temp.GetChild(0).localScale.z);
        // These offsets are measured from the ground's half length: the cup at +6, child 3's first
        // child at +10.5 and child 2 at -4.5.
        scr_cup[i].transform.localPosition = new Vector3(scr_cup[i].transform.localPosition.x, scr_cup[i].transform.localPosition.y, tr_temp.GetChild(0).localScale.z / 2f + 5f + 1f);
        tr_temp.GetChild(3).GetChild(0).localPosition = new Vector3(tr_temp.GetChild(3).GetChild(0).transform.localPosition.x, tr_temp.GetChild(3).GetChild(0).transform.localPosition.y, tr_temp.GetChild(0).localScale.z / 2f + 10f + 0.5f);
        tr_temp.GetChild(2).localPosition = new Vector3(tr_temp.GetChild(2).transform.localPosition.x, tr_temp.GetChild(2).transform.localPosition.y, tr_temp.GetChild(0).localScale.z / 2f - 5f + 0.5f);

        // The side pieces move out by half the stage width. Their z scale is multiplied by the new
        // ground length over the original length, so they span the stretched ground.
        Vector3 v3_temp = tr_temp.GetChild(0).localScale.x / 2f * Vector3.left;
        scr_cup[i].tr_L.localPosition += v3_temp;
        scr_cup[i].tr_R.localPosition += v3_temp * -1;
        scr_cup[i].tr_L.localScale = new Vector3(
            scr_cup[i].tr_L.localScale.x, scr_cup[i].tr_L.localScale.y,
            scr_cup[i].tr_L.localScale.z * tr_temp.GetChild(0).localScale.z / vtemp.z);
        scr_cup[i].tr_R.localScale = new Vector3(
            scr_cup[i].tr_R.localScale.x, scr_cup[i].tr_R.localScale.y,
            scr_cup[i].tr_R.localScale.z * tr_temp.GetChild(0).localScale.z / vtemp.z);
        scr_cup[i].stop.localScale = new Vector3(30 * Mathf.Pow(1.125f, i), 50, 150);

        // This grandchild is moved to the stage root before child 3 is widened. SetParent keeps
        // world position and appends it as the last child, so the next step can reattach it after
        // the scaling without its world size being stretched.
        tr_temp.GetChild(3).GetChild(0).GetChild(0).SetParent(tr_temp);

        tr_temp.GetChild(1).localScale = new Vector3(tr_temp.GetChild(1).localScale.x * Mathf.Pow(1.125f, i), tr_temp.GetChild(1).localScale.y, tr_temp.GetChild(1).localScale.z);
        tr_temp.GetChild(3).localScale = new Vector3(tr_temp.GetChild(3).localScale.x * Mathf.Pow(1.125f, i), tr_temp.GetChild(3).localScale.y, tr_temp.GetChild(3).localScale.z);
        tr_temp.GetChild(tr_temp.childCount - 1).SetParent(tr_temp.GetChild(3).GetChild(0));

        tr_preStage = tr_temp.GetChild(0);
        // On a bonus stage the ground and both side pieces get the bonus-line ground material.
        // Renderers tagged "bonuslinerand" get the bonus-line marking material instead.
        if (CheckLastStage(i)) {
            scr_cup[i].bl_bonusLine = true;
            foreach (MeshRenderer ms in tr_temp.GetChild(0).GetComponentsInChildren<MeshRenderer>()) {
                ms.material = mat_bonusLineGround;
                if (ms.tag == "bonuslinerand") {
                    ms.material = mat_bonusLineMarkierung;
                }
            }
            foreach (MeshRenderer ms in scr_cup[i].tr_L.GetComponentsInChildren<MeshRenderer>()) {
                ms.material = mat_bonusLineGround;
                if (ms.tag == "bonuslinerand") {
                    ms.material = mat_bonusLineMarkierung;
                }
            }
            foreach (MeshRenderer ms in scr_cup[i].tr_R.GetComponentsInChildren<MeshRenderer>()) {
                ms.material = mat_bonusLineGround;
                if (ms.tag == "bonuslinerand") {
                    ms.material = mat_bonusLineMarkierung;
                }
            }
        }
    }

    /// <summary>
    /// Spawns a random collectable layout for stage i, configures it and returns how many of its
    /// children became Balls. On the last stage it also places the end piece. foreach over a
    /// Transform visits only the direct children.
    /// </summary>
    int SpawnCollectables(int i) {
        if (i == 0)
            tr_balls = Instantiate(obj_balls1[UnityEngine.Random.Range(0, obj_balls1.Length)]).transform;
        else if (i == 1)
            tr_balls = Instantiate(obj_balls2[UnityEngine.Random.Range(0, obj_balls2.Length)]).transform;
        else if (i == 2)
            tr_balls = Instantiate(obj_balls3[UnityEngine.Random.Range(0, obj_balls3.Length)]).transform;
        else if (i == 3)
            tr_balls = Instantiate(obj_balls4[UnityEngine.Random.Range(0, obj_balls4.Length)]).transform;
        else if (i == 4)
            tr_balls = Instantiate(obj_balls5[UnityEngine.Random.Range(0, obj_balls5.Length)]).transform;
        // Collectables sit at y 1, while stages and the end piece use -25.5.
        v3_spawnPos.y = 1;

        foreach (MeshFilter mf in tr_balls.GetComponentsInChildren<MeshFilter>()) {
            // On a bonus stage every non-enemy, non-BOOM, non-Deko mesh becomes a crystal.
            // Otherwise those meshes use the mesh index given by scr_Perm.CheckMesh().
            if (CheckLastStage(i)) {
                if (mf.tag != "Enemy" && mf.tag != "BOOM" && mf.tag != "Deko") {
                    mf.mesh = ms_crystal;
                    mf.GetComponent<MeshRenderer>().material = mat_crystal;
                }
            }
            else {
                if (mf.tag != "Enemy" && mf.tag != "BOOM" && mf.tag != "Deko") {
                    mf.mesh = mesh[scr_Perm.CheckMesh()];
                }
            }
        }

        scr_Perm.CalculateEnemies();

        int i_enemy = 0;
        // Every Enemy child is hidden first. Those whose names contain any entry of scr_Perm.type
        // become candidates.
        List<Transform> tr_enemies = new List<Transform>();
        foreach (Transform t in tr_balls) {
            if (t.tag == "Enemy") {
                t.gameObject.SetActive(false);
                foreach (string s in scr_Perm.type) {
                    if (t.name.Contains(s)) {
                        ++i_enemy;
                        tr_enemies.Add(t);
                        break;
                    }
                }
            }
        }

        // The clamp is written back to scr_Perm.i_enemies. Candidates are drawn without repeats,
        // so with 5 candidates and i_enemies 3, three different enemies are shown.
        scr_Perm.i_enemies = scr_Perm.i_enemies > i_enemy ? i_enemy : scr_Perm.i_enemies;
        for (int j = 0; j < scr_Perm.i_enemies; j++) {
            int i_rand = UnityEngine.Random.Range(0, tr_enemies.Count);
            tr_enemies[i_rand].gameObject.SetActive(true);
            tr_enemies.RemoveAt(i_rand);
        }

        // Bonus stages show no enemies at all, whatever was drawn above.
        if (CheckLastStage(i)) {
            foreach (Transform t in tr_balls) {
                if (t.tag == "Enemy") {
                    t.gameObject.SetActive(false);
                }
            }
        }

        tr_balls.position = v3_spawnPos;

        int i_balls = 0;
        Transform tr_dummy = new GameObject().transform;
        float fl_mirror = UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1;

        // Half the time the layout is turned 180° about y. Each child except Enemy2 is then
        // pointed back toward world -z so that it keeps facing the player.
        if (UnityEngine.Random.Range(0, 2) == 0) {
            tr_balls.localEulerAngles = new Vector3(0, -180, 0);
            foreach (Transform t in tr_balls) {
                if (!t.name.Contains("Enemy2")) {
                    tr_dummy.position = t.position - Vector3.forward * 4;
                    t.LookAt(tr_dummy);
                }
            }
        }
        // Destroy only takes effect after the current frame's update, so tr_dummy is still usable
        // for the enemy facing loop below.
        Destroy(tr_dummy.gameObject);
        foreach (Transform t in tr_balls) {
            if (!t.name.Contains("Enemy2") && t.tag == "Enemy") {
                tr_dummy.position = t.position - Vector3.forward;
                t.LookAt(tr_dummy);
            }
        }

        // Every child not tagged Enemy or BOOM becomes a Ball on layer 11 with light,
        // gravity-driven physics and is counted. Every child is then mirrored in x by the random
        // fl_mirror.
        foreach (Transform t in tr_balls) {
            if (t.tag != "Enemy" && t.tag != "BOOM") {
                t.tag = "Ball";
                t.gameObject.layer = 11;
                t.localScale = new Vector3(fl_ballSize, fl_ballSize, fl_ballSize);
                Rigidbody r = t.GetComponent<Rigidbody>();
                r.collisionDetectionMode = CollisionDetectionMode.Discrete;
                r.mass = 0;
                r.drag = 0;
                r.angularDrag = 0;
                r.useGravity = true;
                r.interpolation = RigidbodyInterpolation.None;
                ++i_balls;
            }
            t.localPosition = new Vector3(t.localPosition.x * fl_mirror, t.localPosition.y, t.localPosition.z);
        }
        foreach (Transform t in tr_balls) {
            if (t.name.Contains("Enemy3")) {
                t.localPosition = new Vector3(t.localPosition.x, 0.5f, t.localPosition.z);
            }
        }

        // The end piece depends on the level band: plain below i_level 30, house from 30 to 89,
        // forest from 90 up. At this point tr_preStage is the last stage's ground.
        if (i == scr_Perm.i_stages - 1) {
            if (SpawnHouse() == 0 && SpawnForest() == 0) {
                tr_end = Instantiate(pref_end[UnityEngine.Random.Range(0, pref_end.Length)].transform);
            }
            else if (SpawnHouse() == 1 || SpawnHouse() == 2) {
                tr_end = Instantiate(pref_endHouse[UnityEngine.Random.Range(0, pref_endHouse.Length)].transform).transform;
            }
            else if (SpawnForest() != 0) {
                tr_end = Instantiate(pref_endForest[UnityEngine.Random.Range(0, pref_endForest.Length)].transform).transform;
            }

            if (i == 0)
                v3_spawnPos.z += tr_end.localScale.z / 2f + tr_preStage.localScale.z / 2f + 10;
            else
                v3_spawnPos.z += tr_end.localScale.z / 2f + tr_preStage.localScale.z / 2f + 10;
            v3_spawnPos.y = -25.5f;
            tr_end.position = v3_spawnPos;
        }
        return i_balls;
    }

    /// <summary>
    /// True only for the last stage of levels whose display number is a multiple of 5 (i_level 4,
    /// 9, 14 and so on).
    /// </summary>
    bool CheckLastStage(int i) {
        return (scr_Perm.i_level+1) % 5 == 0 && i == scr_Perm.i_stages - 1 && scr_Perm.i_level != 0;
    }

    /// <summary>
    /// Returns 0 for i_level up to 29, 1 for 30 to 59, 2 for 60 to 89 and 0 above. The result
    /// serves both as a house count and as the environment selector.
    /// </summary>
    public int SpawnHouse() {
        if (scr_Perm.i_level > 89) {
            return 0;
        }
        else if (scr_Perm.i_level > 59) {
            return 2;
        }
        else if (scr_Perm.i_level > 29) {
            return 1;
        }
        else {
            return 0;
        }
    }

    /// <summary>
    /// Returns 2 for i_level above 89 and 0 otherwise, serving as the forest count and selector.
    /// </summary>
    public int SpawnForest() {
        if (scr_Perm.i_level > 89) {
            return 2;
        }
        else {
            return 0;
        }
    }

    /// <summary>
    /// Recolours shared materials, so every renderer using them picks up the scr_Perm colours.
    /// </summary>
    void SetEnvironment() {
        mat_water.color = scr_Perm.c_water;
        mat_ground.color = scr_Perm.c_ground;
        mat_bridge.color = scr_Perm.c_bridge;
        mat_markierung.color = scr_Perm.c_markierung;
    }

    void Update() {
        fillTime();
        txt_scoreOut.text = i_score.ToString();
        txt_score.text = i_score.ToString();

        // A win waits one second before End. A loss is decided at once: the revive panel opens if
        // no revive was used yet and perm.CheckNet() is true, otherwise End runs directly. Either
        // way the flag is cleared so the branch runs once.
        if (bl_waitEnd) {
            if (won) {
                fl_waitEndTime += Time.deltaTime;
                if (fl_waitEndTime >= 1f) {
                    End(won);
                    bl_waitEnd = false;
                }
            }
            else {
                if (!perm.revive) {
                    if (perm.CheckNet()) {
                        obj_Revive.SetActive(true);
                    }
                    else {
                        End(won);
                    }
                }
                else {
                    End(won);
                }
                bl_waitEnd = false;
            }
        }

        // Steps the gem counter once every 0.05 s.
        if (bl_crystalAnim) {
            fl_crystalSpeed += Time.deltaTime;
            if (fl_crystalSpeed >= 0.05f) {
                Crystal();
                fl_crystalSpeed = 0;
            }
        }

        if (scoreBounceAnim) {
            TextBounce();
        }

        AnimActivateEnd();
    }

    public static void ChangeCoins() {
        txt_myCrystalS.text = scr_Perm.i_gems.ToString();
        txt_myCrystalOutS.text = scr_Perm.i_gems.ToString();
    }

    /// <summary>
    /// With start true the vibration icon is only synced to the saved setting. With false the
    /// setting is toggled first. Both paths save.
    /// </summary>
    public void ClickVib(bool start) {
        if (!start) {
            scr_Perm.bl_setVibrate = !scr_Perm.bl_setVibrate;
            if (scr_Perm.bl_setVibrate)
                img_Vib.sprite = spr_VibOn;
            else
                img_Vib.sprite = spr_VibOff;
        }
        else {
            if (scr_Perm.bl_setVibrate)
                img_Vib.sprite = spr_VibOn;
            else
                img_Vib.sprite = spr_VibOff;
        }
        scr_Perm.Save();
    }

    float fl_crystalSpeed;
    static bool bl_crystalAnim;
    /// <summary>
    /// Each call moves one gem from the pending award to the displayed total and plays the coin
    /// sound. The call that finds nothing pending stops the animation.
    /// </summary>
    public void Crystal() {
        if (i_getCrystal != 0) {
            scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_coin);
            i_getCrystal--;
            i_animCrystal++;
            txt_myCrystal.text = i_animCrystal.ToString();
            txt_myCrystalOut.text = i_animCrystal.ToString();
        }
        else {
            bl_crystalAnim = false;
        }
    }

    /// <summary>
    /// Grows the score to scale 1.5 at 6 units per second, then shrinks it to 1 at 2 units per
    /// second. MoveTowards lands exactly on its target, so the equality checks end each phase:
    /// about 0.14 s up and 0.43 s down.
    /// </summary>
    public void TextBounce() {
        if (!scoreBounceTo) {
            obj_scoreS.transform.localScale = Vector3.MoveTowards(obj_scoreS.transform.localScale, Vector3.one * 1.5f, 6 * Time.deltaTime);
            if (obj_scoreS.transform.localScale == Vector3.one * 1.5f) {
                scoreBounceTo = true;
            }
        }
        else {
            obj_scoreS.transform.localScale = Vector3.MoveTowards(obj_scoreS.transform.localScale, Vector3.one, 2 * Time.deltaTime);
            if (obj_scoreS.transform.localScale == Vector3.one) {
                scoreBounceTo = false;
                scoreBounceAnim = false;
            }
        }
    }

    [Space(32)]
    public GameObject[] obj_winPanel;
    public GameObject[] obj_losePanel;
    int index;
    float delta;
    static bool bl_animPanelPopup;
    static bool bl_animWin;
    /// <summary>
    /// Reveals the win or lose panel elements in array order, one every 0.125 s. Four elements
    /// finish at 0.5 s, and the popup stops on the first tick after the last one.
    /// </summary>
    void AnimActivateEnd() {
        if (bl_animPanelPopup) {
            delta += Time.deltaTime;
            if (delta >= 0.125f) {
                if (bl_animWin) {
                    if (index < obj_winPanel.Length) {
                        obj_winPanel[index++].SetActive(true);
                        delta = 0;
                    }
                    else {
                        bl_animPanelPopup = false;
                    }
                }
                else {
                    if (index < obj_losePanel.Length) {
                        obj_losePanel[index++].SetActive(true);
                        delta = 0;
                    }
                    else {
                        bl_animPanelPopup = false;
                    }
                }
            }
        }
    }

    [Space(32)]
    public static string s_perfect = "PERFECT";
    public static string[] s_textother = {"COOL", "GREAT", "GOOD JOB", "NICE", "GOOD"};
    public GameObject obj_perfectText;
    public static GameObject obj_perfectTextS;
    public GameObject obj_bonusText;
    public static GameObject obj_bonusTextS;
    public GameObject obj_sizeText;
    public static GameObject obj_sizeTextS;
    void SetText() {
        obj_perfectTextS = obj_perfectText;
        obj_bonusTextS = obj_bonusText;
        obj_sizeTextS = obj_sizeText;
    }

    /// <summary>
    /// Writes the same text to the object and to its first child's Text, choosing either PERFECT or
    /// a random entry from s_textother, then shows it.
    /// </summary>
    public static void ChangePerfectText(bool perfect) {
        if (perfect) {
            obj_perfectTextS.GetComponent<Text>().text = s_perfect;
            obj_perfectTextS.transform.GetChild(0).GetComponent<Text>().text = s_perfect;
        }
        else {
            string temp = s_textother[UnityEngine.Random.Range(0, s_textother.Length)];
            obj_perfectTextS.GetComponent<Text>().text = temp;
            obj_perfectTextS.transform.GetChild(0).GetComponent<Text>().text = temp;
        }
        obj_perfectTextS.SetActive(true);
    }

    public void ClickMap() {
        Scr_Fade.SetScene(1);
    }

    public GameObject obj_mark;
    /// <summary>
    /// Shows the map marker when the gem total reaches the threshold for the current map step: 25
    /// at index 0, 100 at index 1, otherwise 300 while not max. It never hides the marker.
    /// </summary>
    public void MapMark() {
        if (scr_Map.index == 0 && scr_Perm.i_gems >= 25) {
            obj_mark.SetActive(true);
        }
        else if (scr_Map.index == 1 && scr_Perm.i_gems >= 100) {
            obj_mark.SetActive(true);
        }
        else if (!scr_Map.max && scr_Perm.i_gems >= 300) {
            obj_mark.SetActive(true);
        }
    }

    [Space(32)]
    public GameObject obj_Revive;
    public Image img_fillRevive;
    float fl_reviveTime;

    /// <summary>
    /// Runs a 3-second revive countdown while the panel is active, filling the image from 0 to 1.
    /// On timeout it hides the panel and ends the round as lost.
    /// </summary>
    void fillTime() {
        if (obj_Revive.activeInHierarchy) {
            fl_reviveTime += Time.deltaTime;
            img_fillRevive.fillAmount = fl_reviveTime / 3;
            if (fl_reviveTime >= 3) {
                obj_Revive.SetActive(false);
                End(won);
            }
        }
    }

    /// <summary>
    /// Acts only when perm.ShowReward() returns true. Marking revive as used means a later loss
    /// skips both the revive offer and the fail interstitial. The current stage's cup gets
    /// bl_rotate.
    /// </summary>
    public void Weiter() {
        if (perm.ShowReward()) {
            perm.revive = true;
            scr_cup[stageNow].bl_rotate = true;
            obj_Revive.SetActive(false);
        }
    }

    public GameObject but_revive;
    public GameObject but_ok;
    public GameObject obj_getGems;
    bool bl_gems = false;
    /// <summary>
    /// Clears perm.revive before requesting the reward. On success bl_gems makes GameRestart skip
    /// its interstitial, and 100 gems are added to i_gems and counted up on screen.
    /// </summary>
    public void GetGems() {
        perm.revive = false;
        if (perm.ShowReward()) {
            bl_gems = true;
            perm.InfoRewardGems();
            obj_getGems.SetActive(false);
            i_animCrystal = scr_Perm.i_gems;
            i_getCrystal = 100;
            bl_crystalAnim = true;
            scr_Perm.i_gems += 100;
        }
    }
}
