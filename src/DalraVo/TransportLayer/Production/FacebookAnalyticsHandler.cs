using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace DalraVo.TransportLayer.Production
{
    public class FacebookAnalyticsHandler
    {
        public void Initialize()
        {
            // Init the SDK if not initialized.
            if (!FB.IsInitialized)
                FB.Init(InitCallback);
            else
                FB.ActivateApp(); // SDK is already initialized, just signal an app activation App Event.
        }

        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp(); // SDK initialized, signal an app activation App Event
            }
            else
            {
                Debug.LogWarning("Failed to Initialize the Facebook SDK");
            }
        }

        public void SendEvent(string eventName)
        {
            if (FB.IsInitialized)
            {
                FB.LogAppEvent(eventName);
            }
            else
            {
                Debug.LogWarning("Facebook Analytics not initialized");
            }
        }

        public void SendEvent(string label, Dictionary<string, object> parameters, float? value = default(float?))
        {
            if (FB.IsInitialized)
            {
                FB.LogAppEvent(
                    eventName: label,
                    valueToSum: value,
                    parameters: parameters
                );
            }
            else
            {
                Debug.LogWarning("Facebook Analytics not initialized");
            }
        }

        public void OnApplicationPause(bool paused)
        {
            // Check the pauseStatus to see if we are in the foreground
            // or background
            if (!paused)
            {
                //app resume
                if (!FB.IsInitialized)
                {
                    // Init the Facebook SDK
                    FB.Init(InitCallback);
                }
                else
                {
                    // Already initialized, signal an app activation App Event
                    FB.ActivateApp();
                }
            }
        }
    }
}
