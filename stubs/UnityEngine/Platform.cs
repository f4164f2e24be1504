// Stands in for the Unity engine (UnityEngine): the device, the player's data folders, logging, saved
// preferences, pointer input and the camera.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer,
    }

    public enum SystemLanguage
    {
        Arabic,
        Chinese,
        English,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here, where Unity reports the real screen or window size.
        /// </summary>
        public static int width => 720;

        public static int height => 1280;

        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed here, unlike Unity, which gives the version set in the player settings.
        /// </summary>
        public static string version => "1.0";

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Follows LANG: ar is Arabic, zh Chinese, anything else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Unity takes the language from the operating system's setting, not from an
                // environment variable.
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                if (lang.StartsWith("ar")) return SystemLanguage.Arabic;
                if (lang.StartsWith("zh")) return SystemLanguage.Chinese;
                return SystemLanguage.English;
            }
        }

        /// <summary>$GAME_DATA_DIR when set, else a folder under the user's data folder.</summary>
        private static string DataFolder(string _name)
        {
            string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(root)) root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
            string path = Path.Combine(root, _name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath => DataFolder("persistent");

        public static string temporaryCachePath => DataFolder("cache");

        public static string streamingAssetsPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Only prints the URL, where Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string _url) => Console.WriteLine("OpenURL " + _url);
    }

    public static class Debug
    {
        public static void Log(object _message) => Console.WriteLine(_message);

        public static void LogError(object _message) => Console.WriteLine("Error: " + _message);

        public static void LogException(Exception _e) => Console.WriteLine("Exception: " + _e);
    }

    /// <summary>Kept in a file under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_kValues;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_kValues != null) return s_kValues;
                s_kValues = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return s_kValues;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string value = Uri.UnescapeDataString(parts[2]);
                    s_kValues[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(value)
                        : parts[0] == "f" ? (object)float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : value;
                }
                return s_kValues;
            }
        }

        /// <summary>
        /// Unity keeps set values in memory and writes them on PlayerPrefs.Save or on quit; this
        /// stub has no Save.
        /// </summary>
        private static void Set(string _key, object _value)
        {
            Values[_key] = _value;
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
                lines.Add(kind + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(value));
            }
            File.WriteAllLines(FilePath, lines);
        }

        private static T Get<T>(string _key, T _default) => Values.TryGetValue(_key, out object v) && v is T t ? t : _default;

        public static bool HasKey(string _key) => Values.ContainsKey(_key);

        public static void SetInt(string _key, int _value) => Set(_key, _value);

        public static void SetFloat(string _key, float _value) => Set(_key, _value);

        public static void SetString(string _key, string _value) => Set(_key, _value ?? string.Empty);

        public static int GetInt(string _key, int _default = 0) => Get(_key, _default);

        public static float GetFloat(string _key, float _default = 0) => Get(_key, _default);

        public static string GetString(string _key, string _default = "") => Get(_key, _default);
    }

    public struct Touch
    {
        public int fingerId;
    }

    /// <summary>The mouse pointer; the host presses and releases it (SimulatePointer). Down and up last one frame.</summary>
    public static class Input
    {
        private static bool s_bDown, s_bHeld, s_bUp;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Always zero here, so no touch input ever arrives, unlike Unity on a touch screen.
        /// </summary>
        public static int touchCount => 0;

        public static Touch GetTouch(int _index) => new Touch { fingerId = _index };

        public static bool GetMouseButtonDown(int _button) => _button == 0 && s_bDown;

        public static bool GetMouseButton(int _button) => _button == 0 && s_bHeld;

        public static bool GetMouseButtonUp(int _button) => _button == 0 && s_bUp;

        /// <summary>Not in Unity: the host's pointer, at screen pixels.</summary>
        public static void SimulatePointer(float _x, float _y, bool _pressed)
        {
            mousePosition = new Vector3(_x, _y, 0);
            if (_pressed && !s_bHeld) s_bDown = true;
            if (!_pressed && s_bHeld) s_bUp = true;
            s_bHeld = _pressed;
        }

        internal static void EndFrame()
        {
            s_bDown = false;
            s_bUp = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first active camera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    var camera = go.GetComponent<Camera>();
                    // Unity's Camera.main also requires the MainCamera tag; no tag is checked
                    // here.
                    if (camera != null && camera.isActiveAndEnabled) return camera;
                }
                return null;
            }
        }

        /// <summary>Maps screen pixels onto the orthographic view, which is orthographicSize * 2 units tall.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 _screen)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (_screen.x - Screen.width / 2f) * unitsPerPixel,
                               centre.y + (_screen.y - Screen.height / 2f) * unitsPerPixel, centre.z + _screen.z);
        }
    }
}
