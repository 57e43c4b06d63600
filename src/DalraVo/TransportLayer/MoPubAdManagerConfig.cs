/*
 * Editor asset listing ad unit ids for interstitial, rewarded, banner and rich media ads. Each
 * array starts with a single unit holding a default id string, and the units set in the asset
 * override these arrays.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "MoPubAdManagerConfig", menuName = "DalraVo/TransportLayer/Create MoPubAdManagerConfig", order = 1)]
    public class MoPubAdManagerConfig : ScriptableObject
    {
        public MoPubAdUnit[] InterstitialAdUnits = { new MoPubAdUnit { id = "mopub-interstitial-placeholder" } };
        public MoPubAdUnit[] RewardedAdUnits = { new MoPubAdUnit { id = "mopub-rewarded-placeholder" } };
        public MoPubAdUnit[] BannerAdUnits = { new MoPubAdUnit { id = "mopub-banner-placeholder" } };
        public MoPubAdUnit[] RichMediaAdUnits = { new MoPubAdUnit { id = "mopub-richmedia-placeholder" } };
    }
}
