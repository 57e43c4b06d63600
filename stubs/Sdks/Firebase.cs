// Stand-in for the Firebase SDK (Firebase.FirebaseApp, Firebase.Analytics): dependencies are always available; events and user properties are printed and kept in FirebaseAnalytics.Sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Analytics.FirebaseAnalytics.Log("CheckAndFixDependenciesAsync Available");
            // Always hands back an already finished task holding Available, so no unavailable
            // branch ever runs; Firebase's real check can report other statuses.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;

        public Parameter(string name, string value) { Name = name; Value = value; }

        public Parameter(string name, long value) { Name = name; Value = value; }

        public Parameter(string name, double value) { Name = name; Value = value; }

        public override string ToString() => Name + "=" + Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<string> Sent = new List<string>();

        public static void LogEvent(string name) => Log("LogEvent " + name);

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Log("LogEvent " + name + string.Concat(parameters.Where(p => p != null).Select(p => " " + p)));

        public static void SetUserProperty(string name, string property) => Log("SetUserProperty " + name + " " + property);

        internal static void Log(string line)
        {
            lock (Sent)
            {
                Sent.Add(line);
            }
            Console.WriteLine("[Firebase] " + line);
        }
    }
}
