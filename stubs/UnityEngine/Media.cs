// Stand-in for the Unity engine's textures, sprites, device cameras and sound (no engine, no renderer
// here): textures keep a size and, once set, their pixels; cameras give blank frames of their size.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32, ARGB32, RGB24, DXT1 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        static int lastId;
        readonly int id = ++lastId;
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public int GetNativeTextureID() { return id; }
        public IntPtr GetNativeTexturePtr() { return new IntPtr(id); }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored in this stub, whereas Unity creates the
        /// texture in the given format and with mip levels when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>False for a texture whose pixels were never set.</summary>
        public bool HasPixels { get { return pixels != null; } }
        public Color32[] GetPixels32() { return pixels ?? new Color32[width * height]; }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        /// <summary>
        /// Does nothing in this stub; in Unity, Apply uploads the pixels set since the last call to
        /// the GPU.
        /// </summary>
        public void Apply() { }
        public void Resize(int newWidth, int newHeight) { width = newWidth; height = newHeight; pixels = null; }
        /// <summary>Nothing is rendered here, so the screen reads as a blank picture.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { pixels = new Color32[width * height]; }
        public void UpdateExternalTexture(IntPtr nativeTexture) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "sprite" : texture.name };
        }
    }

    public struct WebCamDevice
    {
        public string name { get; private set; }
        public bool isFrontFacing { get; private set; }
        internal int width, height;

        public WebCamDevice(string name, bool isFrontFacing, int width, int height) : this()
        {
            this.name = name; this.isFrontFacing = isFrontFacing; this.width = width; this.height = height;
        }
    }

    /// <summary>A device camera over the host's stand-in cameras (Engine.Cameras).</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get { return Engine.Cameras.ToArray(); } }
        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        WebCamDevice Device { get { return Engine.Cameras.FirstOrDefault(d => d.name == deviceName, Engine.Cameras.FirstOrDefault()); } }
        public override int width { get { return Device.width; } }
        public override int height { get { return Device.height; } }

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPaused = true; }
        public void Stop() { isPlaying = false; isPaused = false; }
        /// <summary>A blank frame of the camera's size.</summary>
        public Color32[] GetPixels32() { return new Color32[width * height]; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>
        /// Only reports the clip's name in this stub, unlike Unity, which plays its audio.
        /// </summary>
        public void Play() { Engine.Report("[sound] " + (clip == null ? "nothing" : clip.name)); }
    }

    public class Camera : Behaviour { }
}
