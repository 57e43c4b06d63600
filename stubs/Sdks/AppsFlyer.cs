// Stand-in for the AppsFlyer SDK (AppsFlyer, AppsFlyerTrackerCallbacks): set-up and tracked events are printed and kept in AppsFlyer.Sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every call only records and prints a line; unlike the AppsFlyer SDK, nothing reaches AppsFlyer's
/// servers and no conversion data comes back.
/// </summary>
public static class AppsFlyer
{
    public static readonly List<string> Sent = new List<string>();

    public static void setAppsFlyerKey(string key) => Log("setAppsFlyerKey " + key);

    public static void setAppID(string appId) => Log("setAppID " + appId);

    public static void init(string key, string callbackObject) => Log("init " + key + " " + callbackObject);

    public static void setIsDebug(bool isDebug) => Log("setIsDebug " + isDebug);

    public static void getConversionData() => Log("getConversionData");

    public static void trackEvent(string eventName, string eventValue) => Log("trackEvent " + eventName + " " + eventValue);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Log("trackRichEvent " + eventName + string.Concat((eventValues ?? new Dictionary<string, string>()).Select(p => " " + p.Key + "=" + p.Value)));

    public static void setDeviceTrackingDisabled(bool isDisabled) => Log("setDeviceTrackingDisabled " + isDisabled);

    public static void stopTracking(bool isTrackingStopped) => Log("stopTracking " + isTrackingStopped);

    private static void Log(string line)
    {
        Sent.Add(line);
        Console.WriteLine("[AppsFlyer] " + line);
    }
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
