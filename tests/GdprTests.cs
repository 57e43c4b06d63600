using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalraVo.GDPRService;
using DalraVo.TransportLayer;
using Services;
using TMPro;
using UnityEngine;
using Xunit;

// The GDPR dialogs in the running scene, against the service stand-in.
public class GdprTests
{
    /// <summary>
    /// The advertising id under which the tests read and clear consents in Store.
    /// </summary>
    const string AdId = "00000000-dead-beef-0000-000000000001";

    /// <summary>
    /// xUnit makes a new class instance for each test, so this starts null in every test until the
    /// event fires.
    /// </summary>
    bool? consent;

    // A new player's scene; OnConsentChanged is recorded.
    void NewPlayer(Dictionary<string, object> prefs = null, bool servicesUp = true, bool keepPrefs = false)
    {
        // Removing the record keeps a consent from an earlier test from passing for this player's.
        Store.Consents.TryRemove(AdId, out _);
        TestGame.NewScene(prefs, servicesUp, gdprDone: false, keepPrefs: keepPrefs);
        // The handler is attached after the scene is built, so it hears only the events of this
        // scene.
        GDPRService.OnConsentChanged += given => consent = given;
    }

    /// <summary>
    /// A dialog counts as shown only while an object of that name can be found in the scene.
    /// </summary>
    static bool Shown(string dialog)
    {
        return Scene.Find(dialog) != null;
    }

    static string Text(string name)
    {
        return Scene.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void NewPlayerIsShownTermsThenPrivacyAndAcceptingReachesServiceAndAnalytics()
    {
        NewPlayer();
        // Terms come first; only after they are accepted does the privacy dialog appear.
        Assert.Equal("Terms Of Use", Text("DialogTitle"));
        TestGame.Steps("tap:DialogPositive");
        Assert.Equal("Privacy Policy", Text("DialogTitle"));
        // The privacy text is the one the service serves, so a change to Store.PrivacyText shows
        // up here.
        Assert.Equal(Store.PrivacyText, Text("DialogContent"));
        // The half second lets the consent request reach the service before the checks.
        TestGame.Steps("tap:DialogPositive", "wait:0.5");

        Assert.False(Shown("Dialog"));
        // Accepting stores the activities "all", under the hash of the privacy version that was
        // shown.
        Assert.Equal("all", Store.Consents[AdId].activities);
        Assert.Equal(Store.PrivacyHash, Store.Consents[AdId].version);
        Assert.True(consent);
        // Accepting also switches analytics on.
        Assert.True(TransportLayer.AnalyticManager.IsEnabled());
    }

    [Fact]
    public void DenyingReachesServiceWithNoActivities()
    {
        NewPlayer();
        // The positive tap accepts the terms and the negative tap refuses the privacy policy.
        TestGame.Steps("tap:DialogPositive", "tap:DialogNegative", "wait:0.5");

        Assert.False(Shown("Dialog"));
        // A refusal is still sent, as an empty activity list, and analytics stay off.
        Assert.Equal("", Store.Consents[AdId].activities);
        Assert.False(consent);
        Assert.False(TransportLayer.AnalyticManager.IsEnabled());
    }

    [Fact]
    public void SettingsRequestDeleteAndChangeConsentReachTheService()
    {
        NewPlayer(TestGame.Returning());
        // Consent is given first, so the settings button is usable; the counts are taken after
        // that, so only the settings actions count.
        TestGame.Steps("tap:DialogPositive", "tap:DialogPositive", "wait:0.5");
        int data = Store.DataRequests.Count, deletes = Store.DeleteRequests.Count;

        int deleteEvents = 0, settingsShown = 0;
        GDPRService.OnDeleteRequest += () => deleteEvents++;
        // Counts only the settings-dialog analytics event and ignores every other event.
        GDPRService.OnAnalyticsEvent += e => settingsShown += e == "UI_Dialog_Settings" ? 1 : 0;

        TestGame.Steps("tap:SettingsButton");
        // The settings dialog may appear only after a round trip, hence the wait of up to 2 s.
        Assert.True(TestGame.WaitFor(() => Shown("SettingsDialog"), 2));
        // The positive settings button leads to a form; the email typed there goes with the data
        // request.
        TestGame.Steps("tap:SettingsDialogPositive", "type:FormDialogInput=ada@example.com", "tap:FormDialogPositive", "wait:0.5");
        Assert.Equal(data + 1, Store.DataRequests.Count);
        Assert.Equal(("ada@example.com", AdId), (Store.DataRequests.Last().email, Store.DataRequests.Last().advertising_id));
        // A data request must not raise the delete event.
        Assert.Equal(0, deleteEvents);

        // The negative settings button leads to the same form, and confirming sends a delete
        // request.
        TestGame.Steps("tap:SettingsDialogNegative", "type:FormDialogInput=ada@example.com", "tap:FormDialogNegative", "wait:0.5");
        Assert.Equal(deletes + 1, Store.DeleteRequests.Count);
        Assert.Equal("ada@example.com", Store.DeleteRequests.Last().email);
        Assert.Equal(1, deleteEvents);

        // The neutral button opens a toggle. Switching it and confirming withdraws consent, which
        // is stored as an empty activity list and raises OnConsentChanged(false).
        TestGame.Steps("tap:SettingsDialogNeutral", "tap:ToggleDialogToggle", "tap:ToggleDialogPositive", "wait:0.5");
        Assert.Equal("", Store.Consents[AdId].activities);
        Assert.False(consent);
        // On the successful path no small dialog comes up.
        Assert.False(Shown("SmallDialog"));

        // Submitting the form with no email sends nothing and shows the small dialog instead.
        TestGame.Steps("tap:SettingsDialogPositive", "tap:FormDialogPositive", "wait:0.5");
        Assert.True(Shown("SmallDialog"));
        Assert.Equal(data + 1, Store.DataRequests.Count);

        // Opened again, the settings come up once.
        TestGame.Steps("tap:SmallDialogPositive", "tap:SettingsDialogClose", "tap:SettingsButton", "wait:0.5");
        Assert.True(Shown("SettingsDialog"));
        // 2 is one settings event from the first opening plus exactly one from this reopening.
        Assert.Equal(2, settingsShown);
    }

    [Fact]
    public void WithTheServiceDownTheGameStaysPlayable()
    {
        // Console output is captured to check that no exception was printed while the service was
        // down.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            // With the service down no dialog appears, and the player goes straight to the first
            // screen.
            NewPlayer(servicesUp: false);
            Assert.False(Shown("Dialog"));
            Assert.Equal(UIScreenType.First, TestGame.Screen);
            // The steps play into a round and steer for 3 s, proving the game runs without
            // consent.
            TestGame.Steps("tap:FirstPlayButton", "tap:ContinueButton", "tap:CloseOfferButton", "steer:1,0", "wait:3");
        }
        finally
        {
            // Restores the console even when a step throws, so later tests print normally.
            Console.SetOut(console);
        }
        Assert.Equal(UIScreenType.Game, TestGame.Screen);
        Assert.True(GameManager.Instance.PlayerUnit.IsAlive);
        Assert.DoesNotContain("[Exception]", output.ToString());
    }

