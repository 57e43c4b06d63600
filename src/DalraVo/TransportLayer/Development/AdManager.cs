using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DalraVo.TransportLayer.Development {
	//  https://developers.mopub.com/publishers/unity/integrate/
	public class AdManager : IAdManager {
		public static MoPubAdManager MoPubAdManager = new MoPubAdManager();
		public static UnityAdsManager UnityAdsManager = new UnityAdsManager();

		private string[] interstitialMoPubAdUnits;
		private int[] rewardedRequestIntervals = new int[1];
		private string[] rewardedVideoMoPubAdUnits;
		private string[] bannerMoPubAdUnits;
		private string[] rewardedRichMediaMoPubAdUnits;
		private bool isBannerEnabled = true;
		private bool isBannerReady;
		private bool isBannerShown;
		private int interstitialCycleStartTime;
		private int minShowTime;
		private float minPlayTime;
		private bool isInterstitialDisabled;
		private string rewardedShowFrom;

		public AdManager() {
			Log("AdManager created");
		}

		public void InitializeMoPub(MonoBehaviour container, MoPubAdManagerConfig moPubAdManagerConfig) {
			Log("Initialize MoPub SDK");
			interstitialMoPubAdUnits = moPubAdManagerConfig.InterstitialAdUnits.Select(l => l.id).ToArray();
			rewardedVideoMoPubAdUnits = moPubAdManagerConfig.RewardedAdUnits.Select(l => l.id).ToArray();
			bannerMoPubAdUnits = moPubAdManagerConfig.BannerAdUnits.Select(l => l.id).ToArray();
			rewardedRichMediaMoPubAdUnits = moPubAdManagerConfig.RichMediaAdUnits.Select(l => l.id).ToArray();
		}

		public bool IsMoPubSdkInitialized() {
			return true;
		}

		public void InitializeUnityAds(MonoBehaviour container, UnityAdsManagerConfig unityAdsManagerConfig) {
			Log("Initialize UnityAds SDK");
		}

		public bool IsUnityAdsSdkInitialized() {
			return true;
		}

		public void SetUnityAdsStatus(bool enabled) {
			UnityAdsManager.SetStatus(enabled);
		}

		public void SetMopubStatus(bool enabled) {
			MoPubAdManager.SetStatus(enabled);
		}

		public void ReportApplicationOpen(string iTunesAppId = null) {
			Log("Report application open - iTunesAppId : " + iTunesAppId);
		}

		public void Restart() {
			Log("Restart");
		}

		public void CreateBanner(string adUnitId, AdPosition position, BannerType bannerType = BannerType.Size320x50) {
			Log("Create banner - adUnitId : " + adUnitId);
			isBannerReady = true;
			isBannerShown = true;
		}

		public bool IsBannerReady(string adUnitId) {
			return isBannerReady;
		}

		public bool IsBannerShown(string adUnitId) {
			return isBannerShown;
		}

		public void ShowBanner(string adUnitId) {
			Log("Show banner - adUnitId : " + adUnitId);
			isBannerShown = true;
		}

		public void HideBanner(string adUnitId) {
			Log("Hide banner - adUnitId : " + adUnitId);
			isBannerShown = false;
		}

		public void DestroyBanner(string adUnitId) {
			Log("Destroy banner - adUnitId : " + adUnitId);
			isBannerReady = false;
			isBannerShown = false;
		}

		public void DisableBanner() {
			Log("Disable banner");
			isBannerEnabled = false;
		}

		public void EnableBanner() {
			Log("Enable banner");
			isBannerEnabled = true;
		}

		public bool IsBannerEnabled() {
			return isBannerEnabled;
		}

		public event Action<string, AdResult> OnInterstitialShowEvent;

		public void SetInterstitialParameters(int[] requestWaitIntervals) {
			Log("Set interstitial parameters");
		}

		public void RequestInterstitialAd(string adUnitId) {
			Log("Request interstitial ad - adUnitId : " + adUnitId);
		}

		public void ShowInterstitialAd(string adUnitId) {
			if (!isInterstitialDisabled) {
				Log("Show interstitial ad");
				interstitialCycleStartTime = (int) Time.time;
				OnInterstitialShowEvent?.Invoke(adUnitId, AdResult.CLOSE);
				return;
			}
		}

		public bool IsInterstitialReady(string adUnitId) {
			if (!isInterstitialDisabled) {
				return true;
			}

			return false;
		}

		public void DestroyInterstitialAd(string adUnitId) {
			Log("Destroy interstitial ad - adUnitId : " + adUnitId);
		}

		public void DisableInterstitial() {
			Log("Disable interstitial ad");
			isInterstitialDisabled = true;
		}

		public void EnableInterstitial() {
			Log("Enable interstitial ad");
			isInterstitialDisabled = false;
		}

		public bool IsInterstitialEnabled() {
			Log("is interstitial enabled");
			return !isInterstitialDisabled;
		}

		public event Action<string, string, AdResult> OnRewardedVideoShowEvent;

		public void SetRewardedVideoParameters(int[] requestWaitIntervals) {
			Log("Set rewarded video parameters");
		}

		public void RequestRewardedVideo(string adUnitId) {
			Log("Request rewarded video - adUnitId : " + adUnitId);
		}

		public bool HasRewardedVideo(string adUnitId) {
			return true;
		}

		public List<Reward> GetAvailableRewards(string adUnitId) {
			Log("Get available rewards - adUnitId : " + adUnitId);
			return new List<Reward> {new Reward {Label = "test"}};
		}

		public void SelectReward(string adUnitId, Reward selectedReward) {
			Log("Select reward - adUnitId : " + adUnitId);
			Log(string.Format("SelectReward -> adUnitId : {0} - selectedRewardLabel : {1} - selectedRewardAmount : {2}", adUnitId, selectedReward.Label, selectedReward.Amount));
		}

		public void ShowRewardedVideo(string adUnitId, string from) {
			Log("Show rewarded video - adUnitId : " + adUnitId);
			OnRewardedVideoShowEvent?.Invoke(adUnitId
				, from
				, (UnityEngine.Random.Range(0, 100) > 10) ? AdResult.REWARD : AdResult.CLOSE
			);
		}

		private void Log(string log) {
#if LOG_ADMANAGER
            Debug.Log("<color=cyan>" + log + "</color>");
#endif
		}
	}
}
#region MoPubAdManager.cs

