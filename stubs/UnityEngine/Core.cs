// Stand-in for the Unity engine: time, input, screen, application, logging, PlayerPrefs, resources,
// settings, JSON, attributes and the yield instructions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1;
        public static float deltaTime { get; internal set; } = Engine.Step;
        public static float unscaledDeltaTime { get; internal set; } = Engine.Step;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return (float)World.time; } }
        public static int frameCount { get { return World.frame; } }
        public static float timeScale { get { return _timeScale; } set { _timeScale = Mathf.Max(0, value); } }
    }

    public enum KeyCode
    {
        None, Escape, Space, Return, Tab, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Mouse0
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked here, so the right and middle buttons, which Unity also
        /// reports, always read false in this stub.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key)) down.Add(key);
            if (!isHeld) held.Remove(key);
        }
        internal static void SetMouse(bool isHeld, Vector3 position)
        {
            mousePosition = position;
            if (isHeld && !mouseHeld) mouseDown = true;
            if (!isHeld && mouseHeld) mouseUp = true;
            mouseHeld = isHeld;
        }
        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = mouseUp = false;
        }
        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, unlike Unity, where these report the current screen
        /// or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string identifier { get { return Engine.Identifier; } }
        public static SystemLanguage systemLanguage
        {
            // Any language but Russian reads as English here, while Unity's enum names many more
            // languages.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
        /// <summary>
        /// Only logged here, whereas Unity opens the URL in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Values by key, kept in a file of lines "kind key value" (i int, f float, s string).</summary>
    public static class PlayerPrefs
    {
        internal static string path = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length < 3) continue;
                string text = Uri.UnescapeDataString(parts[2]);
                switch (parts[0])
                {
                    case "i": values[parts[1]] = int.Parse(text, CultureInfo.InvariantCulture); break;
                    case "f": values[parts[1]] = float.Parse(text, CultureInfo.InvariantCulture); break;
                    default: values[parts[1]] = text; break;
                }
            }
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" +
                Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    /// <summary>Text files under Resources beside the build, and the prefabs the example registers; else null (missing art).</summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (World.prefabs.TryGetValue(path, out Object prefab) && type.IsInstanceOfType(prefab)) return prefab;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class Caching
    {
        /// <summary>
        /// Clears nothing and always reports success, unlike Unity, which deletes the cached asset
        /// bundles.
        /// </summary>
        public static bool ClearCache() { return true; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // System.Text.Json also fills public settable properties, which Unity's JsonUtility
            // leaves untouched.
            return System.Text.Json.JsonSerializer.Deserialize<T>(json, new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class YieldInstruction { }

    /// <summary>Nothing is drawn here, so the end of the frame is taken as the next frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool done; }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Jumps from 0 to 1 here, with none of the in-between values Unity reports while a load is
        /// under way.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
