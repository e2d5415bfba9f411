// The rules that the jobs rest on, grouped: stages, environments, decor and enemies by level, the cup's
// count, enemies and bombs on the road, the map's costs, and when an interstitial is shown.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from Play's fresh save folder and captured log, and the log keeps growing when
/// a test calls Start again, so Count totals lines across all of a test's runs.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// The cup array holds one cup per stage, so both counts are checked against the same expected
    /// number.
    /// </summary>
    [Theory]
    [InlineData(1, 2)]
    [InlineData(3, 3)]
    [InlineData(6, 4)]
    [InlineData(7, 5)]
    public void Stages_ByLevel(int level, int stages)
    {
        Start(level);
        Assert.Equal(stages, scr_Perm.i_stages);
        Assert.Equal(stages, scr_Game.scr_cup.Length);
    }

    /// <summary>
    /// Level 25 brings back level 0's house and tree textures with a different objects texture;
    /// every case checks the ground colour against the static c_ground.
    /// </summary>
    [Theory]
    [InlineData(0, "normal", "red1", "baum1_4")]
    [InlineData(5, "orange", "lila1", "baum1_1")]
    [InlineData(10, "dark", "yellow1", "baum1_2")]
    [InlineData(15, "pink", "lila1", "baum1_3")]
    [InlineData(25, "blue", "red1", "baum1_4")]
    public void Environments_ByLevel(int level, string objects, string house, string tree)
    {
        Start(level);
        scr_Perm perm = G("Perm").GetComponent<scr_Perm>();
        Assert.Equal(new[] { objects, house, tree },
            new[] { perm.mat_objects, perm.mat_haus1, perm.mat_baum1 }.Select(m => m.GetTexture("_MainTex").name));
        Assert.Equal(scr_Perm.c_ground, G("Game").GetComponent<scr_Game>().mat_ground.color);
    }

    /// <summary>
    /// Level 29 builds five Deko pieces and the plain End, level 30 builds five houses and five
    /// Deko pieces with EndHouse, and level 60 builds ten houses and no Deko pieces.
    /// </summary>
    [Theory]
    [InlineData(29, 0, 5, "End(Clone)")]
    [InlineData(30, 5, 5, "EndHouse(Clone)")]
    [InlineData(60, 10, 0, "EndHouse(Clone)")]
    public void Decor_HousesFromLevelThirty(int level, int houses, int deko, string end)
    {
        Start(level);
        Assert.Equal(houses, Engine.objects.Count(g => g.name.StartsWith("House")));
        Assert.Equal(deko, Engine.objects.Count(g => g.name.StartsWith("Deko")));
        Assert.Contains(Engine.objects, g => g.name == end);
    }

    /// <summary>
    /// Level 4 already lists Enemy1 with a count of 0, and from level 5 the count goes up by one
    /// every five levels.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "")]
    [InlineData(4, 0, "Enemy1")]
    [InlineData(5, 1, "Enemy2")]
    [InlineData(10, 2, "Enemy3")]
    [InlineData(15, 3, "Enemy1 Enemy2")]
    [InlineData(20, 4, "Enemy1 Enemy3")]
    [InlineData(25, 5, "Enemy2 Enemy3")]
    [InlineData(30, 6, "Enemy1 Enemy2 Enemy3")]
    public void Enemies_KindsAndCountByLevel(int level, int count, string kinds)
    {
        // No scene is started here, only the static level and the calculation; Play's constructor
        // cleared scr_Perm.type beforehand.
        scr_Perm.i_level = level;
        scr_Perm.CalculateEnemies();
        Assert.Equal(count, scr_Perm.i_enemies);
        Assert.Equal(kinds, string.Join(" ", scr_Perm.type));
    }

    [Fact]
    public void Enemies_OnTheRoadAreHeldToTheKindsThereAre()
    {
        Start(5);
        // At level 5 the road carries four active enemies, all Enemy2, while the enemy count for
        // that level is 1.
        Assert.Equal(new[] { "Enemy2" }, Engine.objects.Where(g => g.activeInHierarchy && g.tag == "Enemy").Select(g => g.name).Distinct());
        Assert.Equal(4, Engine.objects.Count(g => g.activeInHierarchy && g.tag == "Enemy"));
        // A second Start overwrites the save and starts the host again within the same test.
        Start(35);
        Assert.Equal(15, Engine.objects.Count(g => g.activeInHierarchy && g.tag == "Enemy"));
    }

    [Fact]
    public void Cup_CountsBallsInAndOutAgainstHalfTheBalls()
    {
        Start();
        // On the 360 + 8 * x scale used below, 378 steers 2.25 to the right of the middle.
        Do("tap", "steer 378", "run");
        scr_Cup cup = scr_Game.scr_cup[0];
        Assert.Equal("6/5", cup.txt_ballCount.text);
        // The balls on layer 9 are the ones this test treats as already in the cup.
        Collider[] inCup = Engine.objects.Where(g => g.tag == "Ball" && g.layer == 9).Select(g => g.GetComponent<Collider>()).ToArray();
        // Taking three of six out brings the label down from 6/5 to 3/5.
        for (int i = 0; i < 3; i++) Physics.Part(inCup[i], cup.GetComponent<Collider>());
        Assert.Equal("3/5", cup.txt_ballCount.text);
        Physics.Touch(inCup[0], cup.GetComponent<Collider>());
        // One ball back gives 4/5 and hue 0; a second gives 5/5, the target, and hue 55/180.
        Assert.Equal(Color.HSVToRGB(0, 0.75f, 1), cup.txt_ballCount.color);
        Physics.Touch(inCup[1], cup.GetComponent<Collider>());
        Assert.Equal(Color.HSVToRGB(55 / 180f, 0.75f, 1), cup.txt_ballCount.color);
        // After the stage ends, the score equals the five balls still in the cup.
        Do("frames 120");
        Assert.Equal(1, scr_Game.stageNow);
        Assert.Contains(T("PerfectText"), scr_Game.s_textother);
        Assert.Equal("vacuum", scr_Player.mr.material.name);
        Assert.Equal(5, scr_Game.i_score);
    }

    [Fact]
    public void Enemy_TakesTheBallsTheVacuumCarriesAndShowsItsMark()
    {
        Start(20);
        Do("tap");
        scr_Cup cup = scr_Game.scr_cup[0];
        // The enemy is taken from before the first cup's stop point, so the vacuum reaches it
        // before the cup.
        GameObject enemy = Engine.objects.First(g => g.activeInHierarchy && g.tag == "Enemy" && g.transform.position.z < cup.stop.position.z);
        int balls = Engine.objects.Count(g => g.tag == "Ball");
        Do("steer " + (360 + 8 * enemy.transform.position.x * 0.6f), "run", "frames 1");
        Assert.True(enemy.GetComponent<scr_ExclamationMark>().tr_image.gameObject.activeSelf);
        // Each ball picked up logs one LightImpact, so the hits minus the balls that reached the
        // cup give the balls the enemy took.
        int eaten = Count("Haptic: LightImpact") - cup.i_ballCount;
        Assert.True(eaten > 0);
        Assert.Equal(balls - eaten, Engine.objects.Count(g => g.tag == "Ball"));
    }

    [Fact]
    public void Bomb_ExplodesAndPushesLooseBalls()
    {
        Start();
        Do("tap");
        GameObject bomb = Engine.objects.First(g => g.tag == "BOOM");
        // The vacuum is steered onto the bomb's x so that it runs over the bomb.
        Do("steer " + (360 + 8 * bomb.transform.position.x), "run");
        Assert.False(bomb.GetComponent<MeshRenderer>().enabled);
        Assert.False(bomb.GetComponent<Collider>().enabled);
        Assert.True(bomb.GetComponent<scr_BOOM>().ps.isPlaying);
        Assert.Contains(Engine.objects, g => g.tag == "Ball" && g.GetComponent<Rigidbody>().velocity != Vector3.zero);
    }

    [Fact]
    public void Map_CostsRiseAndEndAtMax()
    {
        // With 90 gems, the first cost of 100 is out of reach, so the button is off and pressing
        // it spends nothing.
        Start(gems: 90, map: 1);
        Do("load 1");
        Assert.Equal("100", T("Cost"));
        Assert.False(G("Buy").GetComponent<Button>().interactable);
        Do("press scr_Map.Buy");
        Assert.Equal(90, scr_Perm.i_gems);
        scr_Perm.i_gems = 1000;
        // At 1000 gems, buys of 100 and then 300 leave the next cost at 300; two more buys reach
        // max, and a press after that is free, leaving 1000 - 100 - 900 = 0.
        Do("press scr_Map.Buy", "press scr_Map.Buy");
        Assert.Equal("300", T("Cost"));
        Do("press scr_Map.Buy", "press scr_Map.Buy");
        Assert.Equal(("max", false, true), (T("Cost"), G("Buy").GetComponent<Button>().interactable, scr_Map.max));
        Do("press scr_Map.Buy");
        Assert.Equal(1000 - 100 - 300 * 3, scr_Perm.i_gems);
        Assert.True(G("MapPiece5").activeSelf);
    }

    [Fact]
    public void Interstitials_SkipWinsOnEveryThirdLevelAndRevivedFails()
    {
        Start(2);
        PlayLevel();
        Do("frames 60");
        // Winning level 2 checks for no interstitial until the restart, which checks once.
        Assert.Equal(0, Count("IsInterstitialReady"));
        Do("press scr_Game.GameRestart");
        Assert.Equal(1, Count("IsInterstitialReady"));
        Start(1);
        // Steering to 720 drives to the right edge and fails; Weiter revives and the vacuum fails
        // again, and the restart afterwards adds no check.
        Do("tap", "steer 720", "run", "frames 65", "press scr_Game.Weiter", "frames 60", "run", "frames 65");
        Assert.True(G("Fail").activeSelf);
        Do("press scr_Game.GameRestart");
        Assert.Equal(1, Count("IsInterstitialReady"));
        Start(2);
        Do("press scr_Game.GetGems", "tap", "steer 720", "run", "frames 250");
        Assert.True(G("Fail").activeSelf);
        // This run adds one check before the fail screen appears, and the restart adds none.
        Assert.Equal(2, Count("IsInterstitialReady"));
        Do("press scr_Game.GameRestart");
        Assert.Equal(2, Count("IsInterstitialReady"));
    }
}