namespace DalraVo.TransportLayer.Development {
	public class MoPubAdManager : IMoPubAdManager {
		private MonoBehaviour container;
		private WaitForSeconds wf1sec = new WaitForSeconds(1f);
		private Dictionary<string, AdRequestData> bannerAdUnitRequestMapping = new Dictionary<string, AdRequestData>();
		private Dictionary<string, bool> bannerAdUnitShownMapping = new Dictionary<string, bool>();
		private Dictionary<string, AdRequestData> interstitialAdUnitRequestMapping = new Dictionary<string, AdRequestData>();
		private Dictionary<string, AdRequestData> rewardedAdUnitRequestMapping = new Dictionary<string, AdRequestData>();
		private Dictionary<string, AdResult> rewardedAdUnitResultMapping = new Dictionary<string, AdResult>();
		private int[] interstitialRequestIntervals = new int[1];
		private int[] rewardedRequestIntervals = new int[1];
		private bool isEnabled;
		private Coroutine requestRewardedAdRoutine;
		private bool rewardedAdRequesting;
		private string rewardedShowFrom;

		public MoPubAdManager() { }
		//  Init

		public void Initialize(MonoBehaviour container, string anyAdUnitId) {
			this.container = container;

			if (anyAdUnitId != null) {
				Log("Initialized");
			} else {
				Log("AnyAdUnitId is null");
			}
		}

		public bool IsSdkInitialized() {
			return true;
		}

		public void EnableLocationSupport(bool shouldUseLocation) {
			Log("EnableLocationSupport : " + shouldUseLocation);
		}

		public void ReportApplicationOpen(string iTunesAppId = null) {
			Log("ReportApplicationOpen : " + iTunesAppId);
		}

		public string GetSdkName() {
			return "TestSDK";
		}

		public void SetStatus(bool enabled) {
			isEnabled = enabled;
		}

		public void Restart() {
			RestartInterstitial();
			RestartRewardedVideo();
			RestartBanner();
		}

