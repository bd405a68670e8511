using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code, in place of the engine's scene files: the fewest objects that the
/// scripts need, with the inspector's values. Missing art is a blank placeholder sprite with a name.
/// </summary>
public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>A blank picture of the given size, named after the art it stands for.</summary>
    public static Sprite Sprite(string name, int width = 512, int height = 512)
    {
        var texture = new Texture2D(width, height) { name = name };
        return UnityEngine.Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    public static Image Img(string name, Transform parent, string sprite = null, int width = 512, int height = 512, bool active = true)
    {
        var img = Add<Image>(name, parent, active);
        if (sprite != null) img.sprite = Sprite(sprite, width, height);
        return img;
    }

    /// <summary>An image that fits itself to the screen (ResizeToFitScreenBehavior).</summary>
    public static Image FitImg(string name, Transform parent, string sprite, int width, int height, bool active = true, bool crop = true)
    {
        var img = Img(name, parent, sprite, width, height, active);
        var fit = img.gameObject.AddComponent<ResizeToFitScreenBehavior>();
        fit.cropImage = crop;
        return img;
    }

    public static Text Txt(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    /// <summary>A localised label.</summary>
    public static Text Label(string name, Transform parent, string key)
    {
        return Txt(name, parent, LocalisationService.GetText(key));
    }

    public static Button Btn(string name, Transform parent, string labelKey = null, bool active = true)
    {
        var b = Add<Button>(name, parent, active);
        if (labelKey != null) Label("Label", b.transform, labelKey);
        return b;
    }

    public static T Toggle<T>(string name, Transform parent, string labelKey = null, bool on = false) where T : Toggle
    {
        var t = Add<T>(name, parent);
        t.isOn = on;
        if (labelKey != null) Label("Label", t.transform, labelKey);
        return t;
    }

    public static Slider Sld(string name, Transform parent, float min, float max)
    {
        var s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        return s;
    }

    public static InputField Field(string name, Transform parent, string text = "")
    {
        var f = Add<InputField>(name, parent);
        f.text = text;
        return f;
    }

    /// <summary>A panel that opens and closes with a motion.</summary>
    public static EMOpenCloseMotion Panel(string name, Transform parent = null, bool active = true)
    {
        return Add<EMOpenCloseMotion>(name, parent, active);
    }

    public static T On<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }
}
