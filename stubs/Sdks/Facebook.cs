// Stand-in for the Facebook SDK (Facebook.Unity.FB): init, app activation and app events are printed and kept in FB.Sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static readonly List<string> Sent = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            // Init succeeds at once and runs onInitComplete before returning, whereas the Facebook
            // SDK finishes initializing asynchronously.
            IsInitialized = true;
            Log("Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Log("ActivateApp");

        public static void LogAppEvent(string eventName, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Log("LogAppEvent " + eventName
                + (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "")
                + (parameters == null ? "" : string.Concat(parameters.Select(p => " " + p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)))));

        private static void Log(string line)
        {
            Sent.Add(line);
            Console.WriteLine("[Facebook] " + line);
        }
    }
}
