/*
 * Wraps the AppsFlyer SDK. Initialize creates a callback GameObject, hands the SDK key and app
 * identifier to AppsFlyer, and raises OnInitialized. The other methods pass straight through to
 * AppsFlyer without checking whether Initialize has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace DalraVo.TransportLayer.Production
{
    public class AppTrackingManager : IAppTrackingManager
    {
        /// <summary>
        /// Raised synchronously inside the first Initialize call, so handlers must be attached
        /// before that call; a repeat Initialize does not raise it again.
        /// </summary>
        public event Action OnInitialized;

        private bool isInitialized;

        public void Initialize(AppTrackingManagerConfig appTrackingManagerConfig)
        {
            if (!isInitialized)
            {
                // The object's name must match the string passed to AppsFlyer.init below, which
                // tells the SDK where to deliver its callbacks.
                var appsFlyerTrackerCallbacks = new GameObject("AppsFlyerTrackerCallbacks");
                appsFlyerTrackerCallbacks.AddComponent<AppsFlyerTrackerCallbacks>();

                AppsFlyer.setAppsFlyerKey(appTrackingManagerConfig.sdkKey);
                AppsFlyer.setAppID(Application.identifier);
                AppsFlyer.init(appTrackingManagerConfig.sdkKey, "AppsFlyerTrackerCallbacks");

                isInitialized = true;
                if (OnInitialized != null)
                {
                    OnInitialized();
                }
            }
            else
            {
                Debug.Log("SDK initialized already.");
            }
        }

        public bool IsInitialized()
        {
            return isInitialized;
        }

        public void SetIsDebug(bool isDebug)
        {
            AppsFlyer.setIsDebug(isDebug);
        }
        public void GetConversionData()
        {
            AppsFlyer.getConversionData();
        }

        public void TrackEvent(string eventName, string eventValue)
        {
            // With debug mode on, an event "purchase" with value "1" logs "purchase-1".
            Log(string.Format("{0}-{1}", eventName, eventValue));
            AppsFlyer.trackEvent(eventName, eventValue);
        }

        public void TrackRichEvent(string eventName, Dictionary<string, string> eventValues)
        {
            Log(string.Format("{0}", eventName));
            AppsFlyer.trackRichEvent(eventName, eventValues);
        }

        public void SetDeviceTrackingDisabled(bool isDisabled)
        {
            AppsFlyer.setDeviceTrackingDisabled(isDisabled);
        }

        public void StopTracking(bool isStopTracking)
        {
            AppsFlyer.stopTracking(isStopTracking);
        }

        private void Log(string log)
        {
            if (TransportLayer.IsDebugMode)
            {
                Debug.Log(log);
            }
        }
    }
}
