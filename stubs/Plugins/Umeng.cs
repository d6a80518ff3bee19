// Stands in for the Umeng analytics plug-in. Analytics are not rebuilt: this plain stand-in lets
// the game run, keeps the app key, and writes events only when logging is on.
using System;

namespace Umeng
{
    public static class Analytics
    {
        public static string appKey { get; private set; }
        internal static bool s_log;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Analytics.appKey = appKey; }

        public static void SetLogEnabled(bool enabled) { s_log = enabled; }
    }

    public static class GA
    {
        public static void StartLevel(string level)
        {
            if (Analytics.s_log)
                Console.WriteLine("[umeng] start " + level);
        }

        public static void FinishLevel(string level)
        {
            if (Analytics.s_log)
                Console.WriteLine("[umeng] finish " + level);
        }
    }
}
