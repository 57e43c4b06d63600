/*
 * Asset-menu ScriptableObject holding the Unity Ads game id and the interstitial and rewarded
 * placement names passed to InitializeUnityAds.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "UnityAdsManagerConfig", menuName = "DalraVo/TransportLayer/Create UnityAdsManagerConfig", order = 2)]
    public class UnityAdsManagerConfig : ScriptableObject
    {
        public string gameId = "0000000";
        public string interstitialPlacement = "video";
        public string rewardedPlacement = "rewardedVideo";
    }
}
