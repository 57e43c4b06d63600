/*
 * Shows Unity Ads interstitial and rewarded placements through the Monetization API and reports
 * each step as an analytics event and as C# events. Initialize stores the two placement ids and
 * starts the SDK. SetStatus(true) must also be called, since isEnabled starts false and every
 * readiness check requires it. A Show call fetches the placement content, sends a start event and
 * passes a result handler to Show. That handler maps the ShowResult to an AdResult, sends a show
 * event and raises OnInterstitialShowEvent or OnRewardedShowEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Monetization;

namespace DalraVo.TransportLayer.Production
{
    public class UnityAdsManager : IUnityAdsManager
    {
        public event Action<string, AdResult> OnInterstitialShowEvent;

        /// <summary>
        /// Arguments are the rewarded placement id, the origin the caller passed to ShowRewarded,
        /// and the result.
        /// </summary>
        public event Action<string, string, AdResult> OnRewardedShowEvent;

        private string interstitialPlacement;

        private string rewardedPlacement;

        private bool isEnabled;

        /// <summary>
        /// Holds the origin of the most recent ShowRewarded call until its result callback reports
        /// it; a later call overwrites it.
        /// </summary>
        private string rewardedShowFrom;

        public void Initialize(string gameId, string interstitialPlacement, string rewardedPlacement)
        {
            // Initialization state comes from the SDK itself, so this guard keeps no flag of its
            // own.
            if (IsInitialized() == false)
            {
                this.interstitialPlacement = interstitialPlacement;
                this.rewardedPlacement = rewardedPlacement;

                // On an unsupported platform the placements are still stored but the SDK is never
                // started, so IsInitialized stays false and no ad reports ready.
                if (Monetization.isSupported)
                {
                    // For placement load state
                    Monetization.onPlacementContentStateChange += Monetization_OnPlacementContentStateChange;

                    try
                    {
                        // Exceptions from SDK start-up are logged as warnings and do not reach the
                        // caller.
                        Monetization.Initialize(gameId, testMode: false);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }
            }
            else
            {
                Debug.LogWarning("UnityAdsManager is already initialized");
            }
        }

        public bool IsInitialized()
        {
            return Monetization.isInitialized;
        }

        public void SetStatus(bool enabled)
        {
            isEnabled = enabled;
        }

        /// <summary>
        /// Interstitial
        /// </summary>
        public bool IsInterstitialReady()
        {
            return isEnabled && IsInitialized() && Monetization.IsReady(interstitialPlacement);
        }

        public void ShowInterstitial()
        {
            if (isEnabled && IsInterstitialReady())
            {
                Log("InterstitialStart");
                ShowAdPlacementContent ad = null;
                ad = Monetization.GetPlacementContent(interstitialPlacement) as ShowAdPlacementContent;
                // If the placement content is missing or is not a ShowAdPlacementContent, nothing
                // is shown and no start event is sent.
                if (ad != null)
                {
                    // With SendAnalyticEvent's suffix, this goes out as AD_INT_START_UnityAds.
                    SendAnalyticEvent(AdAnalyticEvents.AD_INT_START.ToString());
                    ad.Show(HandleInterstitialShowResult);
                }
            }
        }

        /// <summary>
        /// Rewarded
        /// </summary>
        public bool IsRewardedReady()
        {
            return isEnabled && IsInitialized() && Monetization.IsReady(rewardedPlacement);
        }

        public void ShowRewarded(string from)
        {
            if (isEnabled && IsRewardedReady())
            {
                rewardedShowFrom = from;
                Log("RewardedStart");
                ShowAdPlacementContent ad = null;
                ad = Monetization.GetPlacementContent(rewardedPlacement) as ShowAdPlacementContent;
                if (ad != null)
                {
                    SendAnalyticEvent(AdAnalyticEvents.AD_REW_START.ToString());
                    ad.Show(HandleRewardedShowResult);
                }
            }
        }

        /// <summary>
        /// Only logs load outcomes. States other than Ready and NoFill, and placements other than
        /// the two stored ids, are ignored.
        /// </summary>
        private void Monetization_OnPlacementContentStateChange(object sender, PlacementContentStateChangeEventArgs e)
        {
            if (e.placementId.Equals(interstitialPlacement))
            {
                if (e.placementContent.state == PlacementContentState.Ready)
                {
                    Log(string.Format("OnInterstitialLoadedEvent"));
                }
                else if (e.placementContent.state == PlacementContentState.NoFill)
                {
                    Log(string.Format("OnInterstitialLoadFailedEvent"));
                }
            }
            else if (e.placementId.Equals(rewardedPlacement))
            {
                if (e.placementContent.state == PlacementContentState.Ready)
                {
                    Log(string.Format("OnRewardedLoadedEvent"));
                }
                else if (e.placementContent.state == PlacementContentState.NoFill)
                {
                    Log(string.Format("OnRewardedLoadFailedEvent"));
                }
            }
        }

        private void FireInterstitialRequestEvent(AdRequestStatus status)
        {
            // Builds names such as AD_INT_REQ_ followed by the formatted status.
            SendAnalyticEvent(string.Format("{0}_{1}", AdAnalyticEvents.AD_INT_REQ.ToString(), status));
        }

        private void HandleInterstitialShowResult(ShowResult result)
        {
            Log(string.Format("HandleInterstitialShowResult: {0}", result));
            // Any result other than Failed, including a finished or skipped ad, counts as CLOSE
            // for an interstitial.
            if (result == ShowResult.Failed)
            {
                FireInterstitialShowEvent(AdResult.ERROR);
            }
            else
            {
                FireInterstitialShowEvent(AdResult.CLOSE);
            }
        }

        private void FireInterstitialShowEvent(AdResult result)
        {
            SendAnalyticEvent(string.Format("{0}_{1}", AdAnalyticEvents.AD_INT_SHOW.ToString(), result));

            if (OnInterstitialShowEvent != null)
            {
                OnInterstitialShowEvent(interstitialPlacement, result);
            }
        }

        private void FireRewardedRequestEvent(AdRequestStatus status)
        {
            SendAnalyticEvent(string.Format("{0}_{1}", AdAnalyticEvents.AD_REW_REQ.ToString(), status));
        }

        private void HandleRewardedShowResult(ShowResult result)
        {
            Log(string.Format("HandleRewardedShowResult: {0}", result));
            // Only a Finished rewarded ad yields REWARD. A skipped one yields CLOSE and a failed
            // one yields ERROR.
            if (result == ShowResult.Failed)
            {
                FireRewardedShowEvent(AdResult.ERROR);
            }
            else if (result == ShowResult.Finished)
            {
                FireRewardedShowEvent(AdResult.REWARD);
            }
            else
            {
                FireRewardedShowEvent(AdResult.CLOSE);
            }
        }

        private void FireRewardedShowEvent(AdResult result)
        {
            // For a finished ad this sends AD_REW_SHOW_REWARD, which SendAnalyticEvent turns into
            // AD_REW_SHOW_REWARD_UnityAds.
            SendAnalyticEvent(string.Format("{0}_{1}", AdAnalyticEvents.AD_REW_SHOW.ToString(), result));

            if (OnRewardedShowEvent != null)
            {
                OnRewardedShowEvent(rewardedPlacement, rewardedShowFrom, result);
            }
        }

        /// <summary>
        /// Unity Ads Analytic: sends the event name suffixed with "_UnityAds"
        /// to GameAnalytics, Firebase and Facebook.
        /// </summary>
        public void SendAnalyticEvent(string eventName)
        {
            try
            {
                // Any exception thrown while sending is caught and logged here, so the ad start or
                // result handling that called this continues.
                TransportLayer.AnalyticManager.SendEvent(string.Format("{0}_{1}", eventName, "UnityAds"), AnalyticPlatform.GameAnalytics, AnalyticPlatform.Firebase, AnalyticPlatform.Facebook);
            }
            catch (Exception)
            {
                Debug.Log("Send Analytic exception - AdManager");
            }
        }

        private void Log(string log)
        {
            // Debug output appears only when TransportLayer.IsDebugMode is set.
            if (TransportLayer.IsDebugMode)
            {
                Debug.Log(log);
            }
        }
    }
}