		public void RestartInterstitial() {
			foreach (var mapping in interstitialAdUnitRequestMapping) {
				if (mapping.Value.requestRoutine != null) {
					container.StopCoroutine(mapping.Value.requestRoutine);
				}

				mapping.Value.requestRoutine = null;
				mapping.Value.requestStatus = AdRequestStatus.NONE;
			}
		}

		public void RestartRewardedVideo() {
			foreach (var mapping in rewardedAdUnitRequestMapping) {
				if (mapping.Value.requestRoutine != null) {
					container.StopCoroutine(mapping.Value.requestRoutine);
				}

				mapping.Value.requestRoutine = null;
				mapping.Value.requestStatus = AdRequestStatus.NONE;
			}
		}

		//  Banner
		public void RestartBanner() {
			foreach (var mapping in bannerAdUnitRequestMapping) {
				if (mapping.Value.requestRoutine != null) {
					container.StopCoroutine(mapping.Value.requestRoutine);
				}

				DestroyBanner(mapping.Key);
			}
		}

		//  Event
		public void SendAnalyticEvent(string eventName) {
		}

		public void SetupBanner(string[] bannerAdUnits) {
			if (bannerAdUnits != null) {
				foreach (string adUnit in bannerAdUnits) {
					if (!bannerAdUnitRequestMapping.ContainsKey(adUnit)) {
						bannerAdUnitRequestMapping.Add(adUnit, new AdRequestData(AdRequestStatus.NONE, null));
						bannerAdUnitShownMapping.Add(adUnit, true);
					}
				}
			}
		}

		public void CreateBanner(string adUnitId, AdPosition position, BannerType bannerType = BannerType.Size320x50) {
			if (!isEnabled) {
				return;
			}

			Log($"{adUnitId} - {position} - {bannerType}");

			if (bannerAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				int rnd = UnityEngine.Random.Range(0, 100);

				if (rnd < 85) {
					request.requestStatus = AdRequestStatus.FILLED;
				} else if (rnd < 95) {
					request.requestStatus = AdRequestStatus.NO_FILL;
				} else {
					request.requestStatus = AdRequestStatus.ERROR;
				}

				bannerAdUnitShownMapping[adUnitId] = true;
			}
		}

		public bool IsBannerReady(string adUnitId) {
			if (bannerAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				return (request.requestStatus == AdRequestStatus.FILLED);
			}

			return false;
		}

		public bool IsBannerShown(string adUnitId) {
			return (IsBannerReady(adUnitId) && bannerAdUnitShownMapping[adUnitId]);
		}

		public void ShowBanner(string adUnitId) {
			if (!isEnabled) {
				return;
			}

			Log(string.Format("ShowBanner -> adUnitId : {0} - shouldShow : true", adUnitId));

			if (IsBannerReady(adUnitId)) {
				bannerAdUnitShownMapping[adUnitId] = true;
			}
		}

		public void HideBanner(string adUnitId) {
			Log(string.Format("ShowBanner -> adUnitId : {0} - shouldShow : false", adUnitId));

			if (IsBannerReady(adUnitId)) {
				bannerAdUnitShownMapping[adUnitId] = false;
			}
		}

		public void RefreshBanner(string adUnitId, string keywords) {
			Log(string.Format("RefreshBanner -> adUnitId : {0}", adUnitId));
		}

		public void DestroyBanner(string adUnitId) {
			if (bannerAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				request.requestStatus = AdRequestStatus.NONE;
			}

			if (bannerAdUnitShownMapping.ContainsKey(adUnitId)) {
				bannerAdUnitShownMapping[adUnitId] = true;
			}
		}

		public void DisableBanner() {
			Log("DisableBanner");

			RestartBanner();

			bannerAdUnitRequestMapping.Clear();
			bannerAdUnitShownMapping.Clear();
		}

		public void EnableBanner(string[] bannerAdUnits) {
			if (bannerAdUnits != null) {
				foreach (string adUnit in bannerAdUnits) {
					if (!bannerAdUnitRequestMapping.ContainsKey(adUnit)) {
						bannerAdUnitRequestMapping.Add(adUnit, new AdRequestData(AdRequestStatus.NONE, null));
						bannerAdUnitShownMapping.Add(adUnit, true);
					}
				}
			}
		}

		public bool IsBannerEnabled() {
			return (bannerAdUnitRequestMapping.Count > 0);
		}

		//  Interstitial

		public event Action<string, AdResult> OnInterstitialShowEvent;

