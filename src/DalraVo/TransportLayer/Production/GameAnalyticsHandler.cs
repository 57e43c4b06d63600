/*
 * Sends design events and custom dimensions to GameAnalytics through its static API. Initialize
 * must run first: it places a new GameObject carrying the GameAnalytics component in the scene and
 * then initializes the SDK. There is no initialized flag here, so every call goes straight to the
 * SDK.
 */
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;

namespace DalraVo.TransportLayer.Production
{
    public class GameAnalyticsHandler
    {
        public void Initialize()
        {
            // The component is added before GameAnalytics.Initialize is called; each call to
            // Initialize creates another such object.
            CreateGameAnalyticsObject();
            GameAnalytics.Initialize();
        }

        private void CreateGameAnalyticsObject()
        {
            GameObject gameAnalyticsObj = new GameObject("GameAnalytics");
            gameAnalyticsObj.AddComponent<GameAnalytics>();
        }

        public void SendEvent(string eventName)
        {
            GameAnalytics.NewDesignEvent(eventName);
        }

        public void SendEvent(string eventName, float value)
        {
            GameAnalytics.NewDesignEvent(eventName, value);
        }

        /// <summary>
        /// Picks the key whose value is the largest threshold not above value, assuming ascending
        /// enumeration order. With {"low":0, "mid":10, "high":50}: 60 selects "high", 25 stops at i
        /// = 2 and selects "mid", -5 stops at i = 0 and sets nothing. An empty dictionary throws at
        /// ElementAt(-1).
        /// </summary>
        public void SetCustomDimension01(int value, Dictionary<string, int> dimension)
        {
            if (value >= dimension.Values.ElementAt(dimension.Count - 1))
            {
                GameAnalytics.SetCustomDimension01(dimension.Keys.ElementAt(dimension.Count - 1));
            }
            else
            {
                for (int i = 0; i < dimension.Count; i++)
                {
                    if (value < dimension.Values.ElementAt(i))
                    {
                        if (i > 0)
                        {
                            GameAnalytics.SetCustomDimension01(dimension.Keys.ElementAt(i - 1));
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same threshold lookup as SetCustomDimension01, writing to the second custom dimension
        /// slot.
        /// </summary>
        public void SetCustomDimension02(int value, Dictionary<string, int> dimension)
        {
            if (value >= dimension.Values.ElementAt(dimension.Count - 1))
            {
                GameAnalytics.SetCustomDimension02(dimension.Keys.ElementAt(dimension.Count - 1));
            }
            else
            {
                for (int i = 0; i < dimension.Count; i++)
                {
                    if (value < dimension.Values.ElementAt(i))
                    {
                        if (i > 0)
                        {
                            GameAnalytics.SetCustomDimension02(dimension.Keys.ElementAt(i - 1));
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same threshold lookup as SetCustomDimension01, writing to the third custom dimension
        /// slot.
        /// </summary>
        public void SetCustomDimension03(int value, Dictionary<string, int> dimension)
        {
            if (value >= dimension.Values.ElementAt(dimension.Count - 1))
            {
                GameAnalytics.SetCustomDimension03(dimension.Keys.ElementAt(dimension.Count - 1));
            }
            else
            {
                for (int i = 0; i < dimension.Count; i++)
                {
                    if (value < dimension.Values.ElementAt(i))
                    {
                        if (i > 0)
                        {
                            GameAnalytics.SetCustomDimension03(dimension.Keys.ElementAt(i - 1));
                        }
                        break;
                    }
                }
            }
        }
    }
}
