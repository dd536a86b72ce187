// Stand-in only (no Unity counterpart): the entry the host and the tests use to run frames,
// build scenes, register resources and feed input. Never called from the game's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class TestLoop
    {
        internal static readonly List<string> errors = new List<string>();

        /// <summary>Every Debug.LogError / LogException text since the last Reset.</summary>
        public static IReadOnlyList<string> Errors { get { return errors; } }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>One frame of 1/30 s (times Time.timeScale): fixed steps with physics, Start, Update, Invoke,
        /// coroutines, LateUpdate, destruction, end of frame, then a pending scene load.</summary>
        public static void Step() { Engine.Frame(); }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Runs frames until the simulated time has advanced by the given seconds (at least one frame).</summary>
        public static void StepSeconds(float seconds)
        {
            double end = Time.realtimeSinceStartup + seconds - 1e-6;
            do Engine.Frame(); while (Time.realtimeSinceStartup < end);
        }

        public static void RegisterScene(string name, Action build) { SceneManagement.SceneManager.Register(name, build); }

        /// <summary>Loads a registered scene now (the first scene, or a test's own switch).</summary>
        public static void LoadScene(string name) { SceneManagement.SceneManager.LoadNow(name); }

        /// <summary>What Resources.Load(path) returns (a prefab GameObject, or any asset); for a component type, the prefab's component.</summary>
        public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; }

        /// <summary>The touch / left mouse button at a screen position; read from the next frame on.</summary>
        public static void SetPointer(Vector2 screenPosition, bool down) { Input.SetPointer(screenPosition, down); }

        public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }

        /// <summary>The key is down for the next frame only (KeyCode.Escape is the device's back key).</summary>
        public static void PressKey(KeyCode key) { Input.Tap(key); }

        /// <summary>Destroys every object, clears frames, time, input, resources, scenes and errors;
        /// saves and forgets PlayerPrefs so the next use reads the (UNITY_PLAYERPREFS) file again; reseeds Random with 0.</summary>
        public static void Reset()
        {
            Engine.Clear();
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Clear();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Unload();
            Random.InitState(0);
            errors.Clear();
            QuitRequested = false;
        }
    }
}
