// Stand-in for the Unity engine (UnityEngine): time, application, screen, keyboard, saved preferences and logging, driven by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledDelta;

        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime
        {
            get { return Engine.inFixedStep ? fixedDeltaTime : scaledDelta; }
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "";
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;

        public static void LoadLevel(string name)
        {
            LoadLevelAsync(name);
        }

        public static void LoadLevel(int index)
        {
            LoadLevel(Host.scenes[index]);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation { sceneName = name };
            Engine.loads.Add(operation);
            return operation;
        }

        /// <summary>
        /// Nothing is saved here, whereas Unity also writes PlayerPrefs to disk when the
        /// application quits.
        /// </summary>
        public static void Quit()
        {
            Engine.BroadcastAll("OnApplicationQuit", null);
            Host.quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Host.errors.Add(exception.ToString());
        }

        public static void DrawRay(Vector3 start, Vector3 direction)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration)
        {
        }
    }

    /// <summary>
    /// Only a few keys, numbered from 0 in order, so their integer values differ from Unity's
    /// (where Escape is 27) and casts between ints and keys don't match.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        F,
        O,
        Q,
        Y,
        F12
    }

    public static class Input
    {
        internal static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();

        public static bool anyKeyDown
        {
            get { return held.Keys.Any(GetKeyDown); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return held.TryGetValue(key, out frame) && frame == Time.frameCount;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions { get; internal set; }

        public static Resolution currentResolution
        {
            // Always the screen's own size, unlike Unity, which in windowed mode gives the
            // desktop's resolution.
            get { return new Resolution { width = width, height = height }; }
        }

        /// <summary>
        /// Takes effect at once, unlike Unity, which switches when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        /// <summary>
        /// Kept in a tab-separated text file under persistentDataPath, read on first use and again
        /// after Forget, unlike Unity, which uses a platform store such as the registry on Windows.
        /// </summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return values;
            }
        }

        static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        static string Unescape(string text)
        {
            return text.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
        }

        internal static void Forget()
        {
            values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(pair => Escape(pair.Key) + "\t" + Escape(pair.Value)));
        }
    }

    /// The host's part, not Unity's: what the engine does around the scripts (frames, keys, scenes, the monitor).
    public static class Host
    {
        public static Action<string> sceneBuilder;
        public static List<string> scenes = new List<string>();
        public static bool quitRequested;
        public static readonly List<string> errors = new List<string>();

        public static void Reset(string persistentDataPath, int seed = 0)
        {
            Engine.Clear();
            Physics.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            Time.realtimeSinceStartup = 0f;
            Time.scaledDelta = 0f;
            Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.held.Clear();
            Application.persistentDataPath = persistentDataPath;
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
            PlayerPrefs.Forget();
            SetMonitor(1920, 1080, new[] { new Vector2(640, 480), new Vector2(1280, 720), new Vector2(1920, 1080) });
            Screen.fullScreen = true;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Random.InitState(seed);
            sceneBuilder = null;
            scenes = new List<string>();
            quitRequested = false;
            errors.Clear();
        }

        public static void SetMonitor(int width, int height, Vector2[] modes)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.resolutions = modes.Select(m => new Resolution { width = (int)m.x, height = (int)m.y }).ToArray();
        }

        public static void Build(Action build)
        {
            Engine.building++;
            try
            {
                build();
            }
            finally
            {
                Engine.building--;
            }
            if (Engine.building == 0)
            {
                Engine.EndBuild();
            }
        }

        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        public static void Load(string scene)
        {
            Engine.Load(scene);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Engine.Frame(deltaTime);
        }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame(deltaTime);
            }
        }

        public static void Seconds(float seconds, float deltaTime = 1f / 60f)
        {
            Frames(Mathf.RoundToInt(seconds / deltaTime), deltaTime);
        }

        public static void Press(KeyCode key)
        {
            Input.held[key] = Time.frameCount + 1;
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
        }
    }
}
