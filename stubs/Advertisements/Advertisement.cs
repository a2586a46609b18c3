// Stand-in for the Unity Ads service (UnityEngine.Advertisements; plain: initializes at once, every placement is
// ready, Show takes the app away and back and then calls back Finished; members the game calls).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public enum PlacementState
    {
        Ready,
        NotAvailable,
        Disabled,
        Waiting,
        NoFill
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        static Advertisement()
        {
            Engine.OnReset += () => isInitialized = false;
        }

        public static void Initialize(string gameId, bool testMode)
        {
            if (isInitialized)
            {
                return;
            }
            isInitialized = true;
            Debug.Log("[ads] video ads initialized" + (testMode ? " (test mode)" : ""));
        }

        public static PlacementState GetPlacementState(string placementId)
        {
            return isInitialized ? PlacementState.Ready : PlacementState.NotAvailable;
        }

        /// <summary>Plays the video: the app pauses, resumes on the next frame, then the callback gets Finished.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (GetPlacementState(placementId) != PlacementState.Ready)
            {
                Debug.Log("[ads] video " + placementId + " not ready");
                if (showOptions != null && showOptions.resultCallback != null)
                {
                    showOptions.resultCallback(ShowResult.Failed);
                }
                return;
            }
            Debug.Log("[ads] video " + placementId + " shown");
            AdScreen.Show(() =>
            {
                Debug.Log("[ads] video " + placementId + " finished");
                if (showOptions != null && showOptions.resultCallback != null)
                {
                    showOptions.resultCallback(ShowResult.Finished);
                }
            });
        }
    }
}