		public void SetupInterstitial(string[] interstitialAdUnits) {
			if (interstitialAdUnits != null) {
				foreach (string adUnit in interstitialAdUnits) {
					if (!interstitialAdUnitRequestMapping.ContainsKey(adUnit)) {
						interstitialAdUnitRequestMapping.Add(adUnit, new AdRequestData(AdRequestStatus.NONE, null));
					}
				}
			}
		}

		public void SetInterstitialParameters(int[] requestWaitIntervals) {
			interstitialRequestIntervals = requestWaitIntervals;
		}

		public void RequestInterstitialAd(string adUnitId) {
			if (!isEnabled) {
				return;
			}

			if (interstitialAdUnitRequestMapping.ContainsKey(adUnitId) && interstitialAdUnitRequestMapping[adUnitId].requestRoutine == null) {
				interstitialAdUnitRequestMapping[adUnitId].requestRoutine = container.StartCoroutine(RequestInterstitialRoutine(adUnitId));
			}
		}

		public void ShowInterstitialAd(string adUnitId) {
			if (IsInterstitialReady(adUnitId) && interstitialAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				Log(string.Format("ShowInterstitialAd -> adUnitId : {0}", adUnitId));

				OnInterstitialShowEvent?.Invoke(adUnitId, AdResult.CLOSE);

				if (request.requestRoutine != null) {
					container.StopCoroutine(request.requestRoutine);
				}

				request.requestRoutine = null;
				request.requestStatus = AdRequestStatus.NONE;

				//  interstitial callback and request

				request.requestRoutine = container.StartCoroutine(RequestInterstitialRoutine(adUnitId));
			}
		}

		public bool IsInterstitialReady(string adUnitId) {
			if (!isEnabled) {
				return false;
			}

			if (interstitialAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				return (request.requestStatus == AdRequestStatus.FILLED);
			}

			return false;
		}

		public void DestroyInterstitialAd(string adUnitId) {
			if (interstitialAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				if (request.requestRoutine != null) {
					container.StopCoroutine(request.requestRoutine);
				}

				request.requestRoutine = null;
				request.requestStatus = AdRequestStatus.NONE;
			}
		}

		public void DisableInterstitialAd() {
			RestartInterstitial();

			interstitialAdUnitRequestMapping.Clear();
		}

		public void EnableInterstitialAd(string[] interstitialAdUnits) {
			if (interstitialAdUnits != null) {
				foreach (string adUnit in interstitialAdUnits) {
					if (!interstitialAdUnitRequestMapping.ContainsKey(adUnit)) {
						interstitialAdUnitRequestMapping.Add(adUnit, new AdRequestData(AdRequestStatus.NONE, null));
					}
				}
			}
		}

		public bool IsInterstitialEnabled() {
			return (interstitialAdUnitRequestMapping.Count > 0);
		}

		private IEnumerator RequestInterstitialRoutine(string adUnitId, int intervalIndex = 0) {
			if (interstitialAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				if (request.requestStatus == AdRequestStatus.NONE) {
					interstitialAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.REQUESTING;

					if (intervalIndex >= interstitialRequestIntervals.Length) {
						intervalIndex = interstitialRequestIntervals.Length - 1;
					}

					while (true) {
						while (Application.internetReachability == NetworkReachability.NotReachable) {
							yield return wf1sec;
						}

						yield return new WaitForSeconds(interstitialRequestIntervals[intervalIndex]);
						intervalIndex += 1;

						if (intervalIndex >= interstitialRequestIntervals.Length) {
							intervalIndex = interstitialRequestIntervals.Length - 1;
						}

						Log("Interstitial request -> adUnitId : " + adUnitId);

						int rnd = UnityEngine.Random.Range(0, 100);

						if (rnd < 85) {
							interstitialAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.FILLED;
						} else if (rnd < 95) {
							interstitialAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.NO_FILL;
						} else {
							interstitialAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.ERROR;
						}

						Log(string.Format("Interstitial request -> result : {0} - adUnitId : {1}", interstitialAdUnitRequestMapping[adUnitId].requestStatus, adUnitId));

						if (interstitialAdUnitRequestMapping[adUnitId].requestStatus == AdRequestStatus.FILLED) {
							break;
						}
					}
				} else if (request.requestStatus == AdRequestStatus.REQUESTING) {
					Log("Interstitial already requesting -> adUnitId : " + adUnitId);
				} else if (request.requestStatus == AdRequestStatus.FILLED) {
					Log("Interstitial already loaded adUnitId -> adUnitId : " + adUnitId);
				}

				interstitialAdUnitRequestMapping[adUnitId].requestRoutine = null;
			} else {
				Log("AdUnitId not found : " + adUnitId);
			}
		}

