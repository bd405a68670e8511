// Stand-in for the Easy Save 2 plug-in (no plug-in here): each tag is kept as JSON in its own file of the
// default folder, UnityEngine.Application.persistentDataPath.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public static class ES2
{
    /// <summary>What a saved Texture2D keeps: its size, name and RGBA pixels (null when never set).</summary>
    private class TextureData
    {
        public string name;
        public int width;
        public int height;
        public byte[] pixels;
    }

    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        DateParseHandling = DateParseHandling.None,
        FloatParseHandling = FloatParseHandling.Double,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    };

    private static string DefaultFolder
    {
        get { return Application.persistentDataPath ?? string.Empty; }
    }

    public static void Save<T>(T value, string tag)
    {
        object stored = value;
        if (typeof(T) == typeof(Texture2D)) stored = FromTexture(value as Texture2D);
        Directory.CreateDirectory(DefaultFolder);
        File.WriteAllText(PathOf(tag), JsonConvert.SerializeObject(stored, typeof(object), settings), Encoding.UTF8);
    }

    public static T Load<T>(string tag)
    {
        var path = PathOf(tag);
        if (!File.Exists(path)) throw new FileNotFoundException("ES2: nothing is saved under the tag \"" + tag + "\"", path);
        var json = File.ReadAllText(path, Encoding.UTF8);
        if (typeof(T) == typeof(Texture2D)) return (T)(object)ToTexture(JsonConvert.DeserializeObject<TextureData>(json, settings));
        return JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static bool Exists(string tag)
    {
        return File.Exists(PathOf(tag));
    }

    public static void DeleteDefaultFolder()
    {
        if (Directory.Exists(DefaultFolder)) Directory.Delete(DefaultFolder, true);
    }

    /// <summary>Letters, digits, '_' and '-' stay; any other character becomes '%' and its UTF-8 bytes in hex,
    /// so different tags never share a file and no tag can leave the folder.</summary>
    private static string PathOf(string tag)
    {
        if (tag == null) throw new ArgumentNullException("tag");
        var name = new StringBuilder();
        foreach (var c in tag)
        {
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_' || c == '-') name.Append(c);
            else foreach (var b in Encoding.UTF8.GetBytes(c.ToString())) name.Append('%').Append(b.ToString("X2"));
        }
        return Path.Combine(DefaultFolder, name + ".es2");
    }

    private static TextureData FromTexture(Texture2D texture)
    {
        if (texture == null) return null;
        var data = new TextureData { name = texture.name, width = texture.width, height = texture.height };
        var pixels = texture.HasPixels ? texture.GetPixels32() : null;
        if (pixels != null)
        {
            data.pixels = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                data.pixels[i * 4] = pixels[i].r;
                data.pixels[i * 4 + 1] = pixels[i].g;
                data.pixels[i * 4 + 2] = pixels[i].b;
                data.pixels[i * 4 + 3] = pixels[i].a;
            }
        }
        return data;
    }

    private static Texture2D ToTexture(TextureData data)
    {
        if (data == null) return null;
        var texture = new Texture2D(data.width, data.height);
        texture.name = data.name;
        if (data.pixels != null)
        {
            var pixels = new Color32[data.pixels.Length / 4];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color32(data.pixels[i * 4], data.pixels[i * 4 + 1], data.pixels[i * 4 + 2], data.pixels[i * 4 + 3]);
            texture.SetPixels32(pixels);
            texture.Apply();
        }
        return texture;
    }
}

namespace ES2Types
{
    /// <summary>The game only names this namespace (the plug-in keeps its per-type handlers in it); a
    /// namespace with no types is not seen from another assembly, so this marker keeps it there.</summary>
    internal static class NamespaceMarker
    {
    }
}
