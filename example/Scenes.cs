// The scenes that the Unity editor would hold, built in code with blank, named placeholder art:
// 0 the game (with scr_Perm and the SDK objects), 1 the map, 2 the ad test screen.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each public method builds one scene from scratch in code, and Host.Start registers them with
/// Engine.RegisterScene: Game as 0, Map as 1 and AdTest as 2. The private helpers only create
/// objects, add components and set names, tags and transforms. Scripts are wired by assigning their
/// public fields right after AddComponent. Art comes from Art, so every texture, material, mesh,
/// sprite and clip is an empty object that carries only its name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// All listed component types are added as the object is created. A parent is attached with
    /// worldPositionStays false, so later localPosition and localScale values are relative to that
    /// parent. With no parent, the object stays at the scene root.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// RectTransform is always put ahead of the extra types, so every UI element has one. The
    /// active state is set only after the object and its components exist, which lets hidden panels
    /// and popups be built and wired like visible ones.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true, params Type[] types)
    {
        GameObject g = Go(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray());
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Every text gets an Outline beside it. The text defaults to empty, and Host.State skips texts
    /// that are empty or inactive, so such labels stay out of the state listing until the game
    /// writes to them.
    /// </summary>
    static Text Txt(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Ui(name, parent, active, typeof(Text), typeof(Outline)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    // The pieces of an end panel, popped one by one; a text and its outline copy.
    static GameObject[] Pieces(GameObject panel, int n)
    {
        // Pieces are numbered from 1 and start inactive, so index 0 holds Piece1. For example,
        // Pieces(game.obj_win, 5) gives WinPiece1 to WinPiece5 under the Win panel.
        return Enumerable.Range(1, n).Select(i => Ui(panel.name + "Piece" + i, panel.transform, false)).ToArray();
    }

    /// <summary>
    /// The plain text comes first and the copy with the Out suffix second, matching the (text,
    /// outline) order of the assignments in Game.
    /// </summary>
    static (Text, Text) Pair(string name, GameObject piece) { return (Txt(name, piece.transform), Txt(name + "Out", piece.transform)); }

    /// <summary>
    /// Only the name is set, through the object initializer, so T needs a public parameterless
    /// constructor.
    /// </summary>
    static T Art<T>(string name) where T : UnityEngine.Object, new() { return new T { name = name }; }
    /// <summary>
    /// Copies are numbered from 1: Textures("red", 3) gives red1, red2 and red3, and
    /// Textures("baum1_", 5) gives baum1_1 to baum1_5.
    /// </summary>
    static Texture[] Textures(string name, int n) { return Enumerable.Range(1, n).Select(i => Art<Texture>(name + i)).ToArray(); }

    /// <summary>
    /// Builds a box with a BoxCollider, a mesh and a renderer, placed relative to its parent. The
    /// material may be null, as for enemies and bombs, and the tag stays Untagged unless one is
    /// given.
    /// </summary>
    static GameObject Solid(string name, Transform parent, Vector3 position, Material material = null, string tag = "Untagged")
    {
        GameObject g = Go(name, parent, typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer));
        g.transform.localPosition = position;
        g.tag = tag;
        g.GetComponent<MeshRenderer>().material = material;
        return g;
    }

    /// <summary>
    /// A prop gets a renderer but no collider and no parent. Its scale is width by 10 by length, so
    /// a forest is 20 wide and 60 long. What the game's arrays hold is the object that
    /// Engine.Prefab returns.
    /// </summary>
    static GameObject Prop(string name, float width, float length, Material material)
    {
        GameObject g = Go(name, null, typeof(MeshRenderer));
        g.GetComponent<MeshRenderer>().material = material;
        g.transform.localScale = new Vector3(width, 10, length);
        return Engine.Prefab(g);
    }

    /// <summary>
    /// Every scene calls this, so the game, the map and the ad test each have their own camera and
    /// EventSystem. The camera starts at (0, 25, -30) and carries the MainCamera tag.
    /// </summary>
    static void View()
    {
        GameObject cam = Go("Main Camera", null, typeof(Camera), typeof(scr_Camera));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 25, -30);
        Go("EventSystem").AddComponent<EventSystem>();
    }

    static Transform Canvas()
    {
        // Each scene's HUD elements are parented under the transform returned here, on a root
        // object that carries CanvasScaler and scr_Canvas.
        GameObject c = Ui("Canvas", null, true, typeof(CanvasScaler));
        c.AddComponent<scr_Canvas>();
        return c.transform;
    }

    static void Fade(Transform canvas)
    {
        // Game and Map both add this as the last element of their canvas. Host.Load passes the
        // scene number to Scr_Fade before Engine.LoadScene and then plays 15 frames so the fade
        // can run.
        Ui("Fade", canvas, true, typeof(Image)).AddComponent<Scr_Fade>();
    }

    public static void Game()
    {
        // scr_Perm and the SDK manager exist in scene 0 only. Perm gets the shared art: four
        // colour sets of three textures and three tree sets of five. The haus and baum materials
        // set on perm are reused by the house and forest props below.
        scr_Perm perm = Go("Perm").AddComponent<scr_Perm>();
        perm.mat_objects = Art<Material>("objects");
        perm.t_normal = Art<Texture>("normal"); perm.t_dark = Art<Texture>("dark"); perm.t_orange = Art<Texture>("orange");
        perm.t_pink = Art<Texture>("pink"); perm.t_ice = Art<Texture>("ice"); perm.t_blue = Art<Texture>("blue");
        perm.mat_haus1 = Art<Material>("haus1"); perm.mat_haus2 = Art<Material>("haus2"); perm.mat_haus3 = Art<Material>("haus3");
        perm.txt_red = Textures("red", 3); perm.txt_orange = Textures("orange", 3); perm.txt_yellow = Textures("yellow", 3); perm.txt_lila = Textures("lila", 3);
        perm.mat_baum1 = Art<Material>("baum1"); perm.mat_baum2 = Art<Material>("baum2"); perm.mat_baum3 = Art<Material>("baum3");
        perm.txt_baum1 = Textures("baum1_", 5); perm.txt_baum2 = Textures("baum2_", 5); perm.txt_baum3 = Textures("baum3_", 5);
        Go("BELNERENIronSourceManager").AddComponent<BELNERENIronSourceManager>();

        // The AudioSource has to sit on this same object, because scr_Sounds.Awake fetches it with
        // GetComponent.
        scr_Sounds sounds = Go("Sounds", null, typeof(AudioSource)).AddComponent<scr_Sounds>();
        sounds._ac_nextStage = Art<AudioClip>("nextStage"); sounds._ac_perfect = Art<AudioClip>("perfect");
        sounds._ac_sizeUp = Art<AudioClip>("sizeUp"); sounds._ac_win = Art<AudioClip>("win"); sounds._ac_coin = Art<AudioClip>("coin");
        View();
        Go("Material").AddComponent<scr_Material>().mat_starPlayer = Art<Material>("starPlayer");

        Transform canvas = Canvas();
        scr_Game game = Go("Game").AddComponent<scr_Game>();
        game.perm_ = perm;
        // Title, tap-to-start, shop, option and map button start visible. Score, level bar, end
        // panels and popups start hidden.
        game.obj_titel = Txt("Title", canvas, "Clean the Beach!").gameObject;
        game.obj_tts = Txt("TapToStart", canvas, "TAP TO START").gameObject;
        game.img_start = Ui("StartArea", canvas, true, typeof(Image)).GetComponent<Image>();
        game.obj_shop = Ui("Shop", canvas);
        game.obj_option = Ui("Option", canvas);
        game.img_Vib = Ui("Vibration", game.obj_option.transform, true, typeof(Image)).GetComponent<Image>();
        game.spr_VibOn = Art<Sprite>("vibOn"); game.spr_VibOff = Art<Sprite>("vibOff");
        game.obj_map = Ui("MapButton", canvas);
        game.obj_mark = Ui("MapMark", game.obj_map.transform, false);
        game.txt_scoreOut = Txt("ScoreOut", canvas, "", false);
        // Score is a child of ScoreOut, which starts inactive, so the score stays out of view
        // until ScoreOut is switched on.
        game.txt_score = Txt("Score", game.txt_scoreOut.transform);

        game.obj_gridLevel = Ui("LevelBar", canvas, false);
        scr_LevelBar bar = game.obj_gridLevel.AddComponent<scr_LevelBar>();
        foreach (string end in new[] { "First", "Last" })
        {
            // The LevelFirst and LevelLast images are built under the canvas, not under the bar,
            // so they do not follow the bar's active state. Each image holds an Out text, which in
            // turn holds the Text label.
            Image img = Ui("Level" + end, canvas, true, typeof(Image)).GetComponent<Image>();
            Txt("Level" + end + "Text", Txt("Level" + end + "Out", img.transform).transform);
            if (end == "First") bar.img_first = img; else bar.img_last = img;
        }
        bar.pref_levelImg = Engine.Prefab(Ui("StageDot", null, true, typeof(Image)));
        // Done starts inactive and is added under the object that Engine.Prefab returned.
        Ui("Done", bar.pref_levelImg.transform, false, typeof(Image));

        game.obj_gems = Ui("Gems", canvas);
        Ui("GemIcon", game.obj_gems.transform, true, typeof(Image));
        game.txt_myCrystal = Txt("Crystals", game.obj_gems.transform);
        game.txt_myCrystalOut = Txt("CrystalsOut", game.txt_myCrystal.transform);
        game._txt_coin = Txt("Coin", canvas);

        game.obj_win = Ui("Win", canvas, false);
        // The win panel has five pieces: level, score, best, crystals, and NEXT LEVEL on the last
        // one. The fail panel below has four, ending with RETRY.
        game.obj_winPanel = Pieces(game.obj_win, 5);
        (game.EndLevel, game.EndLevelOut) = Pair("WinLevel", game.obj_winPanel[0]);
        (game.txt_endScore, game.txt_endScoreOut) = Pair("WinScore", game.obj_winPanel[1]);
        (game.txt_endBest, game.txt_endBestOut) = Pair("WinBest", game.obj_winPanel[2]);
        (game.txt_endCrystal, game.txt_endCrystalOut) = Pair("WinCrystals", game.obj_winPanel[3]);
        Txt("NextLevel", game.obj_winPanel[4].transform, "NEXT LEVEL");
        game.obj_fail = Ui("Fail", canvas, false);
        game.obj_losePanel = Pieces(game.obj_fail, 4);
        (game.FEndLevel, game.FEndLevelOut) = Pair("FailLevel", game.obj_losePanel[0]);
        (game.txt_FendScore, game.txt_FendScoreOut) = Pair("FailScore", game.obj_losePanel[1]);
        (game.txt_FendBest, game.txt_FendBestOut) = Pair("FailBest", game.obj_losePanel[2]);
        Txt("Retry", game.obj_losePanel[3].transform, "RETRY");

        game.obj_perfectText = Txt("PerfectText", canvas, "", false).gameObject;
        Txt("PerfectTextOut", game.obj_perfectText.transform);
        game.obj_bonusText = Txt("BonusText", canvas, "BONUS LEVEL", false).gameObject;
        game.obj_sizeText = Txt("SizeText", canvas, "SIZE UP", false).gameObject;
        game.obj_Revive = Ui("Revive", canvas, false);
        Txt("ReviveText", game.obj_Revive.transform, "REVIVE?");
        game.img_fillRevive = Ui("ReviveFill", game.obj_Revive.transform, true, typeof(Image)).GetComponent<Image>();
        // but_revive and but_ok hold the GameObjects, unlike the map's but_Buy, which holds the
        // Button component.
        game.but_revive = Ui("ReviveButton", game.obj_Revive.transform, true, typeof(Button));
        game.but_ok = Ui("NoThanks", game.obj_Revive.transform, true, typeof(Button));
        game.obj_getGems = Txt("GetGems", canvas, "+100 GEMS", false).gameObject;
        // The privacy text carries Scr_PP and starts active, unlike the popups above it.
        Txt("PrivacyPolicy", canvas, "Please accept our privacy policy").gameObject.AddComponent<Scr_PP>();
        Fade(canvas);

        game.mat_water = Art<Material>("water"); game.mat_ground = Art<Material>("ground");
        game.mat_bridge = Art<Material>("bridge"); game.mat_markierung = Art<Material>("markierung");
        game.mat_bonusLineGround = Art<Material>("bonusLineGround"); game.mat_bonusLineMarkierung = Art<Material>("bonusLineMarkierung");
        game.mat_crystal = Art<Material>("crystal"); game.ms_crystal = Art<Mesh>("crystal");
        // The ball meshes are numbered from 0 (ball0 to ball4), while the ball groups below are
        // numbered 1 to 5. Each obj_balls array holds a single group.
        game.mesh = Enumerable.Range(0, 5).Select(i => Art<Mesh>("ball" + i)).ToArray();
        game.pref_stage = Stage(game);
        game.obj_balls1 = new[] { Balls(1) }; game.obj_balls2 = new[] { Balls(2) }; game.obj_balls3 = new[] { Balls(3) };
        game.obj_balls4 = new[] { Balls(4) }; game.obj_balls5 = new[] { Balls(5) };
        game.pref_deko = new[] { Prop("Deko", 4, 4, perm.mat_objects) };
        game.pref_haus = new[] { Prop("House1", 12, 12, perm.mat_haus1), Prop("House2", 12, 12, perm.mat_haus2), Prop("House3", 12, 12, perm.mat_haus3) };
        game.pref_forest = new[] { Prop("Forest1", 20, 60, perm.mat_baum1), Prop("Forest2", 20, 60, perm.mat_baum2), Prop("Forest3", 20, 60, perm.mat_baum3) };
        game.pref_end = new[] { Prop("End", 60, 80, game.mat_ground) };
        game.pref_endHouse = new[] { Prop("EndHouse", 60, 80, perm.mat_haus1) };
        game.pref_endForest = new[] { Prop("EndForest", 60, 80, perm.mat_baum1) };

        GameObject body = Go("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(TrailRenderer));
        body.tag = "Player";
        // The x scale of 1.8 sets Host.Run's reach: 2 * 1.8 = 3.6 on each side of the vacuum's x.
        body.transform.localScale = new Vector3(1.8f, 1.2f, 1.8f);
        Go("Wheels", body.transform); Go("Hose", body.transform);
        Go("Vacuum", body.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = Art<Material>("vacuum");
        // VacuumTarget is a separate root object, not a child of Player, and the Dust particle
        // system hangs under it.
        GameObject target = Go("VacuumTarget");
        scr_Player player = body.AddComponent<scr_Player>();
        // box_ and trail are taken from the components created on the body, so they are the
        // player's own collider and trail.
        player.box_ = body.GetComponent<BoxCollider>();
        player.trail = body.GetComponent<TrailRenderer>();
        player.tr_targetStaubsauger = target.transform;
        player.staub_par = Go("Dust", target.transform, typeof(ParticleSystem)).transform;
        player.scr_game = game;
        player.c_trail2 = Color.white;
        player.mat_perfect = Art<Material>("perfect");
        Go("Notification").AddComponent<scr_Notification>();
    }

    // The stage: 0 ground, 1 cup, 2 Stop, 3 bridge base → pivot → bridge, as scr_Game.SpawnStage reads it.
    static GameObject Stage(scr_Game game)
    {
        // Reordering these Go and Solid calls would shift the child indices that the comment above
        // lists.
        GameObject stage = Go("Stage");
        GameObject ground = Solid("Ground", stage.transform, Vector3.zero, game.mat_ground);
        // A ground length of 100 gives Host.Run a half-length of 100 / 2 = 50, so it sweeps only
        // objects whose z lies within 50 of the stage's z.
        ground.transform.localScale = new Vector3(30, 1, 100);
        Solid("Markierung", ground.transform, Vector3.zero, game.mat_markierung, "bonuslinerand");
        // The cup needs its own BoxCollider, because Host.Run touches it with each ball still
        // carried at the end.
        GameObject cupGo = Go("Cup", stage.transform, typeof(BoxCollider));
        scr_Cup cup = cupGo.AddComponent<scr_Cup>();
        // L and R both start at z -50 from the cup, which sits at the stage origin. Each gets a
        // Rand edge one unit above it, tagged bonuslinerand like the Markierung.
        cup.tr_L = Solid("L", cupGo.transform, new Vector3(0, 2, -50), game.mat_ground).transform;
        cup.tr_R = Solid("R", cupGo.transform, new Vector3(0, 2, -50), game.mat_ground).transform;
        foreach (Transform side in new[] { cup.tr_L, cup.tr_R }) Solid("Rand", side, Vector3.up, game.mat_markierung, "bonuslinerand");
        cup.txt_ballCount = Txt("BallCount", cupGo.transform);
        cup.psHell = Go("Glow", cupGo.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        cup.ps = new[] { Go("Confetti1", cupGo.transform, typeof(ParticleSystem)), Go("Confetti2", cupGo.transform, typeof(ParticleSystem)) }
            .Select(g => g.GetComponent<ParticleSystem>()).ToArray();
        cup.tr_parRays = Go("Rays", cupGo.transform).transform;
        // Host.Run moves the player to the Stop's z and reports a touch with its collider.
        cup.stop = Go("Stop", stage.transform, typeof(BoxCollider)).transform;
        cup.stop.gameObject.tag = "Stop";
        GameObject pivot = Go("BridgePivot", Go("BridgeBase", stage.transform).transform);
        // The bridge hangs two levels down, below BridgeBase and then BridgePivot, and tr_bridge
        // points at the innermost object.
        cup.tr_bridge = Solid("Bridge", pivot.transform, Vector3.zero, game.mat_bridge).transform;
        return Engine.Prefab(stage);
    }

    // A group of balls for stage n (more at each stage), with the three kinds of enemy beside the track and a bomb.
    // The balls stay untagged here: scr_Game.SpawnCollectables tags them "Ball" on the copy it places.
    static GameObject Balls(int n)
    {
        GameObject group = Go("Balls" + n);
        // The group grows with the stage: 6 + 4 * 1 = 10 balls for stage 1 and 6 + 4 * 5 = 26 for
        // stage 5.
        int count = 6 + 4 * n;
        for (int i = 0; i < count; i++)
        {
            // i % 3 cycles x through -2, 0 and 2. The 160f keeps z a float, spacing balls from -80
            // in steps of 160 / count. With 10 balls they sit at -80, -64, …, 64 and never reach
            // 80.
            GameObject ball = Solid("Ball", group.transform, new Vector3(i % 3 * 2 - 2, 1, -80 + 160f * i / count));
            ball.AddComponent<Rigidbody>();
        }
        float[] x = { -6, 6, -6 };
        for (int k = 1; k <= 3; k++)
        {
            // Relative to the group, enemy k sits at x -6, 6, -6 and z -40 + 30k, which is -10, 20
            // and 50. That puts them farther off the centre line than the balls.
            GameObject enemy = Solid("Enemy" + k, group.transform, new Vector3(x[k - 1], 0, -40 + 30 * k), null, "Enemy");
            scr_Enemy e = enemy.AddComponent<scr_Enemy>();
            e.ps = Go("Eat", enemy.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            e.tr_can = Go("Can", enemy.transform).transform;
            enemy.AddComponent<scr_ExclamationMark>().tr_image = Go("Mark", enemy.transform).transform;
        }
        // The bomb sits at (-7, 1, -60), beside the first balls, and is tagged BOOM, which
        // Host.Run sweeps along with Ball and Enemy.
        GameObject bomb = Solid("Bomb", group.transform, new Vector3(-7, 1, -60), null, "BOOM");
        scr_BOOM boom = bomb.AddComponent<scr_BOOM>();
        boom.ps = Go("Explosion", bomb.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        boom.obj_fire = Go("Fire", bomb.transform, typeof(MeshRenderer));
        return Engine.Prefab(group);
    }

    public static void Map()
    {
        View();
        Transform canvas = Canvas();
        scr_Map map = Go("Map").AddComponent<scr_Map>();
        // Map pieces come from Go, not Ui, so they get an Image but no RectTransform.
        map.allobjects = Enumerable.Range(1, 5).Select(i => Go("MapPiece" + i, canvas, typeof(Image))).ToArray();
        map.txt_cost = Txt("Cost", canvas);
        map.txt_gems = Txt("MapGems", canvas);
        map.txt_gemsOut = Txt("MapGemsOut", map.txt_gems.transform);
        map.but_Buy = Ui("Buy", canvas, true, typeof(Button)).GetComponent<Button>();
        // Back is only a label, with no Button component.
        Txt("Back", canvas, "BACK");
        Fade(canvas);
    }

    public static void AdTest()
    {
        View();
        // The ad test scene has a camera and an EventSystem but no canvas and no fade.
        Go("AdTest").AddComponent<BELNERENIronSourceTest>();
    }
}
