namespace DalraVo.TransportLayer
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public interface IAdManager
    {
        event Action<string, AdResult> OnInterstitialShowEvent;

        event Action<string, string, AdResult> OnRewardedVideoShowEvent;

        void InitializeMoPub(MonoBehaviour container, MoPubAdManagerConfig moPubAdManagerConfig);

        bool IsMoPubSdkInitialized();

        void InitializeUnityAds(MonoBehaviour container, UnityAdsManagerConfig unityAdsManagerConfig);

        bool IsUnityAdsSdkInitialized();

        void SetUnityAdsStatus(bool enabled);

        void SetMopubStatus(bool enabled);

        void ReportApplicationOpen(string iTunesAppId = null);

        void Restart();

        void CreateBanner(string adUnitId, AdPosition position, BannerType bannerType = BannerType.Size320x50);

        bool IsBannerReady(string adUnitId);

        bool IsBannerShown(string adUnitId);

        void ShowBanner(string adUnitId);

        void HideBanner(string adUnitId);

        void DestroyBanner(string adUnitId);

        void DisableBanner();

        void EnableBanner();

        bool IsBannerEnabled();

        void SetInterstitialParameters(int[] requestWaitIntervals);

        void RequestInterstitialAd(string adUnitId);

        void ShowInterstitialAd(string adUnitId);

        bool IsInterstitialReady(string adUnitId);

        void DestroyInterstitialAd(string adUnitId);

        void DisableInterstitial();

        void EnableInterstitial();

        bool IsInterstitialEnabled();

        void SetRewardedVideoParameters(int[] requestWaitIntervals);

        void RequestRewardedVideo(string adUnitId);

        bool HasRewardedVideo(string adUnitId);

        List<Reward> GetAvailableRewards(string adUnitId);

        void SelectReward(string adUnitId, Reward selectedReward);

        void ShowRewardedVideo(string adUnitId, string from);
    }
}
