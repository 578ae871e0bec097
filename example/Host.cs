// The engine's part and no more: registers the scenes, loads the first one, runs frames and
// turns a player's commands into the game's own calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public static bool quit;

    /// Starts the game as the engine would: the first scene is the menu, which holds the Bootstrapper.
    public static void Start(string persistentDataPath = null)
    {
        Engine.Reset(true);
        quit = false;
        Engine.logToConsole = false;
        if (persistentDataPath != null) Engine.persistentDataPath = persistentDataPath;
        Scenes.Register();
        Engine.LoadFirstScene(MenuScene.sceneName);
        Engine.Step(3);
    }

    public static string Do(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return "";
        string arg(int i) => i < w.Length ? w[i] : null;
        switch (w[0])
        {
            case "menu": MenuScene.LoadSceneAsync(); Settle(); break;
            case "garage":
                var request = new GarageScene();
                request.garageMode = Enum.Parse<Garage.GarageMode>(arg(1) ?? "Normal", true);
                request.play = arg(2) != null && arg(2) != "gift";
                if (request.play) request.gameMode = Enum.Parse<AppConst.GameMode>(w[w.Length - 1], true);
                request.toGift = w.Contains("gift");
                request.LoadSceneAsync(true); Settle(); break;
            case "play": GameScene.LoadSceneAsync(Enum.Parse<AppConst.GameMode>(arg(1), true)); Settle(); break;
            case "press": return Press(string.Join(" ", w.Skip(1)));
            case "set": return Set(arg(1), Float(arg(2)));
            case "hold": Engine.SetAxis(arg(1), Float(arg(2) ?? "1")); break;
            case "release": Engine.SetAxis(arg(1), 0); break;
            case "run": Engine.Run(Float(arg(1) ?? "1")); break;
            case "step": Engine.Step(int.Parse(arg(1) ?? "1")); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "screen": return Screen();
            case "quit": Engine.Quit(); quit = true; break;
            default: return "unknown command: " + w[0];
        }
        return Errors();
    }

    static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// Runs the frames a scene load takes.
    public static void Settle() { Engine.Step(10); }

    /// Presses the active button (or flips the toggle) whose object has this name.
    public static string Press(string name)
    {
        var target = Active().FirstOrDefault(g => g.name == name && (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null));
        if (target == null) return "no button: " + name;
        var button = target.GetComponent<Button>();
        if (button != null && !button.interactable) return "not interactable: " + name;
        var toggle = target.GetComponent<Toggle>();
        return Handle(() => { if (button != null) button.onClick.Invoke(); else toggle.isOn = !toggle.isOn; });
    }

    /// Moves the active slider or dropdown whose object has this name to the value (a dropdown: an option's index).
    public static string Set(string name, float value)
    {
        var target = Active().FirstOrDefault(g => g.name == name && (g.GetComponent<Slider>() != null || g.GetComponent<Dropdown>() != null));
        if (target == null) return "no slider or dropdown: " + name;
        return Handle(() =>
        {
            if (target.GetComponent<Slider>() != null) target.GetComponent<Slider>().value = value;
            else target.GetComponent<Dropdown>().value = (int)value;
        });
    }

    /// Calls a control's handlers as the engine does: what they throw is reported and the game goes
    /// on; a scene load they start runs the frames it takes.
    static string Handle(Action handlers)
    {
        bool loaded = false;
        Action<Scene, LoadSceneMode> onLoaded = (scene, mode) => loaded = true;
        SceneManager.sceneLoaded += onLoaded;
        try { handlers(); }
        catch (Exception e) { Engine.exceptions.Add(e); }
        Engine.Step();
        SceneManager.sceneLoaded -= onLoaded;
        if (loaded) Settle();
        return Errors();
    }

    static IEnumerable<GameObject> Active()
    {
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy);
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    /// What the screen shows: the loaded scenes, the active panels and texts.
    public static string Screen()
    {
        var sb = new StringBuilder();
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            sb.AppendLine("scene " + UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
        foreach (var g in Active().OrderBy(g => Path(g.transform), StringComparer.Ordinal))
        {
            var text = g.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine("text " + Path(g.transform) + ": " + text.text);
            else if (g.GetComponent<Toggle>() != null) sb.AppendLine("toggle " + g.name + ": " + (g.GetComponent<Toggle>().isOn ? "on" : "off"));
            else if (g.GetComponent<Slider>() != null) sb.AppendLine("slider " + g.name + ": " + g.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture));
            else if (g.GetComponent<Dropdown>() is Dropdown d)
                sb.AppendLine("dropdown " + g.name + ": " + string.Join(", ", d.options.Select((o, i) => i == d.value ? "[" + o.text + "]" : o.text)));
            else if (g.name.EndsWith("Panel")) sb.AppendLine("panel " + Path(g.transform));
            else if (g.GetComponent<Button>() != null) sb.AppendLine("button " + g.name);
        }
        return sb.ToString() + Errors();
    }

    static string Errors()
    {
        string s = string.Join("\n", Engine.exceptions.Select(e => "error: " + e.Message));
        Engine.exceptions.Clear();
        return s;
    }

    /// The scene's generic pass: every null object reference of the component gets a plain child
    /// object holding what the field asks for; arrays and lists start empty, strings "".
    public static T Fill<T>(T component) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(component) != null && !(f.GetValue(component) is Object o && o == null)) continue;
            Type t = f.FieldType;
            object value = null;
            if (t == typeof(string)) value = "";
            else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
            else if (t == typeof(GameObject)) value = Child(component.transform, f.Name);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                value = t == typeof(Transform) ? Child(component.transform, f.Name).transform : Child(component.transform, f.Name).AddComponent(t);
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
            if (value != null) f.SetValue(component, value);
        }
        return component;
    }

    public static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }
}
