using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the scene as Play does, on a fresh PlayerPrefs file, with the service stand-ins running in-process.
public static class TestGame
{
    /// <summary>
    /// One web host serves every test in the process; tests share it through ServicesBase.
    /// </summary>
    static WebApplication services;
    static string servicesBase;

    public static string ServicesBase
    {
        get
        {
            // Started on first use and never stopped.
            if (services == null)
            {
                int port = FreePort();
                services = Services.ServicesHost.Start(port);
                servicesBase = "http://127.0.0.1:" + port;
            }
            return servicesBase;
        }
    }

    public static int FreePort()
    {
        // Port 0 lets the OS pick a free loopback port; the listener is closed so the caller can
        // use the port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // A new scene. prefs are written before it loads (keys with int, float or string values);
    // servicesUp false points the game at a closed port; a player who has accepted the GDPR texts is the default.
    // keepPrefs: the same PlayerPrefs file as the scene before, as a second run of the app finds it.
    public static void NewScene(Dictionary<string, object> prefs = null, bool servicesUp = true, bool gdprDone = true, string remoteSettings = null, int seed = 1, bool keepPrefs = false)
    {
        // With services down, the game is pointed at a port that has just been found free, where
        // nothing listens.
        Environment.SetEnvironmentVariable("STUBS_WEB_BASE", servicesUp ? ServicesBase : "http://127.0.0.1:" + FreePort());
        if (!keepPrefs)
        {
            Environment.SetEnvironmentVariable("STUBS_PLAYERPREFS", Path.GetTempFileName());
        }
        Environment.SetEnvironmentVariable("STUBS_REMOTE_SETTINGS", remoteSettings);
        ClearStaticEvents();
        // An ad shown in an earlier test would otherwise hold back this scene's ads.
        AdUtilities.LastAdShowTime = 0;
        Host.Reset();
        if (gdprDone)
        {
            // Keep leaves any value the caller set, so a test can override a GDPR key.
            Keep(prefs ??= new Dictionary<string, object>(), "GDPR_TERMS_ACCEPTED", 1);
            Keep(prefs, "GDPR_PRIVACY_CONSENT", 1);
            Keep(prefs, "GDPR_COMPLAINT", 1);
            Keep(prefs, "GDPR_PRIVACY_CONSENT_SENT", 1);
            Keep(prefs, "GDPR_LASTUPDATE", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
        }
        foreach (KeyValuePair<string, object> pref in prefs ?? new Dictionary<string, object>())
        {
            // Any other type is cast to string; a value of another type throws
            // InvalidCastException.
            if (pref.Value is int i) PlayerPrefs.SetInt(pref.Key, i);
            else if (pref.Value is float f) PlayerPrefs.SetFloat(pref.Key, f);
            else PlayerPrefs.SetString(pref.Key, (string)pref.Value);
        }
        // Seeding before Build makes the scene's random draws the same on every run.
        UnityEngine.Random.InitState(seed);
        Player.Reset();
        Scene.Build();
        // A second of frames lets the scene start and its first screen appear.
        Player.Wait(1f);
    }

    static void Keep(Dictionary<string, object> prefs, string key, object value)
    {
        if (!prefs.ContainsKey(key))
        {
            prefs[key] = value;
        }
    }

    // A returning player: the menu opens first.
    public static Dictionary<string, object> Returning()
    {
        return new Dictionary<string, object> { { "BestSurviveTime", 30f }, { "TutorialShowed", 1 } };
    }

    // The game's static events outlive a scene in one process, as statics do in a Unity player; a test starts clean.
    public static void ClearStaticEvents()
    {
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Only delegate fields that back an event of the same name are cleared; plain
                // static delegate fields keep their values.
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && type.GetEvent(field.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null)
                {
                    field.SetValue(null, null);
                }
            }
        }
    }

    public static void Steps(params string[] steps)
    {
        foreach (string step in steps)
        {
            // A step that cannot be done fails the test, with the step as the message.
            Assert.True(Player.Step(step), step);
        }
    }

    public static UIScreenType Screen
    {
        get { return UIScreenController.Instance.CurrentScreenType; }
    }

    // Runs frames until the condition holds or the game time runs out.
    public static bool WaitFor(Func<bool> condition, float seconds)
    {
        // Game time moves by Host.FrameStep per frame. The condition is tested once more at the
        // end, so 0 seconds still tests it once.
        for (float t = 0; t < seconds; t += Host.FrameStep)
        {
            if (condition())
            {
                return true;
            }
            Player.Wait(Host.FrameStep);
        }
        return condition();
    }
}
