namespace DalraVo.TransportLayer
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Every show, check, refresh and destroy call is keyed by an ad unit id string. Each ad kind
    /// has its own Setup, Enable and Disable, each taking that kind's unit list.
    /// </summary>
    public interface IMoPubAdManager
    {
        /// <summary>
        /// Show results arrive only through these events. A handler added after a show misses that
        /// show's result.
        /// </summary>
        event Action<string, AdResult> OnInterstitialShowEvent;

        event Action<string, string, AdResult> OnRewardedVideoShowEvent;

        void Initialize(MonoBehaviour container, string anyAdUnitId);

        bool IsSdkInitialized();

        void EnableLocationSupport(bool shouldUseLocation);

        void ReportApplicationOpen(string iTunesAppId = null);

        string GetSdkName();

        void SetStatus(bool enabled);

        void Restart();

        void RestartInterstitial();

        void RestartRewardedVideo();

        void RestartBanner();

        void SendAnalyticEvent(string eventName);

        void SetupBanner(string[] bannerAdUnits);

        /// <summary>
        /// Without a bannerType argument, the banner is created as Size320x50.
        /// </summary>
        void CreateBanner(string adUnitId, AdPosition position, BannerType bannerType = BannerType.Size320x50);

        bool IsBannerReady(string adUnitId);

        bool IsBannerShown(string adUnitId);

        void ShowBanner(string adUnitId);

        void HideBanner(string adUnitId);

        void RefreshBanner(string adUnitId, string keywords);

        void DestroyBanner(string adUnitId);

        void DisableBanner();

        void EnableBanner(string[] bannerAdUnits);

        bool IsBannerEnabled();

        void SetupInterstitial(string[] interstitialAdUnits);

        void SetInterstitialParameters(int[] requestWaitIntervals);

        void RequestInterstitialAd(string adUnitId);

        void ShowInterstitialAd(string adUnitId);

        bool IsInterstitialReady(string adUnitId);

        void DestroyInterstitialAd(string adUnitId);

        void DisableInterstitialAd();

        void EnableInterstitialAd(string[] interstitialAdUnits);

        bool IsInterstitialEnabled();

        void SetupRewardedVideo(string[] rewardedAdUnits);

        void SetupRichMedia(string[] richMediaAdUnits);

        void SetRewardedVideoParameters(int[] requestWaitIntervals);

        void RequestRewardedVideo(string adUnitId);

        bool HasRewardedVideo(string adUnitId);

        List<Reward> GetAvailableRewards(string adUnitId);

        void SelectReward(string adUnitId, Reward selectedReward);

        void ShowRewardedVideo(string adUnitId, string from);
    }
}
