// Stand-in for the JellyTools toolkit, which no registry serves: its extensions, its logger, its
// trace log, and the install-tracking service, which here records what it would report.
using System;
using System.Collections.Generic;

namespace JellyTools.Extensions
{
    public static class Extensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T argument)
        {
            if (action != null)
            {
                action(argument);
            }
        }
    }
}

namespace JellyTools
{
    public static class Debugger
    {
        public enum LogLevelType
        {
            Info,
            Warning,
            Error
        }

        public static void Log(string message, LogLevelType logLevel = LogLevelType.Info)
        {
            if (logLevel == LogLevelType.Error)
            {
                Console.Error.WriteLine(message);
            }
            else
            {
                Console.WriteLine(message);
            }
        }
    }

    public class TraceLogManager
    {
        public void WriteEntry(string entry, string category)
        {
            Debugger.Log(String.Format("[TRACE {0}] {1}", category, entry));
        }
    }

    /// <summary>
    /// Stand-in for the install-tracking service: the price tiers it would report are recorded.
    /// </summary>
    public class UserTrackingManager
    {
        public readonly List<string> ReportedPriceTiers = new List<string>();

        public void ReportInAppPurchase(string priceTier)
        {
            ReportedPriceTiers.Add(priceTier);
        }
    }
}
