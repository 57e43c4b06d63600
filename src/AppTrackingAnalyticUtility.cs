/*
 * Static helpers that send one named event with a string value through the transport layer's
 * tracking manager. Counts, days and minutes are sent as their int text, and plain events are sent
 * with an empty value. A first-initialization flag is stored in PlayerPrefs as 1 for true and 0
 * for false.
 */
using UnityEngine;

public static class AppTrackingAnalyticUtility
{
    public static bool IsAppTrackingInitializedFirstTime
    {
        // A missing key reads as 0, so the flag is false until it is set.
        get { return PlayerPrefs.GetInt("IsAppTrackingInitializedFirstTime", 0) == 1; }
        set { PlayerPrefs.SetInt("IsAppTrackingInitializedFirstTime", value ? 1 : 0); }
    }

    public static void AppSessionEvent()
    {
        TrackEvent("app_session", string.Empty);
    }

    public static void InterstitialAdCountEvent(int count)
    {
        TrackEvent("interstitial_ad_count", count.ToString());
    }

    public static void RewardedAdCountEvent(int count)
    {
        TrackEvent("rewarded_ad_count", count.ToString());
    }

    public static void ActiveDayEvent(int day)
    {
        TrackEvent("active_day", day.ToString());
    }

    public static void AppTimeEvent(int minutes)
    {
        TrackEvent("app_time", minutes.ToString());
    }

    public static void TotalPlayCountEvent(int count)
    {
        TrackEvent("total_play_count", count.ToString());
    }

    public static void GameStartEvent()
    {
        TrackEvent("game_start", string.Empty);
    }

    public static void GameEndEvent()
    {
        TrackEvent("game_end", string.Empty);
    }

    public static void ShareSkinEvent()
    {
        TrackEvent("share_skin", string.Empty);
    }

    private static void TrackEvent(string eventName, string value)
    {
        DalraVo.TransportLayer.TransportLayer.AppTrackingManager.TrackEvent(eventName, value);
    }
}
