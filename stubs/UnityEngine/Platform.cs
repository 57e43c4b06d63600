// Stand-in for the Unity engine's device side: Application, SystemInfo, Screen, Input, Social, Android bridge, RemoteSettings, Event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public const string AdvertisingId = "00000000-dead-beef-0000-000000000001";

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        // The device's part: the platform the game runs on (Android unless a test says otherwise).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        // The device's part: false where it has no advertising id (the request is refused and never answered).
        public static bool AdvertisingIdSupported { get; set; } = true;

        static readonly List<AdvertisingIdentifierCallback> s_AdvertisingIdRequests = new List<AdvertisingIdentifierCallback>();

        /// <summary>
        /// Fixed here; Unity returns the identifier from the player settings.
        /// </summary>
        public static string identifier
        {
            get { return "com.dalravo.dotzio"; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string unityVersion
        {
            get { return "2019.4.0f1"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Settable; Unity's property is read-only and reports the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The URL last passed to OpenURL.
        public static string LastOpenedURL { get; private set; }

        /// <summary>
        /// Only prints and records the URL; nothing is opened.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[Application] OpenURL " + url);
            LastOpenedURL = url;
        }

        // A device answers later: the callback comes at the start of the next frame.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (AdvertisingIdSupported)
            {
                s_AdvertisingIdRequests.Add(delegateMethod);
            }
            return AdvertisingIdSupported;
        }

        internal static void AnswerAdvertisingIdRequests()
        {
            AdvertisingIdentifierCallback[] requests = s_AdvertisingIdRequests.ToArray();
            s_AdvertisingIdRequests.Clear();
            foreach (AdvertisingIdentifierCallback request in requests)
            {
                // Always the same fixed id with tracking enabled and no error.
                request(AdvertisingId, true, "");
            }
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            AdvertisingIdSupported = true;
            s_AdvertisingIdRequests.Clear();
            targetFrameRate = -1;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            LastOpenedURL = null;
        }
    }

    /// <summary>
    /// Fixed strings; Unity reads these from the device.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return "5f2a0c1e9b7d4a63a8e1c0d2b4f6e8a1"; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 10 / API-29"; }
        }

        public static string deviceModel
        {
            get { return "Stand-in Phone"; }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        /// <summary>
        /// Applies at once and ignores fullscreen; Unity switches when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            SetResolution(1080, 1920, true);
        }
    }

    public static class Input
    {
        static bool s_Down;
        static int s_DownFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// One while the simulated mouse is held, else zero; no real touches exist here.
        /// </summary>
        public static int touchCount
        {
            get { return s_Down ? 1 : 0; }
        }

        // The host's pointer: held down or not, at a screen position (pixels from the bottom-left).
        public static void SetMouse(bool down, Vector3 position)
        {
            mousePosition = position;
            if (down && !s_Down)
            {
                s_DownFrame = Time.frameCount + 1;
            }
            s_Down = down;
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is simulated; other buttons read false.
            return button == 0 && s_Down;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_DownFrame == Time.frameCount;
        }

        internal static void Reset()
        {
            s_Down = false;
            s_DownFrame = -1;
            mousePosition = Vector3.zero;
        }
    }

    public static class Social
    {
        /// <summary>
        /// Only prints; no leaderboard UI is shown.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[Social] ShowLeaderboardUI");
        }
    }

    public class AndroidJavaObject
    {
        protected readonly string m_ClassName;

        /// <summary>
        /// Creates no Java object; the arguments are ignored and only the class name is kept.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        /// <summary>
        /// Records and prints the call; no Java method runs.
        /// </summary>
        public void CallStatic(string methodName, params object[] args)
        {
            string call = m_ClassName + "." + methodName + "(" + string.Join(", ", args.Select(Describe)) + ")";
            AndroidJavaClass.Calls.Add(call);
            Console.WriteLine("[Android] " + call);
        }

        /// <summary>
        /// Reads no Java field: AndroidJavaObject types get a new proxy named class.field, other
        /// types their default.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
            {
                return (T)(object)new AndroidJavaObject(m_ClassName + "." + fieldName);
            }
            return default;
        }

        static string Describe(object arg)
        {
            switch (arg)
            {
                case null:
                    return "null";
                case AndroidJavaObject o:
                    return o.m_ClassName;
                case string s when s.Length > 64:
                    return "\"" + s.Substring(0, 24) + "...\" (" + s.Length + " chars)";
                case string s:
                    return "\"" + s + "\"";
                default:
                    return arg.ToString();
            }
        }

        public override string ToString()
        {
            return m_ClassName;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        // Every call made through the bridge, as "<class>.<method>(args...)".
        public static readonly List<string> Calls = new List<string>();

        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // Values from the JSON object in the file named by env STUBS_REMOTE_SETTINGS, read at first use and on ForceUpdate.
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        static Dictionary<string, JsonElement> s_Values;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                {
                    Load();
                }
                return s_Values;
            }
        }

        static void Load()
        {
            s_Values = new Dictionary<string, JsonElement>();
            string path = Environment.GetEnvironmentVariable("STUBS_REMOTE_SETTINGS");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
            foreach (JsonProperty property in doc.RootElement.EnumerateObject())
            {
                s_Values[property.Name] = property.Value.Clone();
            }
        }

        /// <summary>
        /// Reloads and raises Updated within this call; Unity fetches from its server and raises
        /// Updated later.
        /// </summary>
        public static void ForceUpdate()
        {
            Load();
            Updated?.Invoke();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            if (!Values.TryGetValue(key, out JsonElement value))
            {
                return defaultValue;
            }
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement value) && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out int result) ? result : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement value) && value.ValueKind == JsonValueKind.Number ? value.GetSingle() : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            if (!Values.TryGetValue(key, out JsonElement value))
            {
                return defaultValue;
            }
            return value.ValueKind == JsonValueKind.True || (value.ValueKind != JsonValueKind.False && defaultValue);
        }

        internal static void Reset()
        {
            s_Values = null;
            Updated = null;
        }
    }

    // The IMGUI event; nothing raises one here.
    public sealed class Event
    {
        public static Event current
        {
            get { return null; }
        }
    }
}
