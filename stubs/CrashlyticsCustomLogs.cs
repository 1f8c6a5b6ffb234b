// Stand-in for the crash-reporting service: each custom log is written through the Debugger.
using System;
using JellyTools;

namespace PirateKings.Assets.Scripts.Debug.CrashlyticsCustomLogs
{
    public static class CrashlyticsCustomLogsManager
    {
        public static void LogBillingError(string key, string message)
        {
            Log("BillingError", key, message);
        }

        public static void LogBillingVerificationError(string key, string message)
        {
            Log("BillingVerificationError", key, message);
        }

        public static void LogBillingVerificationFailed(string key, string message)
        {
            Log("BillingVerificationFailed", key, message);
        }

        private static void Log(string channel, string key, string message)
        {
            Debugger.Log(String.Format("[CRASHLYTICS {0}] {1}: {2}", channel, key, message), Debugger.LogLevelType.Warning);
        }
    }
}
