// Stand-in for Unity's engine services: Application, Time, Screen, Input (fed by the host), Debug,
// PlayerPrefs (kept in a plain text file) and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values: always false here, and platform always LinuxPlayer, where Unity reports
        /// where the game really runs.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isLoadingLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = string.Empty;

        // The level is loaded at the end of the frame, as in Unity.
        public static void LoadLevel(string name)
        {
            Host.RequestLoad(name);
        }

        public static void Quit()
        {
            Host.RequestQuit();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }

        /// <summary>
        /// Unsmoothed here: the current frame's deltaTime, where Unity averages it over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub; Unity reports the actual window or display size.
        /// </summary>
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static List<Touch> touchList = new List<Touch>();
        static int nextFinger;
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// An axis the host never set reads 0 here, where Unity throws an ArgumentException for an
        /// axis not defined in the input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>
        /// Only the left button (0) exists here; Unity also reports buttons 1 and 2, which always
        /// read false in this stub.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static int touchCount
        {
            get { return touchList.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }

        internal static void AddTouch(Vector2 position)
        {
            touchList.Add(new Touch { fingerId = nextFinger++, position = position, phase = TouchPhase.Began });
        }

        // The newest held finger moves: Moved for this frame, with the move as its delta.
        internal static void MoveTouch(Vector2 position)
        {
            int i = touchList.FindLastIndex(t => t.phase != TouchPhase.Ended);
            if (i < 0)
                return;
            Touch touch = touchList[i];
            touch.deltaPosition = position - touch.position;
            touch.position = position;
            touch.phase = TouchPhase.Moved;
            touchList[i] = touch;
        }

        internal static void ReleaseTouches()
        {
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Ended;
                touchList[i] = t;
            }
        }

        internal static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            mouseDown = pressed && !mouseHeld;
            mouseUp = !pressed && mouseHeld;
            mouseHeld = pressed;
        }

        // After a frame: pressed keys are released, new touches become stationary, ended ones go.
        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToList();
        }

        internal static void Reset()
        {
            keysDown.Clear();
            axes.Clear();
            touchList.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("error: " + message);
        }
    }

    // Kept in a text file, one "key<TAB>value" line each, so that it survives a restart. The file is
    // named by the environment variable PLAYER_PREFS_FILE (default: .tanks-playerprefs in the home folder).
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string Path
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE");
                return string.IsNullOrEmpty(path)
                    ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tanks-playerprefs")
                    : path;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(Path))
                    {
                        foreach (string line in File.ReadAllLines(Path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Writes the whole file on each change, where Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(Path, Values.Select(p => p.Key + "\t" + p.Value));
        }

        static string Get(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(Get(key), out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Each newline becomes a space, since each pair is one line of the file; Unity stores
            // the string unchanged.
            Set(key, value.Replace("\n", " "));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            if (File.Exists(Path))
                File.Delete(Path);
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Host.LoadResource(path);
        }
    }
}
