// Stand-in for Unity (UnityEngine): scenes (SceneManager, AsyncOperation), Input as the host sets
// it, Random, Debug, Application and an in-memory PlayerPrefs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A scene load started by SceneManager.LoadSceneAsync: done at the end of the frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    /// <summary>Input for the current frame, set by the host before Engine.Step.</summary>
    public static class Input
    {
        private static bool mouseDown, mouseUp;
        private static readonly HashSet<string> keysDown = new HashSet<string>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(string name) => keysDown.Contains(name);

        /// <summary>GetMouseButtonDown(0) is true during the next Engine.Step.</summary>
        public static void SimulateMouseDown(Vector3 pos)
        {
            mouseDown = true;
            mousePosition = pos;
        }

        /// <summary>GetMouseButtonUp(0) is true during the next Engine.Step.</summary>
        public static void SimulateMouseUp(Vector3 pos)
        {
            mouseUp = true;
            mousePosition = pos;
        }

        /// <summary>GetKeyDown(key) is true during the next Engine.Step.</summary>
        public static void SimulateKeyDown(string key) => keysDown.Add(key);

        // End of a frame: the per-frame flags go, the mouse position stays.
        internal static void Clear()
        {
            mouseDown = mouseUp = false;
            keysDown.Clear();
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>min (inclusive) to max (exclusive); min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        /// <summary>min to max, both inclusive.</summary>
        public static float Range(float min, float max) =>
            min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1));
    }

    /// <summary>Logs to Console.Out and keeps every line in Logged.</summary>
    public static class Debug
    {
        public static List<string> Logged = new List<string>();

        private static void Write(string line)
        {
            Logged.Add(line);
            Console.Out.WriteLine(line);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));

        /// <summary>One line: the exception's type and message, and where it was thrown.</summary>
        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace?.Split('\n')[0].Trim();
            Write("Exception: " + exception.GetType().Name + ": " + exception.Message + (where != null ? " (" + where + ")" : ""));
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Sets Engine.QuitRequested; the host ends.</summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>Saved settings, kept in memory for the process (Engine.Reset keeps them).</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
        public static void Save() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are build actions that the host registers by name.</summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();
        internal static string activeName = "";

        /// <summary>build makes the scene's objects; nothing wakes until it returns.</summary>
        public static void Register(string name, Action build) => builds[name] = build;

        /// <summary>Loads at once outside a frame (the host's first load); during a frame, at its end.</summary>
        public static void LoadScene(string name)
        {
            if (!Known(name)) return;
            if (Engine.inStep) Engine.pendingScene = name;
            else Engine.LoadNow(name);
        }

        /// <summary>The load completes at the end of the frame; the last request of a frame wins.</summary>
        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!Known(name)) return null;
            var op = new AsyncOperation();
            Engine.pendingOps.Add(op);
            Engine.pendingScene = name;
            return op;
        }

        public static Scene GetActiveScene() => new Scene { name = activeName };

        private static bool Known(string name)
        {
            if (builds.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
            return false;
        }
    }
}

namespace UnityEngine.Networking
{
    // The game's files name this namespace in using lines only.
    internal static class NetworkingPlaceholder { }
}
