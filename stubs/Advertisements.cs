// Stand-in for Unity's ads service (no ad network here): ready once initialised; every ad shown plays to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get; set; }
        public static bool isInitialized { get; private set; }

        static Advertisement()
        {
            Clear();
            Engine.Resetting += Clear;
        }

        static void Clear()
        {
            isSupported = true;
            isInitialized = false;
        }

        public static void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
            Engine.Report(string.Format("[ad] initialised for {0}{1}", appId, testMode ? " (test mode)" : ""));
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            // Failed comes only from a call before Initialize. Unity's real Show can also report
            // Skipped, which this stub never gives.
            ShowResult result = IsReady() ? ShowResult.Finished : ShowResult.Failed;
            Engine.Report(result == ShowResult.Finished ? "[ad] " + zoneId + " played to the end" : "[ad] " + zoneId + " not ready");
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
