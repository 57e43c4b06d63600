// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): design events and custom dimensions are printed and kept in GameAnalytics.Sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        public static readonly List<string> Sent = new List<string>();

        /// <summary>
        /// Only logs here. The real GameAnalytics.Initialize reads the project's settings and
        /// starts a session.
        /// </summary>
        public static void Initialize() => Log("Initialize");

        public static void NewDesignEvent(string eventName) => Log("NewDesignEvent " + eventName);

        public static void NewDesignEvent(string eventName, float eventValue) =>
            Log("NewDesignEvent " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));

        public static void SetCustomDimension01(string customDimension) => Log("SetCustomDimension01 " + customDimension);

        public static void SetCustomDimension02(string customDimension) => Log("SetCustomDimension02 " + customDimension);

        public static void SetCustomDimension03(string customDimension) => Log("SetCustomDimension03 " + customDimension);

        private static void Log(string line)
        {
            Sent.Add(line);
            Console.WriteLine("[GameAnalytics] " + line);
        }
    }
}
