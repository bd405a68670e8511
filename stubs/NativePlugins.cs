// Stand-in for the Voxel Busters native plug-in (no phone here): the phone's dialogs, toasts, photo album, gallery and network state, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.UI;

/// <summary>The plug-in's entry point: the phone's UI, photo library and network state.</summary>
public static class NPBinding
{
    public static NativeUI UI { get; private set; }
    public static MediaLibrary MediaLibrary { get; private set; }
    public static NetworkConnectivity NetworkConnectivity { get; private set; }

    static NPBinding()
    {
        Clear();
        Engine.Resetting += Clear;
    }

    static void Clear()
    {
        UI = new NativeUI();
        MediaLibrary = new MediaLibrary();
        NetworkConnectivity = new NetworkConnectivity();
    }
}

namespace VoxelBusters.NativePlugins
{
    public enum eToastMessageLength { SHORT, LONG }
    public enum eImageSource { ALBUM, CAMERA, BOTH }
    public enum ePickImageFinishReason { SUCCESS, CANCELLED, FAILED }

    /// <summary>Called with the label of the button the user pressed.</summary>
    public delegate void AlertDialogCompletion(string _buttonPressed);
    public delegate void PickImageCompletion(ePickImageFinishReason _reason, Texture2D _image);
    public delegate void SaveImageToGalleryCompletion(bool _saved);

    /// <summary>The phone's dialogs and toasts. A dialog stays open until the host presses one of its buttons.</summary>
    public class NativeUI
    {
        readonly List<OpenDialog> openDialogs = new List<OpenDialog>();

        /// <summary>The dialogs on screen, oldest first.</summary>
        public IList<OpenDialog> OpenDialogs { get { return openDialogs.AsReadOnly(); } }

        public void ShowAlertDialogWithMultipleButtons(string _title, string _message, string[] _buttons, AlertDialogCompletion _onCompletion)
        {
            var dialog = new OpenDialog(_title, _message, _buttons == null ? new string[0] : (string[])_buttons.Clone(), _onCompletion);
            openDialogs.Add(dialog);
            string line = "[dialog] " + _title + ": " + _message;
            foreach (string button in dialog.Buttons)
                line += " [" + button + "]";
            Engine.Report(line);
        }

        public void ShowAlertDialogWithSingleButton(string _title, string _message, string _button, AlertDialogCompletion _onCompletion)
        {
            ShowAlertDialogWithMultipleButtons(_title, _message, _button == null ? null : new string[] { _button }, _onCompletion);
        }

        /// <summary>Presses LABEL on the oldest open dialog that has it: closes it and calls its callback. False if none has it.</summary>
        public bool Press(string label)
        {
            OpenDialog dialog = openDialogs.Find(d => Array.IndexOf(d.Buttons, label) >= 0);
            if (dialog == null)
                return false;
            openDialogs.Remove(dialog);
            if (dialog.Callback != null)
                dialog.Callback(label);
            return true;
        }

        public void ShowToast(string _message, eToastMessageLength _length)
        {
            Engine.Report("[toast] " + _message);
        }

        public void SetPopoverPointAtLastTouchPosition()
        {
        }
    }

    /// <summary>The photo album and the gallery.</summary>
    public class MediaLibrary
    {
        PickImageCompletion pending;

        /// <summary>Saved screenshots so far.</summary>
        public int SavedToGallery { get; private set; }

        /// <summary>True while the album picker waits for the user.</summary>
        public bool IsPicking { get { return pending != null; } }

        public void PickImage(eImageSource _source, float _scaleFactor, PickImageCompletion _onCompletion)
        {
            pending = _onCompletion;
            Engine.Report("[album] pick an image");
        }

        /// <summary>
        /// The user's choice: a PNG file (a blank texture of the size in its header) or null to cancel.
        /// False when nothing is being picked or the file is no readable PNG (the picker then keeps waiting).
        /// </summary>
        public bool Pick(string pngPath)
        {
            if (pending == null)
                return false;
            Texture2D texture = null;
            if (pngPath != null)
            {
                byte[] header = new byte[24];
                int read = 0;
                try
                {
                    using (FileStream file = File.OpenRead(pngPath))
                        read = file.Read(header, 0, header.Length);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
                int width = BigEndian(header, 16), height = BigEndian(header, 20);
                if (read < 24 || header[1] != (byte)'P' || header[2] != (byte)'N' || header[3] != (byte)'G' || width <= 0 || height <= 0)
                {
                    Engine.Report("[album] not a PNG file: " + pngPath);
                    return false;
                }
                texture = Utility.TextureExtensions.Blank(width, height);
                Engine.Report(string.Format("[album] picked {0} ({1}x{2})", Path.GetFileName(pngPath), width, height));
            }
            else
            {
                Engine.Report("[album] cancelled");
            }
            PickImageCompletion callback = pending;
            pending = null;
            callback(texture != null ? ePickImageFinishReason.SUCCESS : ePickImageFinishReason.CANCELLED, texture);
            return true;
        }

        static int BigEndian(byte[] b, int i)
        {
            return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        }

        public void SaveScreenshotToGallery(SaveImageToGalleryCompletion _onCompletion)
        {
            SavedToGallery++;
            Engine.Report("[gallery] screenshot saved");
            if (_onCompletion != null)
                _onCompletion(true);
        }
    }

    /// <summary>Whether the phone is online: on unless a test turns it off.</summary>
    public class NetworkConnectivity
    {
        bool connected = true;
        public bool IsConnected { get { return connected; } set { connected = value; } }
    }
}

namespace VoxelBusters.NativePlugins.UI
{
    /// <summary>A dialog on screen, waiting for one of its buttons.</summary>
    public class OpenDialog
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string[] Buttons { get; private set; }
        internal AlertDialogCompletion Callback { get; private set; }

        internal OpenDialog(string title, string message, string[] buttons, AlertDialogCompletion callback)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
            Callback = callback;
        }
    }
}

namespace VoxelBusters.Utility
{
    public static class TextureExtensions
    {
        /// <summary>Waits for the end of the frame, then hands over a picture of the screen (blank: there is no renderer).</summary>
        public static IEnumerator TakeScreenshot(Action<Texture2D> _onCompletion)
        {
            yield return new WaitForEndOfFrame();
            Texture2D shot = Blank(Screen.width, Screen.height);
            if (_onCompletion != null)
                _onCompletion(shot);
        }

        /// <summary>A texture of the given size with its pixels set, all blank.</summary>
        internal static Texture2D Blank(int width, int height)
        {
            Texture2D texture = new Texture2D(width, height);
            texture.SetPixels32(new Color32[width * height]);
            texture.Apply();
            return texture;
        }
    }
}
