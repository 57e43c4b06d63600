/*
 * Fans analytics calls out to GameAnalytics, Facebook and Firebase handlers held in static fields,
 * so every AnalyticManager instance drives the same three handlers. Initialize must run and
 * EnableAnalytics must be called before anything is forwarded, because each send or set method
 * checks both flags and silently drops the call otherwise. Each overload routes to a fixed set of
 * handlers. Name-only events go to the platforms the caller lists, and events with a float value
 * go to GameAnalytics. Parameter dictionaries go to Firebase and Facebook, while dimensions and
 * user properties go to Firebase or GameAnalytics.
 */
using System.Collections.Generic;

namespace DalraVo.TransportLayer.Production
{
    public class AnalyticManager : IAnalyticManager
    {
        public static GameAnalyticsHandler gameAnalyticsHandler = new GameAnalyticsHandler();

        public static FirebaseAnalyticsHandler firebaseAnalyticsHandler = new FirebaseAnalyticsHandler();

        public static FacebookAnalyticsHandler facebookAnalyticsHandler = new FacebookAnalyticsHandler();

        /// <summary>
        /// Starts false, so analytics stay off after Initialize until EnableAnalytics is called.
        /// </summary>
        private bool isEnabled;

        private bool isInitialized;

        public void Initialize()
        {
            gameAnalyticsHandler.Initialize();
            facebookAnalyticsHandler.Initialize();
            firebaseAnalyticsHandler.Initialize();

            // Set once all three Initialize calls return. The Facebook handler may still be
            // finishing its SDK init through a callback, and until then it logs a warning instead
            // of sending.
            isInitialized = true;
        }

        public bool IsInitialized()
        {
            return isInitialized;
        }

        public void EnableAnalytics()
        {
            isEnabled = true;
        }

        public void DisableAnalytics()
        {
            isEnabled = false;
        }

        public bool IsEnabled()
        {
            return isEnabled;
        }

        public void SendEvent(string eventName, params AnalyticPlatform[] platforms)
        {
            if (isEnabled && isInitialized)
            {
                // Each listed platform gets the event once per occurrence, so an empty list sends
                // nothing and a platform listed twice receives the event twice. Values outside the
                // three cases are skipped by the switch.
                foreach (AnalyticPlatform platform in platforms)
                {
                    switch (platform)
                    {
                        case AnalyticPlatform.GameAnalytics:
                            gameAnalyticsHandler.SendEvent(eventName);
                            break;

                        case AnalyticPlatform.Facebook:
                            facebookAnalyticsHandler.SendEvent(eventName);
                            break;

                        case AnalyticPlatform.Firebase:
                            firebaseAnalyticsHandler.SendEvent(eventName);
                            break;
                    }
                }
            }
        }

        public void SendEvent(string eventName, float value)
        {
            if (isEnabled && isInitialized)
            {
                // Only GameAnalytics receives a name plus a plain float value; Firebase and
                // Facebook are not called here.
                gameAnalyticsHandler.SendEvent(eventName, value);
            }
        }

        public void SendEvent(string label, Dictionary<string, object> parameters, float value)
        {
            if (isEnabled && isInitialized)
            {
                firebaseAnalyticsHandler.SendEvent(label, parameters, value);
                // The Facebook handler passes value as valueToSum to FB.LogAppEvent.
                facebookAnalyticsHandler.SendEvent(label, parameters, value);
            }
        }

        public void SendEvent(string label, Dictionary<string, object> parameters)
        {
            if (isEnabled && isInitialized)
            {
                firebaseAnalyticsHandler.SendEvent(label, parameters);
                // This resolves to the Facebook handler's overload with an optional value, so
                // valueToSum is null.
                facebookAnalyticsHandler.SendEvent(label, parameters);
            }
        }

        public void SetCustomDimension(string label, int value, Dictionary<string, int> dimension)
        {
            if (isEnabled && isInitialized)
            {
                firebaseAnalyticsHandler.SetCustomDimension(label, value, dimension);
            }
        }

        public void SetCustomDimension01(int value, Dictionary<string, int> dimension)
        {
            if (isEnabled && isInitialized)
            {
                // The numbered dimension setters all go to GameAnalytics only, while the labelled
                // SetCustomDimension above goes to Firebase only.
                gameAnalyticsHandler.SetCustomDimension01(value, dimension);
            }
        }

        public void SetCustomDimension02(int value, Dictionary<string, int> dimension)
        {
            if (isEnabled && isInitialized)
            {
                gameAnalyticsHandler.SetCustomDimension02(value, dimension);
            }
        }

        public void SetCustomDimension03(int value, Dictionary<string, int> dimension)
        {
            if (isEnabled && isInitialized)
            {
                gameAnalyticsHandler.SetCustomDimension03(value, dimension);
            }
        }

        public void SetUserProperty(string propertyLabel, int value, List<int> valueList)
        {
            if (isEnabled && isInitialized)
            {
                firebaseAnalyticsHandler.SetUserProperty(propertyLabel, value, valueList);
            }
        }

        public void SetUserProperty(string propertyLabel, string value)
        {
            if (isEnabled && isInitialized)
            {
                firebaseAnalyticsHandler.SetUserProperty(propertyLabel, value);
            }
        }

        public void OnApplicationPause(bool paused)
        {
            if (isEnabled && isInitialized)
            {
                // Forwarded only while enabled and initialized. On resume (paused false), the
                // Facebook handler initializes the SDK if needed and otherwise logs an app
                // activation.
                facebookAnalyticsHandler.OnApplicationPause(paused);
            }
        }
    }
}
