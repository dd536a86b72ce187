// Stand-in for UnityEngine: Time (simulated 1/30 s frames), Input (fed by the host), Debug (standard output),
// Application, Screen and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/30 s in this stub, whatever the wall clock does, unlike
        /// Unity, which measures real frame times.
        /// </summary>
        internal const double FrameStep = 1.0 / 30.0;
        static double now, unscaled, fixedNow;
        static float delta, scale = 1f, fixedDelta = 1f / 30f;
        static int frames;
        static bool inFixed;

        public static float deltaTime { get { return inFixed ? fixedDelta : delta; } }
        public static float unscaledDeltaTime { get { return frames == 0 ? 0f : (float)FrameStep; } }
        public static float time { get { return inFixed ? (float)fixedNow : (float)now; } }
        internal static double timeAsDouble { get { return now; } }
        /// <summary>
        /// This advances only by the fixed step on each simulated frame, unlike Unity, where it
        /// follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static int frameCount { get { return frames; } }
        public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance()
        {
            frames++;
            delta = (float)(FrameStep * scale);
            now += FrameStep * scale;
            unscaled += FrameStep;
        }

        internal static bool NextFixedStep()
        {
            if (fixedNow + fixedDelta > now + fixedDelta * 0.01) return false;
            fixedNow += fixedDelta;
            inFixed = true;
            return true;
        }

        internal static void EndFixed() { inFixed = false; }

        internal static void Reset()
        {
            now = unscaled = fixedNow = 0;
            delta = 0f;
            scale = 1f;
            // The default fixed step here is 1/30 s, unlike Unity's 0.02 s.
            fixedDelta = 1f / 30f;
            frames = 0;
            inFixed = false;
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    /// <summary>Fed by the host through TestLoop.SetPointer / SetKey / PressKey; read per frame.</summary>
    public static class Input
    {
        static bool hostDown, curDown, prevDown;
        static Vector2 hostPos, curPos, prevPos;
        static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>(), taps = new HashSet<KeyCode>();
        static HashSet<KeyCode> curKeys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get { return curPos; } }
        /// <summary>
        /// Only button 0 is ever reported as pressed here, unlike Unity, which also tracks the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && curDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && curDown && !prevDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !curDown && prevDown; }
        public static bool GetKey(KeyCode key) { return curKeys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return curKeys.Contains(key) && !prevKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !curKeys.Contains(key) && prevKeys.Contains(key); }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        internal static void SetPointer(Vector2 position, bool down)
        {
            hostPos = position;
            hostDown = down;
        }

        internal static void SetKey(KeyCode key, bool held)
        {
            if (held) hostKeys.Add(key);
            else hostKeys.Remove(key);
        }

        internal static void Tap(KeyCode key) { taps.Add(key); }

        internal static void BeginFrame()
        {
            prevDown = curDown;
            prevPos = curPos;
            curDown = hostDown;
            curPos = hostPos;
            prevKeys = curKeys;
            curKeys = new HashSet<KeyCode>(hostKeys);
            curKeys.UnionWith(taps);
            taps.Clear();
            if (!curDown && !prevDown)
            {
                current = new Touch[0];
                return;
            }
            TouchPhase phase = !prevDown ? TouchPhase.Began : !curDown ? TouchPhase.Ended : curPos != prevPos ? TouchPhase.Moved : TouchPhase.Stationary;
            // The pointer is turned into a single touch whose tapCount is always 1 in this stub,
            // unlike Unity, which counts repeated taps.
            current = new[] { new Touch { position = curPos, deltaPosition = prevDown ? curPos - prevPos : Vector2.zero, phase = phase, tapCount = 1 } };
        }

        internal static void Reset()
        {
            hostDown = curDown = prevDown = false;
            hostKeys.Clear();
            taps.Clear();
            curKeys = new HashSet<KeyCode>();
            prevKeys = new HashSet<KeyCode>();
            current = new Touch[0];
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Error(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogException(Exception exception) { Error(exception.ToString()); }

        public static void Assert(bool condition) { if (!condition) Error("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Error("Assertion failed: " + message); }

        static void Error(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            TestLoop.errors.Add(text);
            Write("Error: ", text);
        }

        static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    /// <summary>An Android device with a network; the data folder comes from UNITY_PERSISTENT_DATA or the temp folder.</summary>
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.weldarix2"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// The URL is only logged in this stub, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            // The program keeps running here and only a flag is set, unlike Unity, where Quit ends
            // the player.
            Debug.Log("Application.Quit");
            TestLoop.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the real
        /// display or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    /// <summary>Kept in the JSON file named by UNITY_PLAYERPREFS when first used (default: unity-playerprefs.json in the temp folder).</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;
        static string storePath;

        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Path.GetTempPath(), "unity-playerprefs.json") : p;
            }
        }

        static Store S
        {
            get
            {
                if (store == null)
                {
                    storePath = FilePath;
                    store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath), Options) : new Store();
                }
                return store;
            }
        }

        public static void SetInt(string key, int value) { DeleteKey(key); S.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); S.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); S.strings[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return S.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return S.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return S.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            S.ints.Remove(key);
            S.floats.Remove(key);
            S.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            S.ints.Clear();
            S.floats.Clear();
            S.strings.Clear();
        }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(S, Options);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(storePath)));
            File.WriteAllText(storePath, json);
        }

        /// <summary>Saves (as on quit) and forgets the loaded values; the next use reads the file again.</summary>
        internal static void Unload()
        {
            if (store != null) Save();
            store = null;
        }
    }
}
