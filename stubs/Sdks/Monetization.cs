// Stand-in for the Unity Ads SDK (UnityEngine.Monetization): placements turn Ready when first asked about after Initialize; Show calls back at once with Finished; calls are printed and kept in Monetization.Sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
    public enum PlacementContentState
    {
        Ready,
        NotReady,
        Disabled,
        Waiting,
        NoFill
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent
    {
        public string placementId;

        public PlacementContentState state = PlacementContentState.NotReady;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback finishCallback = null)
        {
            Monetization.Log("Show " + placementId + " Finished");
            // Calls back at once with Finished and shows nothing; the Unity Ads SDK calls back
            // only after the ad closes and can report Skipped or Failed.
            finishCallback?.Invoke(ShowResult.Finished);
        }
    }

    public class PlacementContentStateChangeEventArgs : EventArgs
    {
        public string placementId;
        public PlacementContent placementContent;
        public PlacementContentState previousState;
        public PlacementContentState newState;
    }

    public static class Monetization
    {
        public static readonly List<string> Sent = new List<string>();

        private static readonly Dictionary<string, ShowAdPlacementContent> placements = new Dictionary<string, ShowAdPlacementContent>();

        public static event EventHandler<PlacementContentStateChangeEventArgs> onPlacementContentStateChange;

        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Log("Initialize " + gameId + " testMode=" + testMode);
        }

        public static bool IsReady(string placementId)
        {
            bool ready = Placement(placementId)?.state == PlacementContentState.Ready;
            Log("IsReady " + placementId + " " + ready);
            return ready;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            Log("GetPlacementContent " + placementId);
            return Placement(placementId);
        }

        private static ShowAdPlacementContent Placement(string placementId)
        {
            if (!isInitialized || placementId == null)
            {
                return null;
            }
            if (!placements.TryGetValue(placementId, out ShowAdPlacementContent content))
            {
                // A placement turns Ready the first time it is asked about, with no ad loaded; in
                // Unity Ads a placement becomes ready only once its content has downloaded.
                content = placements[placementId] = new ShowAdPlacementContent { placementId = placementId, state = PlacementContentState.Ready };
                onPlacementContentStateChange?.Invoke(null, new PlacementContentStateChangeEventArgs
                {
                    placementId = placementId,
                    placementContent = content,
                    previousState = PlacementContentState.NotReady,
                    newState = PlacementContentState.Ready
                });
            }
            return content;
        }

        internal static void Log(string line)
        {
            Sent.Add(line);
            Console.WriteLine("[UnityAds] " + line);
        }
    }
}
