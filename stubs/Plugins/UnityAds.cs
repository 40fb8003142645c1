// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements): nothing is shown. Every
// placement is ready once Initialize has been called, and Show then calls the result callback
// with Finished at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            options?.resultCallback?.Invoke(initialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
