// Stand-in for the engine's ads service: ready after Initialize; Show reports Finished at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool isInitialized;
        static Advertisement() => Engine.Resetting += () => isInitialized = false;

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("Ads initialized: " + gameId);
        }

        /// <summary>
        /// placementId is ignored: once Initialize has run, every placement counts as ready.
        /// </summary>
        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Debug.Log("Ad shown: " + placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
