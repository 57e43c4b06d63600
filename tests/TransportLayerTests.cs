/*
 * Tests the TransportLayer facade and the services behind it: ad counters and app-tracking events,
 * analytics gated by GDPR consent, notification setup and conversion, skin sharing, and an
 * AES-encrypted remote config. Each test builds a scene through TestGame and then checks what the
 * SDK classes recorded in their Sent or Calls lists, together with DataManager counters and
 * PlayerPrefs. Recorded lists are cleared before the action under test, so only that action's
 * entries are matched. Where setup depends on static state that outlives a scene, such as
 * NotificationManager's isInitialized, the test resets it through reflection before building the
 * scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using DalraVo.GDPRService;
using DalraVo.SDK;
using DalraVo.Security;
using DalraVo.TransportLayer;
using Facebook.Unity;
using Firebase.Analytics;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;
using Production = DalraVo.TransportLayer.Production;

public class TransportLayerTests
{
    /// <summary>
    /// Remote configs encrypted with this key are loaded by the game, while a config encrypted with
    /// any other key is expected to be refused.
    /// </summary>
    const string ConfigKey = "YOUR_CONFIG_AES_KEY";

    // A returning player who has unlocked the play-count skin, so a round ends on the menu.
    static Dictionary<string, object> Prefs()
    {
        // The same prefs as ScreenFlowTests.Veteran: with skin 1 already unlocked, a death leads
        // to the menu.
        Dictionary<string, object> prefs = TestGame.Returning();
        prefs["SkinUnlocked_1"] = 1;
        return prefs;
    }

    // From the menu (once an interstitial has stopped blocking it): a normal round that ends with the player's death.
    static void PlayRound(UIScreenType after = UIScreenType.Menu)
    {
        CanvasGroup menu = Scene.Find("MenuScreen").GetComponent<CanvasGroup>();
        // Waits up to 5 seconds for the menu's CanvasGroup to become interactable, since an
        // interstitial can still be blocking it after the previous round.
        Assert.True(TestGame.WaitFor(() => menu.interactable, 5f));
        TestGame.Steps("tap:PlayButton", "tap:CloseOfferButton");
        GameManager.Instance.PlayerUnit.Die();
        // Passing a different screen lets a caller expect Congrats when the skin is still locked.
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == after, 5f));
    }

    // How many of the three analytics stand-ins an event sent through the facade reaches.
    static int Reached(string name)
    {
        // The event is sent to all three platforms, and the result counts how many of their lists
        // recorded it, from 0 to 3; consent given, for example, gives 3.
        TransportLayer.AnalyticManager.SendEvent(name, AnalyticPlatform.GameAnalytics, AnalyticPlatform.Firebase, AnalyticPlatform.Facebook);
        lock (FirebaseAnalytics.Sent)
        {
            return (GameAnalytics.Sent.Contains("NewDesignEvent " + name) ? 1 : 0)
                + (FirebaseAnalytics.Sent.Contains("LogEvent " + name) ? 1 : 0)
                + (FB.Sent.Contains("LogAppEvent " + name) ? 1 : 0);
        }
    }

    static string RemoteConfig(string key, int[] showGaps)
    {
        // For showGaps {1} the JSON ends with "showGaps":[1]}}}.
        string json = "{\"gameConfig\":{\"interstitialConfig\":{\"showGaps\":[" + string.Join(",", showGaps) + "]}}}";
        string path = Path.GetTempFileName();
        // The JSON is encrypted with the given key and stored under GameConfigV1 in a temp file,
        // whose path NewScene receives as remoteSettings.
        File.WriteAllText(path, "{\"GameConfigV1\":\"" + DalraVoSecurity.EncryptStringAES(json, key) + "\"}");
        return path;
    }

    [Fact]
    public void ShownAdsReachAdUtilitiesCountersAndAppTracking()
    {
        TestGame.NewScene(Prefs());
        AppsFlyer.Sent.Clear();
        TestGame.Steps("tap:PlayButton", "tap:StartBiggerButton");
        // One rewarded ad from the start offer raises the rewarded counter and sends its tracking
        // event with the value 1.
        Assert.Equal(1, DataManager.RewardedAdCount);
        Assert.Equal(1, DataManager.TotalStartStrongerCount);
        Assert.Contains("trackEvent rewarded_ad_count 1", AppsFlyer.Sent);

        GameManager.Instance.PlayerUnit.Die();
        Assert.True(TestGame.WaitFor(() => TestGame.Screen == UIScreenType.Menu, 5f));
        Assert.Equal(1, DataManager.InterstitialAdCount);
        // The round-end interstitial sets LastAdShowTime to the current game time, compared to two
        // decimal places.
        Assert.Equal(Time.time, AdUtilities.LastAdShowTime, 2);
        Assert.Contains("trackEvent interstitial_ad_count 1", AppsFlyer.Sent);
    }

    [Fact]
    public void AnalyticsFollowTheGdprConsent()
    {
        // Without the consent prefs, the GDPR dialogs appear on load.
        TestGame.NewScene(TestGame.Returning(), gdprDone: false);
        FieldInfo firebaseReady = typeof(Production.FirebaseAnalyticsHandler).GetField("_initialized", BindingFlags.Instance | BindingFlags.NonPublic);
        // Waiting for the handler's private _initialized flag ensures that the zero count below
        // comes from missing consent, not from an unfinished setup.
        Assert.True(TestGame.WaitFor(() => (bool)firebaseReady.GetValue(Production.AnalyticManager.firebaseAnalyticsHandler), 1f));
        Assert.Equal(0, Reached("consent_pending"));

        // Two positive taps go through both consent dialogs.
        TestGame.Steps("tap:DialogPositive", "wait:0.1", "tap:DialogPositive", "wait:0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("GDPR_PRIVACY_CONSENT"));
        Assert.Equal(3, Reached("consent_given"));
        TransportLayer.AnalyticManager.SendEvent("round", new Dictionary<string, object> { { "kills", 3 }, { "time", 1.5 } }, 2f);
        // Parameters are written as name=value pairs followed by the event's Value.
        Assert.Contains("LogEvent round kills=3 time=1.5 Value=2", FirebaseAnalytics.Sent);

        GDPRService.GetInstance().ShowSettings();
        // The settings path turns the consent toggle off and confirms, which withdraws consent.
        TestGame.Steps("wait:0.1", "tap:SettingsDialogNeutral", "tap:ToggleDialogToggle", "tap:ToggleDialogPositive", "wait:0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("GDPR_PRIVACY_CONSENT"));
        Assert.Equal(0, Reached("consent_withdrawn"));
    }

    [Fact]
    public void AppTrackingEventsFollowAppsFlyerInit()
    {
        // Cleared before NewScene because the init entry is recorded while the scene is built.
        AppsFlyer.Sent.Clear();
        TestGame.NewScene(TestGame.Returning());
        int init = AppsFlyer.Sent.FindIndex(s => s.StartsWith("init "));
        int firstEvent = AppsFlyer.Sent.FindIndex(s => s.StartsWith("trackEvent "));
        // Init must come before the first tracked event; the range fails if either index is -1.
        Assert.InRange(init, 0, firstEvent - 1);
        // The session event is the first one sent, with an empty value.
        Assert.Equal("trackEvent app_session ", AppsFlyer.Sent[firstEvent]);
        Assert.Contains("trackEvent total_play_count 0", AppsFlyer.Sent);
        Assert.True(AppTrackingAnalyticUtility.IsAppTrackingInitializedFirstTime);
    }

    [Fact]
    public void MenuInitializesNotificationsOnceAndTheirEventsComeOutConverted()
    {
        // OneSignal is set up once per process; this scene's menu gets to do it.
        FieldInfo initialized = typeof(Production.NotificationManager).GetField("isInitialized", BindingFlags.Static | BindingFlags.NonPublic);
        // The static flag is reset so this scene's menu performs the setup.
        initialized.SetValue(null, false);
        OneSignal.Sent.Clear();
        TestGame.NewScene(TestGame.Returning());
        TestGame.Steps("tap:SkinsButton", "tap:SkinsBackButton");
        Assert.Equal(UIScreenType.Menu, TestGame.Screen);
        Assert.True(DataManager.NotificationInitializedFirstTime);
        // Exactly one StartInit, even after leaving the menu and coming back.
        Assert.Single(OneSignal.Sent, s => s.StartsWith("StartInit "));

        CGOSNotification received = null;
        CGOSNotificationOpenedResult opened = null;
        // The facade passes on converted notification types to these handlers.
        TransportLayer.NotificationManager.OnNotificationReceived += n => received = n;
        TransportLayer.NotificationManager.OnNotificationOpened += r => opened = r;
        var data = new Dictionary<string, object> { { "reward", "skin" } };
        var notification = new OSNotification
        {
            isAppInFocus = true,
            androidNotificationId = 7,
            displayType = OSNotification.DisplayType.InAppAlert,
            payload = new OSNotificationPayload { notificationID = "n1", title = "Come back", body = "A new skin waits", additionalData = data, badge = 2, lockScreenVisibility = -1 }
        };
        OneSignal.DeliverNotification(notification);
        OneSignal.OpenNotification(new OSNotificationOpenedResult { notification = notification, action = new OSNotificationAction { actionID = "play", type = OSNotificationAction.ActionType.ActionTaken } });

        Assert.True(received.isAppInFocus);
        Assert.Equal(7, received.androidNotificationId);
        Assert.Equal(CGOSNotification.DisplayType.InAppAlert, received.displayType);
        Assert.Equal(("n1", "Come back", "A new skin waits", 2, -1), (received.payload.notificationID, received.payload.title, received.payload.body, received.payload.badge, received.payload.lockScreenVisibility));
        // The additional data reaches the handler as the same dictionary instance.
        Assert.Same(data, received.payload.additionalData);
        Assert.Equal(("play", CGOSNotificationAction.ActionType.ActionTaken), (opened.action.actionID, opened.action.type));
        Assert.Equal("n1", opened.notification.payload.notificationID);

        // The next launch (statics start over, and no best time opens the first screen) has notifications without the menu.
        initialized.SetValue(null, false);
        OneSignal.Sent.Clear();
        // keepPrefs reuses the previous PlayerPrefs file, and a best time of 0 opens the first
        // screen instead of the menu.
        TestGame.NewScene(new Dictionary<string, object> { { "BestSurviveTime", 0f } }, keepPrefs: true);
        Assert.Equal(UIScreenType.First, TestGame.Screen);
        Assert.Single(OneSignal.Sent, s => s.StartsWith("StartInit "));
        received = null;
        // NewScene cleared static events, so the earlier handler is gone and the test subscribes
        // again.
        TransportLayer.NotificationManager.OnNotificationReceived += n => received = n;
        OneSignal.DeliverNotification(notification);
        Assert.Equal("n1", received.payload.notificationID);
    }

    [Fact]
    public void SharingANewSkinFromCongratsReachesTheSharePlugin()
    {
        TestGame.NewScene(TestGame.Returning());
        // Returning prefs lack SkinUnlocked_1, so this round ends on Congrats.
        PlayRound(UIScreenType.Congrats);
        AppsFlyer.Sent.Clear();
        TestGame.Steps("tap:CongratsShareButton");

        // The recorded call shows the first 24 characters of the Base64 image and its total
        // length, so both are built from the skin texture.
        string png = Convert.ToBase64String(GameManager.Instance.SkinStore.Skins[1].skinSprite.texture.EncodeToPNG());
        string call = Assert.Single(AndroidJavaClass.Calls, c => c.Contains(".Share"));
        Assert.StartsWith("com.dalravo.cgshareplugin.SharePluginClass.ShareWithChooser(com.unity3d.player.UnityPlayer.currentActivity, \"" + png.Substring(0, 24) + "...\" (" + png.Length + " chars)", call);
        // The call ends with the store page address, the share text and the target package.
        Assert.EndsWith("\"" + Utils.StorePageURL + "\", \"Hey! Check out #dotzio. I've got a new skin! \", \"com.instagram.android\")", call);
        Assert.Contains("trackEvent share_skin ", AppsFlyer.Sent);
    }

    [Fact]
    public void EncryptedRemoteConfigSteersInterstitialGapsAndAWrongKeyIsRefused()
    {
        TestGame.NewScene(Prefs(), remoteSettings: RemoteConfig(ConfigKey, new[] { 1 }));
        Assert.Equal(new[] { 1 }, RemoteSettingsUtility.Instance.GeneralConfig.gameConfig.interstitialConfig.showGaps);
        // With showGaps [1], the first round shows an interstitial and the second does not, so the
        // count stays at 1.
        PlayRound();
        Assert.Equal(1, DataManager.InterstitialAdCount);
        PlayRound();
        Assert.Equal(1, DataManager.InterstitialAdCount);

        Environment.SetEnvironmentVariable("STUBS_REMOTE_SETTINGS", RemoteConfig("SOME_OTHER_KEY", new[] { 5 }));
        // The config encrypted with the other key is rejected, and the loaded showGaps stays [1].
        RemoteSettings.ForceUpdate();
        Assert.Equal(new[] { 1 }, RemoteSettingsUtility.Instance.GeneralConfig.gameConfig.interstitialConfig.showGaps);
    }

    [Fact]
    public void AesRoundTripsWithARandomIvAndRefusesAWrongKey()
    {
        string text = "{\"gameConfig\":\"ünïcode ✓\"}";
        string first = DalraVoSecurity.EncryptStringAES(text, "short key");
        string second = DalraVoSecurity.EncryptStringAES(text, "short key");
        // Two encryptions of the same text with the same key differ.
        Assert.NotEqual(first, second);
        Assert.Equal(text, DalraVoSecurity.DecryptStringAES(second, "short key"));

        string wrong;
        try
        {
            // A wrong key may either throw or return other text; both count as refused.
            wrong = DalraVoSecurity.DecryptStringAES(first, "another key");
        }
        catch (CryptographicException)
        {
            wrong = null;
        }
        Assert.NotEqual(text, wrong);
    }

    [Fact]
    public void MoPubAdsAreRequestedAgainAfterARestart()
    {
        TestGame.NewScene(TestGame.Returning());
        // A Development MoPubAdManager is created apart from the scene's own ads, then set up and
        // enabled before it makes requests.
        var ads = new DalraVo.TransportLayer.Development.MoPubAdManager();
        ads.Initialize(TransportLayer.Instance, "i1");
        ads.SetStatus(true);
        ads.SetupInterstitial(new[] { "i1" });
        ads.SetupRewardedVideo(new[] { "r1" });
        ads.SetInterstitialParameters(new[] { 1 });
        ads.SetRewardedVideoParameters(new[] { 1 });
        ads.RequestInterstitialAd("i1");
        ads.RequestRewardedVideo("r1");

        // After Restart the same requests must become ready again within 10 seconds of game time.
        ads.Restart();
        ads.RequestInterstitialAd("i1");
        ads.RequestRewardedVideo("r1");
        Assert.True(TestGame.WaitFor(() => ads.IsInterstitialReady("i1") && ads.HasRewardedVideo("r1"), 10f));
    }

    [Fact]
    public void UnityAdsManagerShowsOnlyWhenEnabledAndRewardsAFinishedVideo()
    {
        TestGame.NewScene(TestGame.Returning());
        var ads = new Production.UnityAdsManager();
        var shown = new List<string>();
        ads.OnRewardedShowEvent += (placement, from, result) => shown.Add(placement + " " + from + " " + result);
        ads.OnInterstitialShowEvent += (placement, result) => shown.Add(placement + " " + result);
        ads.Initialize("1234567", "video", "rewardedVideo");
        Assert.True(ads.IsInitialized());

        // Before SetStatus(true) a rewarded show does nothing, and rewarded reports not ready.
        ads.ShowRewarded("Revive");
        Assert.False(ads.IsRewardedReady());
        Assert.Empty(shown);

        ads.SetStatus(true);
        Assert.True(ads.IsRewardedReady());
        ads.ShowRewarded("Revive");
        ads.ShowInterstitial();
        // The rewarded event passes placement, source and result; the interstitial passes
        // placement and result.
        Assert.Equal(new[] { "rewardedVideo Revive REWARD", "video CLOSE" }, shown);
        Assert.Contains("NewDesignEvent AD_REW_SHOW_REWARD_UnityAds", GameAnalytics.Sent);
    }
}
