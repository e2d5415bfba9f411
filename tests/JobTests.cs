// One test a job of DESIGN.md, each played through the host as a player would.
using System.IO;
using System.Linq;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : Play
{
    [Fact]
    public void Start_ReadsTheSaveAndBuildsTheLevel()
    {
        Start(level: 2, gems: 30);
        // The cups' targets rise by two a stage, 5, 7 and 9, and every cup starts empty.
        Assert.Equal(new[] { "0/5", "0/7", "0/9" }, scr_Game.scr_cup.Select(c => c.txt_ballCount.text));
        // The save holds a zero-based level, so a saved 2 shows as "Level 3".
        Assert.Equal("Level 3", T("WinLevel"));
        Assert.Equal("30", T("Crystals"));
        Assert.Equal("vibOn", G("Vibration").GetComponent<Image>().sprite.name);
        Assert.True(G("MapMark").activeSelf);
        Assert.True(G("GetGems").activeSelf);
        Assert.Contains("CMPlaySDK: Initialize", Log);
        Assert.Contains("IronSource: Initialize", Log);
        Assert.Contains("Facebook: ActivateApp", Log);
    }

    [Fact]
    public void Privacy_AcceptHidesThePopupForGood()
    {
        // The popup shows only when the save has not recorded an acceptance.
        Start(accept: false);
        Assert.True(G("PrivacyPolicy").activeSelf);
        Do("press Scr_PP.PrivacyPolicy", "press Scr_PP.Accept");
        Assert.Contains("OpenURL: https://privacy.example/privacy-policy", Log);
        Assert.False(G("PrivacyPolicy").activeSelf);
        Assert.Contains("\"accept\":true", File.ReadAllText(SavePath));
        // Clearing the static flag before the restart shows that the acceptance is read back from
        // the save file.
        scr_Perm.accept = false;
        Host.Start();
        Assert.False(G("PrivacyPolicy").activeSelf);
    }

    [Fact]
    public void TapToStart_OnlyAfterAccepting()
    {
        Start(level: 1, accept: false);
        // A tap before accepting is ignored and the title stays up.
        Do("tap", "frames 1");
        Assert.False(scr_Game.bl_start);
        Assert.True(G("Title").activeSelf);
        Do("press Scr_PP.Accept", "tap", "frames 1");
        Assert.True(scr_Game.bl_start);
        Assert.All(new[] { "Title", "TapToStart", "Shop", "Option", "MapButton" }, n => Assert.False(G(n).activeSelf));
        Assert.True(G("ScoreOut").activeSelf);
        Assert.True(G("LevelBar").activeSelf);
        // Level 1 has two stages, and the bar labels this level and the next in one-based form,
        // "2" and "3".
        Assert.Equal(2, scr_LevelBar.img_levelS.Length);
        Assert.Equal("2", T("LevelFirstOut"));
        Assert.Equal("3", T("LevelLastOut"));
        Assert.Contains("IronSource: RequestBanner BANNER Bottom", Log);
        Assert.Contains("AppsFlyer: GameStart {gameStart=1}", Log);
    }

    [Fact]
    public void Steer_MovesTheVacuumClampedToTheRoad()
    {
        Start();
        Do("tap", "steer 392");
        // On a 720-wide screen a steer of 392 is 32 pixels right of centre, which at 8 pixels a
        // unit puts the vacuum at x = 4.
        Assert.Equal(4f, scr_Player.tr.position.x, 2);
        Assert.Equal(4f, G("VacuumTarget").transform.position.x, 2);
        // A steer of 0 would be 45 units left of centre, so the vacuum stops at the road edge,
        // -11.4.
        Do("steer 0");
        Assert.Equal(-11.4f, scr_Player.tr.position.x, 2);
    }

    [Fact]
    public void Stage_SweptBallsFillTheCupAndTurnTheBridge()
    {
        Start();
        Do("tap", "run");
        scr_Cup cup = scr_Game.scr_cup[0];
        Assert.Equal("10/5", cup.txt_ballCount.text);
        // A count at or above its target turns the text to hue 55/180; below the target it stays
        // red.
        Assert.Equal(Color.HSVToRGB(55 / 180f, 0.75f, 1), cup.txt_ballCount.color);
        // Each swept ball gives one light haptic, so the count equals the ten balls taken.
        Assert.Equal(10, Count("Haptic: LightImpact"));
        // The stage changes somewhere between 59 and 120 frames after the run.
        Do("frames 59");
        Assert.Equal(0, scr_Game.stageNow);
        Do("frames 61");
        Assert.Equal(1, scr_Game.stageNow);
        Assert.True(scr_LevelBar.img_levelS[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("PERFECT", T("PerfectText"));
        Assert.Equal("starPlayer", scr_Player.mr.material.name);
        // Speed starts at 50 with difficulty zero, and the perfect stage raises it to 55.
        Assert.Equal(55, scr_Player.playerSpeed);
        Assert.Equal(2.05f, scr_Player.fl_scale);
        Assert.Contains("Sound: sizeUp", Log);
        Assert.True(G("SizeText").activeSelf);
    }

    [Fact]
    public void Win_PopsThePanelCountsCrystalsAndSaves()
    {
        Start(gems: 10);
        PlayLevel();
        Do("frames 60");
        // A win moves the save to level 1 and raises difficulty by one.
        Assert.Equal(1, scr_Perm.i_level);
        Assert.Equal(1, scr_Perm.difficulty);
        // The crystal reward is random; the starting 10 is included in this range.
        Assert.InRange(scr_Perm.i_gems, 35, 60);
        Assert.Equal("Score 24", T("WinScore"));
        Assert.Equal("Best 24", T("WinBest"));
        Assert.Equal("+" + (scr_Perm.i_gems - 10), T("WinCrystals"));
        // The panel's pieces appear one after another, and the fifth appears only after the 200
        // frames below.
        Assert.True(G("WinPiece1").activeSelf);
        Assert.False(G("WinPiece5").activeSelf);
        Assert.Contains("IronSource: ShowInterstitialAd", Log);
        Do("frames 200");
        Assert.True(G("WinPiece5").activeSelf);
        // The crystal counter only catches up once the win animation is over.
        Assert.Equal(scr_Perm.i_gems.ToString(), T("Crystals"));
        // This expects these three keys side by side and in this order in the save.
        Assert.Contains("\"i_level\":1,\"i_best\":24,\"i_money\":" + scr_Perm.i_gems, File.ReadAllText(SavePath));
    }

    [Fact]
    public void Fail_OffersReviveThenShowsTheFailPanel()
    {
        Start();
        // A steer of 720 runs the vacuum along the right edge, so it misses the balls and the
        // stage fails.
        Do("tap", "steer 720", "run", "frames 65");
        Assert.True(G("Revive").activeSelf);
        Do("frames 90");
        // The revive fill drains over about 180 frames and is half gone after 90.
        Assert.Equal(0.5f, G("ReviveFill").GetComponent<Image>().fillAmount, 1);
        Assert.False(G("Fail").activeSelf);
        Do("frames 100");
        Assert.False(G("Revive").activeSelf);
        Assert.True(G("Fail").activeSelf);
        Assert.Equal("Score 0", T("FailScore"));
        // Difficulty is clamped only at start, so a fail at zero leaves -1 here.
        Assert.Equal(-1, scr_Perm.difficulty);
        Assert.Contains("AppsFlyer: GameFail {gameFail=0}", Log);
    }

    [Fact]
    public void Revive_PlaysTheVideoAndGoesOn()
    {
        Start();
        Do("tap", "steer 720", "run", "frames 65", "press scr_Game.Weiter");
        Assert.False(G("Revive").activeSelf);
        Assert.Contains("IronSource: ShowRewardedVideoAd", Log);
        Do("frames 60");
        Assert.Equal(1, scr_Game.stageNow);
        Assert.False(G("Fail").activeSelf);
    }

    [Fact]
    public void BonusLevel_GivesAGemForEachCrystalInTheCup()
    {
        // Save level 4 is the fifth level, a bonus level, and it is labelled "NEW BEACH" instead
        // of a number.
        Start(level: 4);
        Do("tap", "frames 1");
        Assert.Equal("NEW BEACH", T("LevelLastOut"));
        // The three ordinary stages are played first; the fourth cup reads "FINISH".
        for (int i = 0; i < 3; i++) Do("run", "frames 120");
        Assert.True(G("BonusText").activeSelf);
        Assert.Equal("FINISH", scr_Game.scr_cup[3].txt_ballCount.text);
        GameObject[] crystals = Engine.objects.Where(g => g.activeInHierarchy && g.tag == "Ball" && g.GetComponent<MeshFilter>().mesh.name == "crystal").ToArray();
        // With the fixed random seed the bonus cup always holds 22 crystals, one gem each.
        Assert.Equal(22, crystals.Length);
        Assert.DoesNotContain(Engine.objects, g => g.activeInHierarchy && g.tag == "Enemy");
        Do("run");
        // The run starts with no gems, so the 22 crystals give exactly 22.
        Assert.Equal(22, scr_Perm.i_gems);
        Assert.Equal("22", T("Crystals"));
        Do("frames 120");
        Assert.Equal(5, scr_Perm.i_level);
    }

    [Fact]
    public void GetGems_PlaysAVideoForAHundredGems()
    {
        Start(level: 2, gems: 5);
        // The hundred gems are added at once, but the counter text updates only after the 310
        // frames.
        Do("press scr_Game.GetGems");
        Assert.Equal(105, scr_Perm.i_gems);
        Assert.False(G("GetGems").activeSelf);
        Assert.Contains("ShowReward(Gems)", Log);
        Do("frames 310");
        Assert.Equal("105", T("Crystals"));
    }

    [Fact]
    public void Restart_ReloadsTheGameOneLevelOn()
    {
        Start();
        PlayLevel();
        // The reload falls between frame 11 and frame 14 after the press.
        Do("frames 60", "press scr_Game.GameRestart", "frames 11");
        Assert.False(G("Title").activeSelf);
        Do("frames 3");
        Assert.True(G("Title").activeSelf);
        Assert.Equal("Level 2", T("WinLevel"));
        Assert.Equal(0, scr_Game.stageNow);
        // The save keeps the zero-based level 1, which shows as "Level 2".
        Assert.Contains("\"i_level\":1", File.ReadAllText(SavePath));
    }

    [Fact]
    public void Vibration_TogglesSavesAndSilencesHaptics()
    {
        Start();
        Do("press scr_Game.ClickVib false");
        Assert.Equal("vibOff", G("Vibration").GetComponent<Image>().sprite.name);
        Assert.Contains("\"bl_setVibrate\":false", File.ReadAllText(SavePath));
        Do("tap", "run");
        Assert.DoesNotContain("Haptic", Log);
        Do("press scr_Game.ClickVib false", "frames 1");
        Assert.Equal("vibOn", G("Vibration").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Map_BuysPiecesWithGemsAndGoesBack()
    {
        Start(gems: 130);
        Do("press scr_Game.ClickMap", "frames 30");
        Assert.Equal(1, Engine.scene);
        // The first map piece costs 25 and the next costs 100.
        Assert.Equal("25", T("Cost"));
        Assert.False(G("MapPiece1").activeSelf);
        Do("press scr_Map.Buy");
        Assert.Equal(105, scr_Perm.i_gems);
        Assert.True(G("MapPiece1").activeSelf);
        Assert.Equal("100", T("Cost"));
        Assert.Equal("105", T("MapGems"));
        Do("press scr_Map.Back", "frames 15");
        Assert.Equal(0, Engine.scene);
        Assert.Equal("105", T("Crystals"));
        // This expects the money and map index side by side in the save.
        Assert.Contains("\"i_money\":105,\"index\":1", File.ReadAllText(SavePath));
    }

    [Fact]
    public void SaveAndLoad_RoundTripAndACorruptFileIsIgnored()
    {
        // The values are saved and then wiped, so the restart can prove they come back from the
        // file.
        Start(level: 7, gems: 40, map: 2, vibrate: false);
        scr_Perm.Save();
        scr_Perm.i_level = 0; scr_Perm.i_gems = 0; scr_Map.index = 0; scr_Perm.bl_setVibrate = true;
        Host.Start();
        Assert.Equal((7, 40, 2, false), (scr_Perm.i_level, scr_Perm.i_gems, scr_Map.index, scr_Perm.bl_setVibrate));
        // A file that fails to parse leaves the loaded values as they were.
        File.WriteAllText(SavePath, "{ not json");
        Host.Start();
        Assert.Equal(7, scr_Perm.i_level);
        // Level 7 always plays five stages.
        Assert.Equal(5, scr_Perm.i_stages);
    }

    [Fact]
    public void Difficulty_AddsToTheVacuumsSpeedWithinZeroToTen()
    {
        // Difficulty is clamped to 0–10 at start, and speed is 50 plus difficulty: 12 gives 60 and
        // -3 gives 50.
        scr_Perm.difficulty = 12;
        Host.Start();
        Assert.Equal(10, scr_Perm.difficulty);
        Assert.Equal(60, scr_Player.playerSpeed);
        scr_Perm.difficulty = -3;
        Host.Start();
        Assert.Equal(50, scr_Player.playerSpeed);
    }

    [Fact]
    public void Themes_SetByLevel()
    {
        Start(level: 110);
        Assert.Equal("ice", G("Perm").GetComponent<scr_Perm>().mat_objects.GetTexture("_MainTex").name);
        Assert.Equal(Color.HSVToRGB(200f / 360, 0.25f, 0.375f), G("Game").GetComponent<scr_Game>().mat_water.color);
        Assert.Equal(Color.HSVToRGB(160f / 360, 0.25f, 1), RenderSettings.fogColor);
        Assert.Equal(10, Engine.objects.Count(g => g.name.StartsWith("Forest")));
        Assert.DoesNotContain(Engine.objects, g => g.name.StartsWith("House"));
    }

    [Fact]
    public void AdTestScreen_EachButtonCallsTheAdManager()
    {
        Start();
        Do("load 2", "gui Init IS sdk", "gui banner load", "gui interstitial load", "gui interstitial show", "gui video show", "gui SetAdaptersDebug");
        foreach (string line in new[] { "CP:BannerOnAdLoaded", "CP:InterstitialOnAdLoaded", "CP:InterstitialOnAdOpening", "CP:InterstitialOnAdClosed",
                "CP:RewardVideoOnAdOpening", "CP:RewardVideoOnAdRewarded", "CP:RewardVideoOnAdClosed", "IronSource: SetAdaptersDebug" })
            Assert.Contains(line, Log);
        // The first show used up the loaded interstitial, so a second show is not ready.
        Do("gui interstitial show");
        Assert.Contains("IronSource: ShowInterstitialAd (not ready)", Log);
    }

    [Fact]
    public void ScreenFit_NarrowScreensMoveTheCameraAndMatchWidth()
    {
        float Behind() { return Camera.main.transform.position.y - scr_Player.tr.position.y; }
        Start();
        float normal = Behind();
        Screen.width = 1080; Screen.height = 2340;
        Host.Start();
        // For 1080x2340 against 720x1280 the aspect ratio grows by (2340/1080)/(1280/720) =
        // 1.21875, and the camera pulls back by the same factor.
        Assert.Equal(normal * 1.21875f, Behind(), 3);
        Assert.Equal(0, G("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
        Do("tap", "frames 20");
        // The pulled-back distance holds after play starts.
        Assert.Equal(normal * 1.21875f, Behind(), 3);
        Screen.width = 1080; Screen.height = 1620;
        Host.Start();
        // At 1080x1620, which is wider than 16:9, the distance stays normal and the canvas matches
        // height.
        Assert.Equal(normal, Behind(), 3);
        Assert.Equal(1, G("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
    }

    [Fact]
    public void Fade_OutBeforeTheNextSceneAndInAfter()
    {
        Start();
        Do("press scr_Game.ClickMap", "frames 6");
        // The fade-out is half done at frame 6; the scene changes between frames 11 and 13, and
        // the fade-in takes about 13 frames.
        Assert.Equal(0.5f, G("Fade").GetComponent<Image>().color.a, 1);
        Do("frames 5");
        Assert.Equal(0, Engine.scene);
        Do("frames 2");
        Assert.Equal(1, Engine.scene);
        Do("frames 6");
        Assert.Equal(0.5f, G("Fade").GetComponent<Image>().color.a, 1);
        Do("frames 7");
        Assert.Equal(0, G("Fade").GetComponent<Image>().color.a);
        // At the end the fade image stops catching taps, so the buttons under it work.
        Assert.False(G("Fade").GetComponent<Image>().raycastTarget);
    }

    [Fact]
    public void Reminder_RegisteredOnceAndScheduledOnPause()
    {
        // With push false the channel is registered once and the flag is saved, so the next start
        // does not register it again.
        Start(push: false);
        Assert.Single(AndroidNotificationCenter.channels);
        Assert.Contains("\"pushnotstart\":true", File.ReadAllText(SavePath));
        Host.Start();
        Assert.Equal(1, Count("registered"));
        // Each pause schedules the reminder, but only one is ever pending, 24 hours out.
        Do("pause", "resume", "pause");
        AndroidNotification n = Assert.Single(AndroidNotificationCenter.scheduled);
        Assert.Equal(("Clean the Beach!", "Clean the Beach and get rewarded!"), (n.Title, n.Text));
        Assert.InRange((n.FireTime - System.DateTime.Now).TotalHours, 23.9, 24);
    }

    [Fact]
    public void PauseAndResume_TellTheAdManagerAndFacebook()
    {
        Start();
        int activations = Count("Facebook: ActivateApp");
        Do("pause", "resume");
        Assert.Contains("IronSource: OnPause True", Log);
        Assert.Contains("IronSource: OnPause False", Log);
        // Each resume counts as another app activation.
        Assert.Equal(activations + 1, Count("Facebook: ActivateApp"));
    }
}
