/*
 * Builds fresh scenes through TestGame with chosen PlayerPrefs, taps buttons by name and lets game
 * time pass, then checks which screen UIScreenController shows along with GameManager, DataManager
 * and PlayerPrefs values. A video's outcome is chosen by seeding UnityEngine.Random just before
 * the tap that shows it. Me, Veteran, TapForVideo and DieAndWaitFor all act on the scene built by
 * the latest NewScene call, so they are only meaningful after it. Several tests loop over two
 * cases, either rebuilding the scene on each pass or reusing one scene, and counters are checked
 * against that choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The screens and their flow, through Play's steps in the built scene.
public class ScreenFlowTests
{
    // The Development AdManager rewards when its next Random.Range(0, 100) is above 10: seed 1 rolls 74, seed 9 rolls 4.
    const int RewardSeed = 1;
    const int NoRewardSeed = 9;

    /// <summary>
    /// Read through GameManager.Instance on every access, so after a new NewScene it refers to the
    /// new scene's player rather than an earlier one.
    /// </summary>
    static PlayerUnit Me
    {
        get { return GameManager.Instance.PlayerUnit; }
    }

    // A returning player who already has the one-play skin, so no Congrats screen comes after a round.
    static Dictionary<string, object> Veteran()
    {
        Dictionary<string, object> prefs = TestGame.Returning();
        prefs["SkinUnlocked_1"] = 1;
        return prefs;
    }

    /// <summary>
    /// The seed is set right before the tap because any other Random call in between would take the
    /// roll the ad decision depends on.
    /// </summary>
    static void TapForVideo(string button, bool reward)
    {
        UnityEngine.Random.InitState(reward ? RewardSeed : NoRewardSeed);
        TestGame.Steps("tap:" + button);
    }

    /// <summary>
    /// Die is called, then up to 5 seconds of game time are polled; on failure the message names
    /// the screen actually shown.
    /// </summary>
    static void DieAndWaitFor(UIScreenType screen)
    {
        Me.Die();
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == screen, 5), "expected " + screen + ", on " + TestGame.Screen);
    }

    [Fact]
    public void NewPlayerGoesFromFirstScreenThroughTutorialAndStartOfferToARound()
    {
        TestGame.NewScene();
        Assert.Equal(UIScreenType.First, TestGame.Screen);

        // A new player's first play tap goes to the tutorial instead of straight to the start
        // offer.
        TestGame.Steps("tap:FirstPlayButton");
        Assert.Equal(UIScreenType.Tutorial, TestGame.Screen);
        TestGame.Steps("tap:ContinueButton");
        Assert.Equal(UIScreenType.StartOffer, TestGame.Screen);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialShowed", 0));

        // The wait lets the round begin before the player is checked.
        TestGame.Steps("tap:CloseOfferButton", "wait:1");
        Assert.Equal(UIScreenType.Game, TestGame.Screen);
        Assert.True(Me.IsAlive);
        Assert.Equal(1, Me.Level);
        // Closing the offer is not counted as a start-stronger.
        Assert.Equal(0, DataManager.TotalStartStrongerCount);
    }

    [Fact]
    public void ReturningPlayerStartsOnMenuAndTutorialFromMenuGoesBackToIt()
    {
        TestGame.NewScene(TestGame.Returning());
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);

        TestGame.Steps("tap:TutorialButton");
        Assert.Equal(UIScreenType.Tutorial, TestGame.Screen);
        TestGame.Steps("tap:ContinueButton");
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);
        // Opening the tutorial from the menu counts no play.
        Assert.Equal(0, DataManager.TotalPlayCount);
    }

    [Fact]
    public void StartBiggerStartsAtLevelThreeOnRewardAndAtLevelOneWithout()
    {
        // Each pass builds its own scene on a new PlayerPrefs file, so the expected count is 1 or
        // 0, not a running total.
        foreach (bool reward in new[] { true, false })
        {
            TestGame.NewScene(TestGame.Returning());
            TestGame.Steps("tap:PlayButton");
            Assert.Equal(UIScreenType.StartOffer, TestGame.Screen);

            TapForVideo("StartBiggerButton", reward);
            Assert.Equal(UIScreenType.Game, TestGame.Screen);
            Assert.True(Me.IsAlive);
            // With the reward the player starts at level 3; without it at level 1, the same as
            // closing the offer.
            Assert.Equal(reward ? 3 : 1, Me.Level);
            Assert.Equal(reward ? 1 : 0, DataManager.TotalStartStrongerCount);
        }
    }

    [Fact]
    public void DeathGoesToDeadThenCongratsForTheFirstPlaySkinThenMenu()
    {
        TestGame.NewScene(TestGame.Returning());
        TestGame.Steps("tap:PlayButton", "tap:CloseOfferButton", "wait:1");

        // Returning prefs have no SkinUnlocked_1, so this death leads to Congrats after Dead; the
        // Dead screen is already showing right after Die, with no wait.
        Me.Die();
        Assert.Equal(UIScreenType.Dead, TestGame.Screen);
        Assert.NotNull(Scene.Find("DeadScreen"));
        Assert.StartsWith("You killed yourself!", GameManager.Instance.DieMessageLabel.text);
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == UIScreenType.Congrats, 4));
        Assert.True(SkinCollection.Instance.IsUnlocked(1));
        // The Congrats image uses the very texture of skin 1's sprite, not a copy.
        Assert.Same(GameManager.Instance.SkinStore.Skins[1].skinSprite.texture, Object.FindObjectOfType<CongratsScreen>().skinImage.texture);

        TestGame.Steps("tap:CongratsCloseButton");
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);
    }

    [Fact]
    public void ReviveOnRewardRestartsTheRoundWithItsFiguresOnce()
    {
        TestGame.NewScene(Veteran());
        // The round is started directly; level 5 is the figure checked after the revive.
        GameManager.Instance.StartGame(5, 50f, 7, 2);
        TestGame.Steps("wait:0.5");
        // The player's figures are captured after half a second so that the revive can be shown to
        // restore them exactly.
        int mass = Me.Mass, point = Me.Point, kills = Me.KillCount;

        Me.Die();
        Assert.Equal(UIScreenType.Revive, TestGame.Screen);
        TapForVideo("ReviveButton", true);
        Assert.Equal(UIScreenType.Game, TestGame.Screen);
        Assert.True(Me.IsAlive);
        Assert.Equal((5, mass, point, kills), (Me.Level, Me.Mass, Me.Point, Me.KillCount));
        Assert.Equal(1, DataManager.TotalReviveCount);

        // A revived round ends without a second offer, and its time counts the time before the revive.
        TestGame.Steps("wait:0.5");
        Me.Die();
        // 0.5 s before the revive plus 0.5 s after gives about 1 s; the range leaves room for
        // frame steps.
        Assert.InRange(ScoreManager.LastSurviveTime, 0.95f, 1.1f);
        Assert.Equal(UIScreenType.Dead, TestGame.Screen);
        // The second death goes from Dead to the menu with no Revive screen in between.
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == UIScreenType.Menu, 4));
    }

    [Fact]
    public void ReviveClosedOrUnrewardedFinishesTheRound()
    {
        TestGame.NewScene(Veteran());
        // Both passes share one scene and start each round directly from the menu.
        foreach (bool close in new[] { true, false })
        {
            GameManager.Instance.StartGame(5, 50f, 7, 2);
            Me.Die();
            Assert.Equal(UIScreenType.Revive, TestGame.Screen);
            if (close)
            {
                TestGame.Steps("tap:CloseReviveButton");
            }
            else
            {
                TapForVideo("ReviveButton", false);
            }
            Assert.Equal(UIScreenType.Dead, TestGame.Screen);
            Assert.True(TestGame.WaitFor(() => TestGame.Screen == UIScreenType.Menu, 4));
        }
        // Neither closing the revive nor an unrewarded video counts as a revive.
        Assert.Equal(0, DataManager.TotalReviveCount);
    }

    [Fact]
    public void SkinsScreenRefusesLockedSkinsAndTheChoiceReachesTheNextRound()
    {
        TestGame.NewScene(Veteran());
        TestGame.Steps("tap:SkinsButton");
        Assert.Equal(UIScreenType.Skins, TestGame.Screen);

        // Player.Step is called directly because the tap on locked skin 2 is expected to fail,
        // which Steps would assert against.
        Assert.False(Player.Step("tap:SkinButton2"));
        Assert.Equal(0, GameManager.Instance.SelectedSkinIndex);
        TestGame.Steps("tap:SkinButton1");
        Assert.Equal(1, GameManager.Instance.SelectedSkinIndex);
        TestGame.Steps("tap:ColorButton2");
        // Choosing a color sets the skin index back to 0, and color button 2 selects color index
        // 4.
        Assert.Equal((0, 4), (GameManager.Instance.SelectedSkinIndex, GameManager.Instance.SelectedColorIndex));

        TestGame.Steps("tap:SkinsBackButton");
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);
        TestGame.Steps("tap:PlayButton", "tap:CloseOfferButton");
        // The chosen color reaches the new round's player SpriteRenderer.
        Assert.Equal(Values.Instance.Colors[4], Me.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ScreenshotScreenShowsSharesAndClosesToMenu()
    {
        TestGame.NewScene(Veteran());
        // Tapping the screenshot button during the round makes the death lead to the Screenshot
        // screen instead of the menu.
        TestGame.Steps("tap:PlayButton", "tap:CloseOfferButton", "wait:1", "tap:ScreenshotButton", "wait:1");
        DieAndWaitFor(UIScreenType.Screenshot);

        Texture2D shot = CaptureScreenshot.instance.ScreenshotWithLogoTexture;
        Assert.NotNull(shot);
        Assert.Same(shot, Object.FindObjectOfType<ScreenshotScreen>().screenshotImage.texture);
        // Recorded calls are cleared so that only the share tap's call is matched.
        AndroidJavaClass.Calls.Clear();
        TestGame.Steps("tap:ShareScreenshotButton");
        // The share call carries the encoded image and a target package.
        Assert.Contains(AndroidJavaClass.Calls, c => c.StartsWith("com.dalravo.cgshareplugin.SharePluginClass.ShareWithChooser(") && c.Contains("\"iVBORw0KGgo") && c.Contains("com.instagram.android"));

        TestGame.Steps("tap:CloseScreenshotButton");
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);
        // screenshotTaken was cleared: the next round ends on the menu.
        TestGame.Steps("wait:3.5", "tap:PlayButton", "tap:CloseOfferButton");
        DieAndWaitFor(UIScreenType.Menu);
    }

    [Fact]
    public void RatePopupOpensStoreAndIsNotOfferedAgain()
    {
        Dictionary<string, object> prefs = Veteran();
        // Yesterday's date as the last daily play; at load the popup is still hidden.
        prefs["LastDailyPlayDate"] = DateTime.UtcNow.Date.AddDays(-1).ToString("yyyy-MM-dd");
        TestGame.NewScene(prefs);
        Assert.False(RatePopup.instance.popup.activeSelf);

        TestGame.Steps("tap:PlayButton", "tap:CloseOfferButton");
        DieAndWaitFor(UIScreenType.Menu);
        // The popup opens on the menu reached after the round.
        Assert.True(RatePopup.instance.popup.activeSelf);
        TestGame.Steps("tap:RateButton");
        // Tapping rate opens the store page and closes the popup.
        Assert.Equal("market://details?id=com.dalravo.dotzio", Application.LastOpenedURL);
        Assert.False(RatePopup.instance.popup.activeSelf);

        // The next day, after a round, the menu comes without it.
        prefs["IsRated"] = PlayerPrefs.GetInt("IsRated", 0);
        TestGame.NewScene(prefs);
        TestGame.Steps("tap:PlayButton", "tap:CloseOfferButton");
        DieAndWaitFor(UIScreenType.Menu);
        Assert.False(RatePopup.instance.popup.activeSelf);
    }
}