    [Fact]
    public void ReturningPlayerIsNotAskedAgain()
    {
        NewPlayer();
        TestGame.Steps("tap:DialogPositive", "tap:DialogPositive", "wait:0.5");

        // NewPlayer clears the service record again, so not being asked rests on the PlayerPrefs
        // kept from the first scene.
        NewPlayer(keepPrefs: true);
        TestGame.Steps("wait:1");
        Assert.False(Shown("Dialog"));
        Assert.True(consent);
        Assert.Equal(UIScreenType.First, TestGame.Screen);

        // A host that does not listen for the compliancy.
        TestGame.ClearStaticEvents();
        // No assert follows: Initialize must simply not throw when nothing listens to its static
        // events.
        GDPRService.GetInstance().Initialize();
    }

    [Fact]
    public void NewPrivacyVersionAsksAgainWhenTheWeeklyCheckRuns()
    {
        // Kept so the finally block can restore the served text for later tests.
        string text = Store.PrivacyText;
        // The stored hashes match the service's current ones. The last check is 8 days old, more
        // than a week ago, so the next launch runs the check.
        var prefs = new Dictionary<string, object>
        {
            { "GDPR_HASH_PRVICAY", Store.PrivacyHash },
            { "GDPR_HASH_TERMS", Store.TermsHash },
            { "GDPR_LASTUPDATE", DateTimeOffset.UtcNow.AddDays(-8).ToUnixTimeMilliseconds().ToString() },
        };
        try
        {
            TestGame.NewScene(prefs);
            // With equal hashes the stored consent stays 1.
            Assert.Equal(1, PlayerPrefs.GetInt("GDPR_PRIVACY_CONSENT"));

            // Only the text changes, yet the consent is reset below, so the hash the service
            // reports follows the text.
            Store.PrivacyText = "Privacy Policy v2: we also keep your scores.";
            // The same dictionary is passed, not keepPrefs, so the last-check time is again 8 days
            // old and the check runs again.
            TestGame.NewScene(prefs);
            // A stale hash resets the consent to -1.
            Assert.Equal(-1, PlayerPrefs.GetInt("GDPR_PRIVACY_CONSENT"));
            // Shown at launch, before the device's advertising id has come.
            TestGame.NewScene(gdprDone: false, keepPrefs: true);
            // A consent of -1 in the kept prefs brings the privacy dialog back, with the new text.
            Assert.Equal("Privacy Policy", Text("DialogTitle"));
            Assert.Equal(Store.PrivacyText, Text("DialogContent"));
        }
        finally
        {
            Store.PrivacyText = text;
        }
    }

    [Fact]
    public void WrongApiKeyIsRefusedAndTheGameStaysPlayable()
    {
        int data = Store.DataRequests.Count;
        // The service now expects another key than the one the game sends, so every request is
        // refused.
        Store.GdprApiKey = "rotated-key";
        try
        {
            NewPlayer();
            // A refused consent call leaves no dialog, so the settings have to be opened by hand.
            Assert.False(Shown("Dialog"));
            GDPRService.GetInstance().ShowSettings();
            Assert.True(TestGame.WaitFor(() => Shown("SettingsDialog"), 2));
            TestGame.Steps("tap:SettingsDialogPositive", "type:FormDialogInput=ada@example.com", "tap:FormDialogPositive", "wait:0.5");
            Assert.True(Shown("SmallDialog"));
            // No data request is recorded, and the small dialog is shown instead.
            Assert.Equal(data, Store.DataRequests.Count);
            // No consent was stored either.
            Assert.False(Store.Consents.ContainsKey(AdId));
            // After dismissing the dialogs the player still reaches a round.
            TestGame.Steps("tap:SmallDialogPositive", "tap:SettingsDialogClose", "tap:FirstPlayButton", "tap:ContinueButton", "tap:CloseOfferButton", "wait:1");
            Assert.Equal(UIScreenType.Game, TestGame.Screen);
        }
        finally
        {
            // Restores the key that the scene gives the game.
            Store.GdprApiKey = Scene.GdprApiKey;
        }
    }
}