		//  Rewarded Video

		public event Action<string, string, AdResult> OnRewardedVideoShowEvent;

		public void SetupRewardedVideo(string[] rewardedAdUnits) {
			if (rewardedAdUnits != null) {
				foreach (string adUnit in rewardedAdUnits) {
					if (!rewardedAdUnitRequestMapping.ContainsKey(adUnit)) {
						rewardedAdUnitRequestMapping.Add(adUnit, new AdRequestData(AdRequestStatus.NONE, null));
						rewardedAdUnitResultMapping.Add(adUnit, AdResult.NONE);
					}
				}
			}
		}

		public void SetupRichMedia(string[] richMediaAdUnits) {
			SetupRewardedVideo(richMediaAdUnits);
		}

		public void SetRewardedVideoParameters(int[] requestWaitIntervals) {
			rewardedRequestIntervals = requestWaitIntervals;
		}

		public void RequestRewardedVideo(string adUnitId) {
			if (!isEnabled) {
				return;
			}

			if (rewardedAdUnitRequestMapping.ContainsKey(adUnitId) && rewardedAdUnitRequestMapping[adUnitId].requestRoutine == null) {
				rewardedAdUnitRequestMapping[adUnitId].requestRoutine = container.StartCoroutine(RequestRewardedAdRoutine(adUnitId));
			}
		}

		public bool HasRewardedVideo(string adUnitId) {
			if (!isEnabled) {
				return false;
			}

			return (rewardedAdUnitRequestMapping.ContainsKey(adUnitId) && rewardedAdUnitRequestMapping[adUnitId].requestStatus == AdRequestStatus.FILLED);
		}

		public List<Reward> GetAvailableRewards(string adUnitId) {
			var list = new List<Reward>();

			return list;
		}

		public void SelectReward(string adUnitId, Reward selectedReward) {
			Log(string.Format("SelectReward -> adUnitId : {0} - selectedRewardLabel : {1} - selectedRewardAmount : {2}", adUnitId, selectedReward.Label, selectedReward.Amount));
		}

		public void ShowRewardedVideo(string adUnitId, string from) {
			if (HasRewardedVideo(adUnitId)) {
				rewardedShowFrom = from;

				if (rewardedAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
					Log(string.Format("ShowRewardedVideo -> adUnitId : {0} - from : {1}", adUnitId, from));

					int rnd = UnityEngine.Random.Range(0, 100);
					AdResult result;

					if (rnd < 85) {
						result = AdResult.REWARD;
					} else if (rnd < 95) {
						result = AdResult.CLOSE;
					} else {
						result = AdResult.ERROR;
					}

					OnRewardedVideoShowEvent?.Invoke(adUnitId, from, result);

					if (request.requestRoutine != null) {
						container.StopCoroutine(request.requestRoutine);
					}

					request.requestRoutine = null;
					request.requestStatus = AdRequestStatus.NONE;
				}
			}
		}

