/*
 * Drives the end of a run through the scene that Load builds, and checks the result through
 * recorded events, counts of console lines, PlayerPrefs and the state of canvas objects. Most
 * tests set saved prefs or AdManager statics before Load. They then play with TapPlay and
 * FallToDeath, and use RunUntil to wait for the game-over menu or a dialog. Menu, Ui and MenuShown
 * look their objects up again on each call, so they still work after Restart reloads the scene.
 * Restart calls Record again because listeners go away with the scene, so events after a restart
 * would otherwise not be recorded.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// One test a job of a run's end, through the start's scene: the game-over menu, revive, ads,
/// remove ads, the tutorial, sharing, achievements, the ad test suite and the device rating.
/// </summary>
public class EndOfRunTests : GameTest
{
    /// <summary>A store that is paid: only a test may put one in.</summary>
    class PaidStore : StandInStore
    {
        /// <summary>
        /// Hands the purchase straight back to ProcessPurchase in the same call, so buying succeeds
        /// with no wait for a store reply; the remove-ads test with a paid store depends on this.
        /// </summary>
        public override void Purchase(IStoreListener listener, Product product)
        {
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    /// <summary>A dialog or menu of the canvas, active or not.</summary>
    static T Ui<T>(string name)
    {
        // Only the direct children of the object named Canvas are searched. If no child has the
        // name, the result is default(T), which is null for components, and the caller's next
        // member access throws.
        Transform canvas = GameObject.Find("Canvas").transform;
        for (int i = 0; i < canvas.childCount; i++)
        {
            if (canvas.GetChild(i).gameObject.name == name)
            {
                return canvas.GetChild(i).gameObject.GetComponent<T>();
            }
        }
        return default(T);
    }

    static GameOverMenuLogic Menu
    {
        get { return Ui<GameOverMenuLogic>("GameOverMenu"); }
    }

    static bool MenuShown()
    {
        // The menu counts as shown only once it is active and its CanvasGroup has faded fully in,
        // because it can be active while alpha is still rising.
        return Menu.gameObject.activeSelf && Menu.GetComponent<CanvasGroup>().alpha >= 1f;
    }

    int Logged(string text)
    {
        // Regex.Escape makes the text match literally, so parentheses and dots in messages such as
        // "cancelled (unpaid store)" are not read as pattern syntax. The count covers every line
        // written to the console since the test began.
        return Regex.Matches(output.ToString(), Regex.Escape(text)).Count;
    }

    /// <summary>Plays a run that scores the points and falls into the centre.</summary>
    void PlayAndDie(int points = 0)
    {
        TapPlay();
        if (points > 0)
        {
            Player.increaseScore(points);
        }
        FallToDeath();
    }

    /// <summary>Past three runs, so a good score may be revived by a rewarded video.</summary>
    void LoadPlayedEnough()
    {
        // Four runs already counted is past three, so a 60-point death offers a revive. After the
        // death, NumRunsAllTime still reads 4 until the revive choice is made.
        PlayerPrefs.SetInt("num_runs", 4);
        Load();
    }

    void Restart()
    {
        // The menu must be fully shown within 6 s, that is 360 frames, before restart can be
        // pressed.
        Assert.True(RunUntil(MenuShown, 6f));
        Menu.RestartClicked();
        // One frame lets the scene reload, and Record then subscribes to the new scene's
        // EventManager.
        Engine.RunFrame();
        Record();
        Assert.NotNull(GameObject.Find("MainMenu"));
    }

    [Fact]
    public void TheGameOverMenuShowsTheRunAndItsRowsAndItsButtonsWork()
    {
        EncryptedPlayerPrefs.SetInt("distance", 1);
        Load();
        TapPlay();
        // Starting at 359 degrees, just short of a full turn, lets a held touch finish a loop
        // within half a second, which raises the multiplier to 2.
        Player.playerAngle = 359f;
        Input.touchHeld = true;
        Assert.True(RunUntil(() => Player.getScoreMultiplier() == 2, 0.5f));
        Input.touchHeld = false;
        // The 7 points are the first score ever saved, so the same value also shows as the highest
        // score.
        Player.increaseScore(7);
        FallToDeath();
        // The menu is not active on the frame of death; it appears later and fades in within 3 s.
        Assert.False(Menu.gameObject.activeSelf);
        Assert.True(RunUntil(MenuShown, 3f));

        GameOverMenuLogic menu = Menu;
        Assert.Equal("7", menu.GameOverScore.text);
        Assert.Equal("7", menu.GameOverHighestScore.text);
        Assert.Equal(Player.getHighestDistanceCurrentSession().ToString(), menu.highDistanceText.text);
        Assert.Equal("x2", menu.multiplierText.text);
        Assert.False(menu.AchievementStat.activeSelf);
        // Shown rows sit at y -25, -100 and -175, and a hidden row would read 0, so this checks
        // that all three rows are shown and stacked while the achievement row is hidden.
        Assert.Equal(new[] { -25f, -100f, -175f }, new[] { menu.HighScoreStat, menu.HighLeapStat, menu.MultiplierStat }
            .Select(row => row.activeSelf ? row.GetComponent<RectTransform>().anchoredPosition.y : 0f));
        Assert.True(menu.NoAdsButton.activeSelf);

        menu.LeaderboardClicked();
        menu.AchievementClicked();
        Assert.Equal(1, Logged("Social: leaderboard screen opened"));
        Assert.Equal(1, Logged("Social: achievements screen opened"));
        // The quit button and a held Escape key each raise one QuitGame event, which makes two in
        // all.
        menu.OnQuitPressed();
        Input.keysHeld.Add(KeyCode.Escape);
        Engine.RunFrame();
        Assert.Equal(2, Events<GameEventType.QuitGame>().Count);

        Input.keysHeld.Clear();
        // Time scale is set to half so the test can check that restarting sets it back to 1.
        Time.timeScale = 0.5f;
        Restart();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Menu.gameObject.activeSelf);
        Assert.Equal(0, Player.getScore());
    }

    [Fact]
    public void TheVideosRewardGivesTheExtraLifeOnceThroughTheGrantedDialog()
    {
        LoadPlayedEnough();
        PlayAndDie(60);
        // With 60 points past three runs, death opens the revive dialog instead of the menu, and
        // pickups stay paused while the dialog is up.
        ReviveDialog revive = Ui<ReviveDialog>("ReviveDialog");
        Assert.True(revive.gameObject.activeSelf);
        Assert.False(Find<PickupManager>("Main").enabled);

        // The rewarded video and its success event happen within this one call; the extra life
        // waits for the granted dialog to be completed.
        revive.VideoClicked();
        Assert.False(revive.gameObject.activeSelf);
        Assert.True(Events<GameEventType.AdShown>().Single().isRewardVideo);
        Assert.Single(Events<GameEventType.VideoSuccess>());
        GrantedRewardDialog granted = Ui<GrantedRewardDialog>("GrantedRewardDialog");
        Assert.True(granted.gameObject.activeSelf);
        Assert.Empty(Events<GameEventType.EarnedExtraLife>());

        // OnComplete is called twice to check that the extra life is given only once.
        granted.OnComplete();
        granted.OnComplete();
        Assert.False(granted.gameObject.activeSelf);
        Assert.Single(Events<GameEventType.EarnedExtraLife>());
        Player p = Player;
        Assert.False(p.playerDied);
        Assert.True(p.mushroomActive && p.playerSpriteGO.activeSelf && p.leftEye.activeSelf);
        Assert.True(Played("reviveSound"));
        Assert.True(Find<PickupManager>("Main").enabled && Find<ObstacleManager>("Main").enabled);
        // After the revive, the obstacle manager spawns again within 3 s.
        Assert.True(RunUntil(() => PoolManager.obstaclePool.objects.Any(o => o.activeSelf), 3f));
        Assert.False(Menu.gameObject.activeSelf);

        // A second death is not offered a revive: the run ends at the menu.
        FallToDeath();
        Assert.False(Events<GameEventType.PlayerDiedEvent>().Last().possibleRevival);
        Assert.True(RunUntil(MenuShown, 3f));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheSkullOrAFailedVideoEndsTheRunAtTheMenu(bool skull)
    {
        LoadPlayedEnough();
        PlayAndDie(60);
        ReviveDialog revive = Ui<ReviveDialog>("ReviveDialog");
        // A second of frames leaves the dialog open and the menu hidden, so the choice does not
        // end by itself within that time.
        Engine.RunFrames(60);
        Assert.False(Menu.gameObject.activeSelf);
        Assert.Equal(4, AnalyticsManager.NumRunsAllTime);

        if (skull)
        {
            revive.SkullClicked();
        }
        else
        {
            // A failed reward (called with true) ends the run like the skull does, and both cases
            // set choseSkull on the last death event.
            Find<AdManager>("Main").FailedReward(true);
        }

        Assert.True(Events<GameEventType.PlayerDiedEvent>().Last().choseSkull);
        // The run is counted only when the choice ends it, so 4 becomes 5 here, and the run's 60
        // points are stored as score_baseline.
        Assert.Equal(5, AnalyticsManager.NumRunsAllTime);
        Assert.Equal(60, PlayerPrefs.GetInt("score_baseline", 0));
        Assert.True(RunUntil(MenuShown, 3f));
        Assert.Equal("60", Menu.GameOverScore.text);
        Assert.Empty(Events<GameEventType.EarnedExtraLife>());
    }

    [Fact]
    public void OnceBoughtTheReviveIsGivenAtOnce()
    {
        // The item is granted before loading. VideoClicked then gives the extra life at once, with
        // no ad, no video event and no granted dialog, and the ad library never logs that it
        // started.
        Purchaser.GrantItem(false);
        LoadPlayedEnough();
        PlayAndDie(60);
        Assert.True(Events<GameEventType.PlayerDiedEvent>().Single().possibleRevival);

        Ui<ReviveDialog>("ReviveDialog").VideoClicked();

        Assert.Single(Events<GameEventType.EarnedExtraLife>());
        Assert.Empty(Events<GameEventType.AdShown>());
        Assert.Empty(Events<GameEventType.VideoSuccess>());
        Assert.False(Ui<GrantedRewardDialog>("GrantedRewardDialog").gameObject.activeSelf);
        Assert.False(Player.playerDied);
        Assert.Equal(0, Logged("HeyzapAds: started"));
    }

    [Fact]
    public void TheInterstitialFollowsAGameOverOnceTheReviewWasAskedAndTheRulesHold()
    {
        // Second session, last ad timestamp of 1 minute, a saved best of 1000 so a 0-point run
        // sets no new best, and 60 s of session play: these are the conditions set for the
        // interstitial.
        PlayerPrefs.SetInt("num_sessions", 2);
        PlayerPrefs.SetFloat("timestamp-last-ad", 1f);
        EncryptedPlayerPrefs.SetInt("score", 1000);
        Load();
        SetStatic(typeof(AdManager), "sessionGameplayTimeSeconds", 60f);

        // The first game over asks for a review, and so shows no ad yet.
        PlayAndDie();
        Assert.True(RunUntil(MenuShown, 3f));
        Assert.Equal(1, Logged("StoreReview: review screen requested"));
        Assert.Equal(1, PlayerPrefs.GetInt("seenRateDialog", 0));
        Assert.Empty(Events<GameEventType.AdShown>());

        // The review reset the session's play time: 45 s more are needed.
        Restart();
        PlayAndDie();
        Engine.RunFrames(60 * 3);
        Assert.Empty(Events<GameEventType.AdShown>());

        Restart();
        // Play time is forced back to 60 s, so the third death meets the time condition again.
        SetStatic(typeof(AdManager), "sessionGameplayTimeSeconds", 60f);
        PlayAndDie();
        Assert.True(RunUntil(() => Events<GameEventType.AdShown>().Any(), 2f));
        Assert.False(Events<GameEventType.AdShown>().Single().isRewardVideo);
        Assert.Equal(1, Logged("Heyzap: showing an ad"));
        // timestamp-last-ad holds minutes since a fixed epoch. Being within 5 minutes of now shows
        // that this ad wrote it.
        Assert.True((DateTime.UtcNow - new DateTime(2017, 1, 1)).TotalMinutes - PlayerPrefs.GetFloat("timestamp-last-ad", 0f) < 5f);
        // While the interstitial shows, the menu stays at alpha 0; it fades in within 4 s
        // afterwards.
        Assert.False(Menu.GetComponent<CanvasGroup>().alpha > 0f);
        Assert.True(RunUntil(MenuShown, 4f));
        // "StoreReview" matches every review line, so a count of one means the review was never
        // asked for again.
        Assert.Equal(1, Logged("StoreReview"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheCrossPromotionShowsInTheMainMenuOrOnQuitOnceASession(bool waitInTheMenu)
    {
        const string creative = "NoodleNewsClient: showing creative";
        PlayerPrefs.SetInt("num_sessions", 2);
        PlayerPrefs.SetInt("seenRateDialog", 1);
        Load();
        // Sixty frames in the main menu show the creative once; with no frames it has not been
        // shown yet.
        Engine.RunFrames(waitInTheMenu ? 60 : 0);
        Assert.Equal(waitInTheMenu ? 1 : 0, Logged(creative));

        PlayAndDie();
        Assert.True(RunUntil(MenuShown, 3f));
        // Quitting shows the creative only if the session has not shown it, so the total is one
        // either way.
        Menu.OnQuitPressed();
        Assert.Equal(1, Logged(creative));
        Restart();
        // Two more seconds in the menu after a restart still leave one showing: once a session.
        Engine.RunFrames(120);
        Assert.Equal(1, Logged(creative));
    }

    [Fact]
    public void BuyingRemoveAdsFailsOnTheUnpaidStoreAndRestoreFailsOnAndroid()
    {
        Load();
        InAppPurchaseManager store = Find<InAppPurchaseManager>("Main");
        Assert.Equal("$0.99", Purchaser.localizedPrice);

        // With the default store the purchase is cancelled, and that logs both the cancel line and
        // one failure.
        store.BuyRemoveAds();
        Assert.Equal(1, Logged("cancelled (unpaid store)"));
        Assert.Equal(1, Logged("Purchase failed"));
        // Restoring also fails, which gives a second "Purchase failed" line, and nothing counts as
        // bought.
        store.RestorePurchases();
        Assert.Equal(2, Logged("Purchase failed"));
        Assert.False(Purchaser.hasBoughtGame());

        PlayAndDie();
        Assert.True(RunUntil(MenuShown, 3f));
        Assert.True(Menu.NoAdsButton.activeSelf);
    }

    [Fact]
    public void APaidStoreGrantsRemoveAdsAndTheNoAdsButtonGoes()
    {
        // The store is set before Load, so the scene's purchase manager starts with the paid
        // store.
        StandInStore.Current = new PaidStore();
        Load();
        PlayAndDie();
        Assert.True(RunUntil(MenuShown, 3f));
        Assert.True(Menu.NoAdsButton.activeSelf);

        Find<InAppPurchaseManager>("Main").BuyRemoveAds();
        // One frame lets the game-over menu hide the no-ads button after the grant.
        Engine.RunFrame();

        Assert.True(Purchaser.hasBoughtGame());
        Assert.Equal(1, Logged("ProcessPurchase: PASS"));
        Assert.False(Menu.NoAdsButton.activeSelf);
    }

    [Fact]
    public void TheTutorialRunEndsInTheMainMenuAndTheNextRunIsNormal()
    {
        // All that a revive and an interstitial need, but for the tutorial.
        PlayerPrefs.SetInt("num_sessions", 2);
        PlayerPrefs.SetInt("seenRateDialog", 1);
        PlayerPrefs.SetFloat("timestamp-last-ad", 1f);
        EncryptedPlayerPrefs.SetInt("score", 100);
        // Load(false) leaves the tutorial flag unset, so this first run is the tutorial even
        // though revive and ad conditions are set.
        Load(false);
        SetStatic(typeof(AdManager), "sessionGameplayTimeSeconds", 60f);
        PlayAndDie(60);
        Assert.True(GameManager.tutorialModeOn());

        // The tutorial death offers no revive, shows neither menu nor dialog for a second, submits
        // no score and saves no leap distance.
        Assert.False(Events<GameEventType.PlayerDiedEvent>().Single().possibleRevival);
        Engine.RunFrames(60);
        Assert.False(Menu.gameObject.activeSelf || Ui<ReviveDialog>("ReviveDialog").gameObject.activeSelf);
        Assert.Equal(0, Logged("Social: score"));
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("distance", 0));

        Assert.Null(GameObject.Find("MainMenu"));
        // The main menu comes back within 1.1 s with no ad, and Record must then subscribe to the
        // reloaded scene.
        Assert.True(RunUntil(() => GameObject.Find("MainMenu") != null, 1.1f));
        Assert.Empty(Events<GameEventType.AdShown>());
        Record();
        Assert.False(GameManager.tutorialModeOn());
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial", 0));

        PlayAndDie(5);
        // The next run, under the same ad conditions, does show the interstitial and submits its
        // score of 5.
        Assert.True(RunUntil(() => Events<GameEventType.AdShown>().Any(), 2f));
        Assert.True(RunUntil(MenuShown, 4f));
        Assert.Equal(1, Logged("Social: score 5"));
    }

    [Fact]
    public void ANewBestPastThreeRunsIsSharedAndTheShareButtonSharesOnDemand()
    {
        // Three earlier runs make this run's 5 points a new best past three runs, which the game
        // shares by itself.
        PlayerPrefs.SetInt("num_runs", 3);
        Load();
        PlayAndDie(5);
        Assert.True(RunUntil(MenuShown, 3f));
        // The share button stays hidden during the automatic share, and within a second the
        // screenshot file is shared once.
        Assert.False(Menu.shareButton.activeSelf);
        Assert.True(RunUntil(() => Logged("NativeShare: sharing file") == 1, 1f));
        Assert.Single(Events<GameEventType.ScreenshotTaken>());
        Assert.False(Menu.loadingScreenshotIcon.activeSelf);
        string screenshot = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");
        Assert.True(System.IO.File.Exists(screenshot));

        // Both the automatic share and the tap raise ShareButtonTapped, so there are two events
        // and two share lines.
        Find<SharingManager>("Main").OnShareButtonTapped();
        Assert.Equal(2, Events<GameEventType.ShareButtonTapped>().Count);
        Assert.Equal(2, Logged("NativeShare: sharing file"));
        System.IO.File.Delete(screenshot);
    }

    [Fact]
    public void AComboOfFiveUnlocksSuperJumpANewLeapTheDistanceOnesAndANewOneIsARow()
    {
        Load();
        TapPlay();
        // The test waits until the player is falling, so an obstacle put under it is landed on.
        Assert.True(RunUntil(() => Player.jumpVel < -0.1f, 3f));
        // Nine landings in a row raise the combo from 1 to 9. The super jump achievement is
        // reported at 100 on the fifth landing and never again after it.
        for (int combo = 1; combo <= 9; combo++)
        {
            Engine.RunFrames(5);
            Obstacle obs = SpawnAtPlayer();
            Assert.True(RunUntil(() => !obs.gameObject.activeSelf, 1f));
            Assert.Equal(combo, Events<GameEventType.AddedComboEvent>().Last().jumpCombo);
            Assert.Equal(combo < 5 ? 0 : 1, Logged("Social: achievement SUPER_JUMP_ACHIEVEMENT_ID at 100"));
        }
        // Distance achievements are not reported during the run, only when it ends.
        Assert.Equal(0, Logged("DISTANCE_"));

        FallToDeath();
        int leap = Player.getHighestDistanceAllTime();
        // A leap of 25 to 49 reports only the 25 achievement. Together with super jump that makes
        // two NewAchievementEarned events, and the menu then shows the achievement row.
        Assert.InRange(leap, 25, 49);
        Assert.Equal(1, Logged("Social: achievement DISTANCE_25_ACHIEVEMENT_ID at 100"));
        Assert.Equal(1, Logged("DISTANCE_"));
        Assert.Equal(2, Events<GameEventType.NewAchievementEarned>().Count);
        Assert.True(RunUntil(MenuShown, 3f));
        Assert.True(Menu.AchievementStat.activeSelf);
    }

    [Fact]
    public void AHeldTouchOfThreeSecondsThenTheHiddenButtonOpensTheAdTestSuite()
    {
        Load();
        HeyZapTestSuite button = Find<HeyZapTestSuite>("HeyZapTestButton");
        // Two seconds of held touch is too short for the check to open the ad test suite.
        Input.touchHeld = true;
        Engine.RunFrames(60 * 2);
        button.HeyZapTestCheck();
        Assert.Equal(0, Logged("HeyzapAds: showing mediation test suite"));

        // After three more seconds plus 5 frames the check opens the suite; checking a third time
        // does not open it again.
        Engine.RunFrames(60 * 3 + 5);
        button.HeyZapTestCheck();
        Assert.Equal(1, Logged("HeyzapAds: showing mediation test suite"));
        button.HeyZapTestCheck();
        Assert.Equal(1, Logged("HeyzapAds: showing mediation test suite"));
    }

    [Theory]
    [InlineData("1.5", false, false)]
    [InlineData("2.0", false, true)]
    [InlineData(null, true, true)]
    public void ALowDeviceRatingTurnsOffMotionBlurAndTheBackgroundPattern(string rating, bool blur, bool pattern)
    {
        // The rating is read when the scene loads. 1.5 turns off both blur and the pattern, 2.0
        // turns off only blur, and an unset rating keeps both.
        Environment.SetEnvironmentVariable("DEVICE_RATING", rating);
        Load();
        Assert.Equal(blur, Find<CameraMotionBlur>("Main Camera").enabled);
        Assert.Equal(pattern, GameObject.Find("BackgroundQuadPattern") != null);
    }
}
