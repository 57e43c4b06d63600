/*
 * Ads manager contract. It is initialized with a game id and placements for interstitial and
 * rewarded ads, and can be switched on or off. Readiness is checked before showing, and results
 * come back through events, where the rewarded event carries one string more.
 */
namespace DalraVo.TransportLayer
{
    using System;

    public interface IUnityAdsManager
    {
        event Action<string, AdResult> OnInterstitialShowEvent;

        event Action<string, string, AdResult> OnRewardedShowEvent;

        void Initialize(string gameId, string interstitialPlacement, string rewardedPlacement);

        bool IsInitialized();

        void SetStatus(bool enabled);

        bool IsInterstitialReady();

        void ShowInterstitial();

        bool IsRewardedReady();

        void ShowRewarded(string from);
    }
}
