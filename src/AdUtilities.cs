/*
 * Records the results of interstitial and rewarded ad showings by bumping the counters on
 * DataManager and forwarding each new count to both analytics helpers. It also reports whether a
 * rewarded video is available for the configured unit id.
 */
using UnityEngine;
using UnityEngine.UI;
using DalraVo.TransportLayer;

public class AdUtilities
{
    public enum RewardedAd
    {
        RewardedSkin = 0,
        TrySkin = 1,
        StartBigger = 2,
        Revive = 3
    }

    public static float LastAdShowTime;
    public static string RewardedAdUnitId = string.Empty;
    public static string InterstitalAdUnitId = string.Empty;

    public static void HandleInterstitialAdShow(string unitId, AdResult result)
    {
        // Stamped for every interstitial result, not only CLOSE, so it marks the latest attempt of
        // any outcome.
        LastAdShowTime = Time.time;

        if (result == AdResult.CLOSE)
        {
            DataManager.InterstitialAdCount++;

            AppTrackingAnalyticUtility.InterstitialAdCountEvent(DataManager.InterstitialAdCount);
            AnalyticUtility.SetInterstitialAdUserProperty(DataManager.InterstitialAdCount);
        }
    }

    public static void HandleRewardedAdShow(string unitId, string from, AdResult result)
    {
        if (result == AdResult.REWARD)
        {
            DataManager.RewardedAdCount++;

            AppTrackingAnalyticUtility.RewardedAdCountEvent(DataManager.RewardedAdCount);
            AnalyticUtility.SetRewardedAdUserProperty(DataManager.RewardedAdCount);
        }
    }

    public static bool HasRewardedVideo()
    {
        // The unit id starts empty, and until it is assigned the ad manager is never queried.
        if (!RewardedAdUnitId.Equals(string.Empty))
        {
            return DalraVo.TransportLayer.TransportLayer.AdManager.HasRewardedVideo(RewardedAdUnitId);
        }
        else
        {
            return false;
        }
    }
}
