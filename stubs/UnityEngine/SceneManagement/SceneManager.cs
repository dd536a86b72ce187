// Stand-in for UnityEngine.SceneManagement: scenes are built by builders the host registered
// (TestLoop.RegisterScene); a load happens at the end of the current frame, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;

        internal Scene(string name) { m_Name = name; }

        public string name { get { return m_Name ?? ""; } }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string current;
        static string pending;

        public static Scene GetActiveScene() { return new Scene(current); }

        public static void LoadScene(string sceneName)
        {
            if (builders.ContainsKey(sceneName)) pending = sceneName;
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
        }

        internal static void Register(string name, Action build) { builders[name] = build; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            LoadNow(name);
        }

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones), then runs the builder; the new objects
        /// get Awake and OnEnable once it is done, with their fields already set.</summary>
        internal static void LoadNow(string name)
        {
            Engine.DestroyRoots(true);
            current = name;
            Engine.Build(builders[name]);
        }

        internal static void Reset()
        {
            pending = null;
            current = null;
        }
    }
}