		private IEnumerator RequestRewardedAdRoutine(string adUnitId, int intervalIndex = 0) {
			if (rewardedAdUnitRequestMapping.TryGetValue(adUnitId, out AdRequestData request)) {
				if (request.requestStatus == AdRequestStatus.NONE) {
					rewardedAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.REQUESTING;

					if (intervalIndex >= rewardedRequestIntervals.Length) {
						intervalIndex = rewardedRequestIntervals.Length - 1;
					}

					while (true) {
						while (Application.internetReachability == NetworkReachability.NotReachable) {
							yield return wf1sec;
						}

						yield return new WaitForSeconds(rewardedRequestIntervals[intervalIndex]);
						intervalIndex += 1;

						if (intervalIndex >= rewardedRequestIntervals.Length) {
							intervalIndex = rewardedRequestIntervals.Length - 1;
						}

						Log("Rewarded request -> adUnitId : " + adUnitId);

						int rnd = UnityEngine.Random.Range(0, 100);

						if (rnd < 85) {
							rewardedAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.FILLED;
						} else if (rnd < 95) {
							rewardedAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.NO_FILL;
						} else {
							rewardedAdUnitRequestMapping[adUnitId].requestStatus = AdRequestStatus.ERROR;
						}

						Log(string.Format("Rewarded request -> result : {0} - adUnitId : {1}", rewardedAdUnitRequestMapping[adUnitId].requestStatus, adUnitId));

						if (rewardedAdUnitRequestMapping[adUnitId].requestStatus == AdRequestStatus.FILLED) {
							break;
						}
					}
				} else if (request.requestStatus == AdRequestStatus.REQUESTING) {
					Log("Rewarded already requesting -> adUnitId : " + adUnitId);
				} else if (request.requestStatus == AdRequestStatus.FILLED) {
					Log("Rewarded already loaded -> adUnitId : " + adUnitId);
				}

				rewardedAdUnitRequestMapping[adUnitId].requestRoutine = null;
			} else {
				Log("AdUnitId not found : " + adUnitId);
			}
		}

		private void Log(string log) {
#if LOG_MOPUB_ADMANAGER
            Debug.Log("<color=orange>" + log + "</color>");
#endif
		}
	}
}
#endregion
#region UnityAdsManager.cs
namespace DalraVo.TransportLayer.Development {
	public class UnityAdsManager : IUnityAdsManager {
		private string interstitialPlacement;
		private string rewardedPlacement;
		private bool isEnabled;
		private string rewardedShowFrom;

		public UnityAdsManager() { }
		//  Init
		public void Initialize(string gameId, string interstitialPlacement, string rewardedPlacement) {
			this.interstitialPlacement = interstitialPlacement;
			this.rewardedPlacement = rewardedPlacement;

			Log("Initialized");
		}

		public bool IsInitialized() {
			return true;
		}

		public void SetStatus(bool enabled) {
			isEnabled = enabled;
		}


		//  Interstitial

		public event Action<string, AdResult> OnInterstitialShowEvent;

		public bool IsInterstitialReady() {
			if (!isEnabled) return false;

			return true;
		}

		public void ShowInterstitial() {
			if (isEnabled && IsInterstitialReady()) {
				Log("ShowInterstitial");

				int rnd = UnityEngine.Random.Range(0, 100);

				if (rnd < 80) {
					HandleInterstitialShowResult(AdResult.CLOSE);
				} else if (rnd < 95) {
					HandleInterstitialShowResult(AdResult.CLOSE);
				} else {
					HandleInterstitialShowResult(AdResult.ERROR);
				}
			}
		}

		//  Rewarded

		public event Action<string, string, AdResult> OnRewardedShowEvent;

		public bool IsRewardedReady() {
			if (!isEnabled) return false;

			return true;
		}

		public void ShowRewarded(string from) {
			if (isEnabled && IsRewardedReady()) {
				rewardedShowFrom = from;
				Log(string.Format("ShowRewarded - from : {0}", from));

				int rnd = UnityEngine.Random.Range(0, 100);

				if (rnd < 80) {
					HandleRewardedShowResult(AdResult.REWARD);
				} else if (rnd < 95) {
					HandleRewardedShowResult(AdResult.CLOSE);
				} else {
					HandleRewardedShowResult(AdResult.ERROR);
				}
			}
		}

		private void HandleInterstitialShowResult(AdResult result) {
			Log(string.Format("HandleInterstitialShowResult: {0}", result));
			FireInterstitialShowEvent(result);
		}

		private void FireInterstitialShowEvent(AdResult result) {
			OnInterstitialShowEvent?.Invoke(interstitialPlacement, result);
		}


		private void HandleRewardedShowResult(AdResult result) {
			Log(string.Format("HandleRewardedShowResult: {0}", result));
			FireRewardedShowEvent(result);
		}

		private void FireRewardedShowEvent(AdResult result) {
			OnRewardedShowEvent?.Invoke(rewardedPlacement, rewardedShowFrom, result);
		}

		private void Log(string log) {
#if LOG_UNITYADS_ADMANAGER
            Debug.Log("<color=lime>" + log + "</color>");
#endif
		}
	}
}
#endregion
