using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds each scene's objects when it is loaded, runs frames of 1/30 s and
/// turns the player's typed commands into input. The tests drive the game through the same class.
/// </summary>
public class Game
{
    static StandInServer server;
    static readonly Vector3 middle = new Vector3(Screen.width / 2, Screen.height / 2, 0);

    public bool Ended { get { return Engine.QuitRequested; } }

    /// <summary>A new start of the program: the world is empty, the saved PlayerPrefs are read and the intro scene is built.</summary>
    public Game(string prefsPath = null)
    {
        Engine.PrefsPath = prefsPath ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        Engine.Reset();
        if (server == null) server = StandInServer.Start();
        DownloadOBB.SourceUrl = server.Url + "AssetBundles/";
        InAppManager.ServerUrl = server.Url;
        DownloadOBB.AssetBundlesInited = false;
        DownloadOBB.CurrentLoadOperation = null;
        DownloadOBB.CurrentLoadSceneOperation = null;
        GameControllers.NextScene = "start";
        Store.AnswerPaid(false);
        Prefabs.Register();
        SceneManager.sceneLoaded -= Scenes.Build;
        SceneManager.sceneLoaded += Scenes.Build;
        SceneManager.LoadScene("intro");
        Engine.Frame();
    }

    /// <summary>Carries out one command line and returns what it prints.</summary>
    public string Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1] : "";
        if (words[0] == "click" || words[0] == "inspect") arg = line.Trim().Substring(words[0].Length).Trim();
        float number = 0;
        if (words.Length > 2) float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        GameObject car = GameObject.FindGameObjectWithTag("Player");
        if ((words[0] == "drive" || words[0] == "crash" || words[0] == "part" || words[0] == "enter" && words.Length < 3 || words[0] == "exit" && words.Length < 3) && car == null)
            return Print("no car");
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(arg));
                return "";
            case "click":
                GameObject target = GameObject.Find(arg);
                if (target == null) return Print("no active object " + arg);
                Engine.Click(target);
                break;
            case "key":
                Engine.SetKey(Key(arg), true);
                Engine.Frame();
                Engine.SetKey(Key(arg), false);
                break;
            case "hold":
                Engine.SetKey(Key(arg), true);
                Engine.Run(number);
                Engine.SetKey(Key(arg), false);
                break;
            case "tap":
                Engine.SetMouse(true, middle);
                Engine.Frame();
                Engine.SetMouse(false, middle);
                break;
            case "drag":
                Engine.SetMouse(true, middle);
                Engine.Frame();
                Engine.SetMouse(true, middle + new Vector3(Number(arg), 0, 0));
                Engine.Frame();
                Engine.SetMouse(false, middle + new Vector3(Number(arg), 0, 0));
                break;
            case "input":
                InputField field = GameObject.Find(arg)?.GetComponent<InputField>();
                if (field != null)
                {
                    field.text = line.Trim().Substring(line.Trim().IndexOf(arg) + arg.Length).Trim();
                    break;
                }
                CrossPlatformInputManager.SetAxis(arg, number);
                if (number != 0) CrossPlatformInputManager.SetButtonDown(arg);
                else CrossPlatformInputManager.SetButtonUp(arg);
                break;
            case "drive":
                car.GetComponent<Rigidbody>().velocity = car.transform.forward * Number(arg);
                break;
            case "crash":
                Engine.Collide(car.GetComponent<Collider>(),
                    GameObject.FindGameObjectWithTag(arg).GetComponent<Collider>(), new Vector3(0, 0, -number), true);
                break;
            case "part":
                Engine.Collide(car.GetComponent<Collider>(), GameObject.FindGameObjectWithTag(arg).GetComponent<Collider>(), Vector3.zero, false);
                break;
            case "enter":
            case "exit":
                GameObject other = words.Length > 2 ? GameObject.Find(words[2]) : car;
                Engine.Trigger(GameObject.Find(arg).GetComponent<Collider>(), other.GetComponentInChildren<Collider>(), words[0] == "enter");
                break;
            case "show":
                return Print(Show());
            case "inspect":
                return Print(Inspect(arg));
            case "prefs":
                return Print(arg + ": " + Pref(arg));
            case "quit":
                Engine.QuitRequested = true;
                return "";
            default:
                return Print("unknown command: " + words[0]);
        }
        Engine.Frame();
        return "";
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    static string Print(string text)
    {
        Console.WriteLine(text);
        return text;
    }

    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "scene: {0} timeScale: {1} gravity: {2}", SceneManager.GetActiveScene().name, Time.timeScale, Physics.gravity.y));
        foreach (Text text in Object.FindObjectsOfType<Text>()) sb.AppendLine(text.name + ": " + text.text);
        sb.Append("buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => b.enabled && b.interactable).Select(b => b.name)));
        return sb.ToString();
    }

    public static string Inspect(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) return "no active object " + name;
        var sb = new StringBuilder(name + (go.tag != "Untagged" ? " [" + go.tag + "]" : "") + " at " + go.transform.position);
        foreach (Component c in go.GetComponents<Component>())
        {
            sb.Append("\n" + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                        sb.Append("\n  " + f.Name + ": " + Value(f.GetValue(c)));
        }
        return sb.ToString();
    }

    static string Value(object value)
    {
        if (value is Object o) return o ? o.name : "null";
        if (value is string s) return s;
        if (value is IDictionary d) return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Value(d[k]))) + "}";
        if (value is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]";
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    static string Pref(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return "none";
        if (PlayerPrefs.GetString(key, null) != null) return PlayerPrefs.GetString(key);
        float f = PlayerPrefs.GetFloat(key, float.NaN);
        return float.IsNaN(f) ? PlayerPrefs.GetInt(key).ToString() : f.ToString(CultureInfo.InvariantCulture);
    }
}
