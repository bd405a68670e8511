using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: does the engine's part for the game's scripts. It builds the scenes (Scenes*.cs),
/// runs the frames and turns typed commands into what the phone's user would do.
/// </summary>
public static class Host
{
    static bool printing;
    static bool listening;
    static float loadedAt = -1;

    /// <summary>Registers the scenes and the prefab and points the save folder at saveFolder.</summary>
    public static void Setup(string saveFolder, bool testMode, bool print)
    {
        Engine.Reset();
        Messenger.Clear();
        NavigationController.Clear();
        StaticRepository.testMode = testMode;
        Application.persistentDataPath = saveFolder;
        Directory.CreateDirectory(saveFolder);
        LocalisationService.Init();
        loadedAt = -1;
        if (!listening)
        {
            Engine.Printed += line => { if (line.StartsWith("[scene] ")) loadedAt = Time.time; };
            listening = true;
        }
        if (print && !printing)
        {
            Engine.Printed += Console.WriteLine;
            printing = true;
        }
        GameScenes.Register();
    }

    /// <summary>Loads a scene at the end of a frame, as the game does, and runs the frames of its start.</summary>
    public static void Open(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Run(0.1f);
    }

    /// <summary>Runs one command; false when the host should end.</summary>
    public static bool Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        var arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0])
        {
            case "quit": return false;
            case "click": Click(arg); break;
            case "set": Set(arg); break;
            case "press":
                if (!NPBinding.UI.Press(arg)) Engine.Report("[host] no open dialog has a button " + arg);
                break;
            case "pick":
                if (!NPBinding.MediaLibrary.IsPicking) Engine.Report("[host] the album is not open");
                else NPBinding.MediaLibrary.Pick(arg);
                break;
            case "key":
                KeyCode key;
                if (Enum.TryParse(arg, true, out key)) Engine.PressKey(key);
                else Engine.Report("[host] unknown key " + arg);
                break;
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                StartLoadedScene();
                return !Engine.QuitRequested;
            case "show": Engine.Report(Show()); break;
            case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(arg); break;
            default: Engine.Report("[host] commands: click NAME.METHOD [ARG], set NAME VALUE, press LABEL, pick [FILE], key KEY, wait SECONDS, show, scene NAME, quit"); break;
        }
        Engine.Step();
        StartLoadedScene();
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// On the phone no input reaches a scene before its scripts' Start has run; so a scene loaded at the
    /// end of the last frame gets its start frame (and so on, when that start loads another) before the
    /// next command.
    /// </summary>
    static void StartLoadedScene()
    {
        while (loadedAt == Time.time && !Engine.QuitRequested) Engine.Step();
    }

    /// <summary>Calls the public METHOD on the components of NAME: a type's name, an object's name or a path.</summary>
    public static void Click(string target)
    {
        var parts = (target ?? "").Split(new[] { ' ' }, 2);
        var dot = parts[0].LastIndexOf('.');
        if (dot < 0) { Engine.Report("[host] click NAME.METHOD [ARG]"); return; }
        var name = parts[0].Substring(0, dot);
        var method = parts[0].Substring(dot + 1);
        foreach (var c in Components(name))
        {
            var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
            if (m == null) continue;
            var args = parts.Length > 1 ? new[] { Convert.ChangeType(parts[1], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Engine.Report("[exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            return;
        }
        Engine.Report("[host] nothing named " + name + " has a method " + method);
    }

    /// <summary>Types into an InputField, sets a Toggle (on/off) or a Slider.</summary>
    public static void Set(string target)
    {
        var parts = (target ?? "").Split(new[] { ' ' }, 2);
        var value = parts.Length > 1 ? parts[1] : "";
        foreach (var c in Components(parts[0]))
        {
            if (c is InputField) { ((InputField)c).text = value; return; }
            if (c is Toggle) { ((Toggle)c).isOn = value == "on" || value == "true"; return; }
            if (c is Slider) { ((Slider)c).value = float.Parse(value, CultureInfo.InvariantCulture); return; }
        }
        Engine.Report("[host] nothing named " + parts[0] + " takes a value");
    }

    static IEnumerable<Component> Components(string name)
    {
        var all = Engine.SceneObjects.ToArray();
        var byType = all.SelectMany(o => o.GetComponents<Component>()).Where(c => c.GetType().Name == name).ToArray();
        if (byType.Length > 0) return byType;
        var go = Find(name);
        return go == null ? new Component[0] : go.GetComponents<Component>();
    }

    /// <summary>An object of the scene by name or path (Parent/Child); active ones first.</summary>
    public static GameObject Find(string nameOrPath)
    {
        return Engine.SceneObjects.Where(o => o.name == nameOrPath || PathOf(o).EndsWith("/" + nameOrPath) || PathOf(o) == nameOrPath)
            .OrderBy(o => o.activeInHierarchy ? 0 : 1).FirstOrDefault();
    }

    public static T Find<T>(string nameOrPath) where T : Component
    {
        var go = Find(nameOrPath);
        return go == null ? null : go.GetComponent<T>();
    }

    static string PathOf(GameObject o)
    {
        return o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name;
    }

    /// <summary>The active objects of the scene as a tree, with what each shows.</summary>
    public static string Show()
    {
        var sb = new StringBuilder("[show] scene " + Engine.ActiveScene + "\n");
        foreach (var root in Engine.SceneObjects.Where(o => o.transform.parent == null)) Show(root, 1, sb);
        return sb.ToString().TrimEnd();
    }

    static void Show(GameObject o, int depth, StringBuilder sb)
    {
        if (!o.activeSelf) return;
        sb.Append(new string(' ', depth * 2)).Append(o.name);
        foreach (var c in o.GetComponents<Component>()) sb.Append(Describe(c));
        var t = o.transform;
        var size = ((RectTransform)t).sizeDelta;
        if (o.GetComponent<Graphic>() == null && (size.x != 100 || size.y != 100)) sb.Append(" size" + size);
        if (t.localPosition != Vector3.zero) sb.Append(" pos" + t.localPosition);
        if (t.rotation.eulerAngles != Vector3.zero) sb.Append(" rot" + t.rotation.eulerAngles);
        if (t.localScale != Vector3.one) sb.Append(" scale" + t.localScale);
        sb.Append('\n');
        for (var i = 0; i < t.childCount; i++) Show(t.GetChild(i).gameObject, depth + 1, sb);
    }

    static string Describe(Component c)
    {
        if (c is Text) return " \"" + ((Text)c).text.Replace("\n", " | ").Trim() + "\"";
        if (c is InputField) return " [input \"" + ((InputField)c).text + "\"]";
        if (c is Toggle) return " [toggle " + (((Toggle)c).isOn ? "on" : "off") + Disabled((Selectable)c) + "]";
        if (c is Slider) { var s = (Slider)c; return string.Format(CultureInfo.InvariantCulture, " [slider {0} of {1}..{2}]", s.value, s.minValue, s.maxValue); }
        if (c is Button) return " [button" + Disabled((Selectable)c) + "]";
        if (c is Image)
        {
            var i = (Image)c;
            var sprite = i.sprite == null ? "none" : i.sprite.name + " " + i.sprite.texture.width + "x" + i.sprite.texture.height;
            return " [image " + sprite + " size" + i.rectTransform.sizeDelta + (i.enabled ? "" : " hidden") + "]";
        }
        if (c is RawImage)
        {
            var r = (RawImage)c;
            return " [raw " + (r.texture == null ? "none" : r.texture.width + "x" + r.texture.height) + " size" + r.rectTransform.sizeDelta + "]";
        }
        return "";
    }

    static string Disabled(Selectable s) { return s.interactable ? "" : ", disabled"; }
}
