/*
 * Singleton that owns one WebCamTexture and shows it either on a full preview image or on a HUD
 * image, switching between the stored first and second camera names. Awake fills those names from
 * the device list when either is missing, then starts the first camera. ShowHudCamera hides the
 * main image, can grow the HUD image in with a tween, and restarts the texture on the second
 * camera when that is enabled. HideHudCamera stops the texture and points it back at the first
 * camera. The snapshot methods pause the texture, copy a frame into a new Texture2D and stop it,
 * so Play is needed afterwards.
 */
using DG.Tweening;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class WebCamUI : MonoSingleton<WebCamUI>
{
    private WebCamTexture webCamTexture;
    public RawImage imgCam;
    public RectTransform imgRT;
    public Image hufImgBG;
    public RawImage hudImgCam;
    public RectTransform hudImgRT;
    public GameObject hudGameObject;
    private GameObject go;

    private void Awake()
    {
        PresetCameraSettings();
        ShowFirstCamera();
        SetCameraAspectRatio(imgRT);
    }

    public void PresetCameraSettings()
    {
        // Returns only when both names are set. Otherwise the last front-facing device becomes the
        // second camera and the last other device becomes the first.
        if (!string.IsNullOrEmpty(StaticRepository.FirstCameraName) && !string.IsNullOrEmpty(StaticRepository.SecondCameraName)) return;

        var devices = WebCamTexture.devices;
        for (int i = 0; i < devices.Length; i++)
        {
            if (devices[i].isFrontFacing)
                StaticRepository.SecondCameraName = devices[i].name;
            else
                StaticRepository.FirstCameraName = devices[i].name;
        }
        // Without a front-facing device both names point at the same device.
        if (string.IsNullOrEmpty(StaticRepository.SecondCameraName))
            StaticRepository.SecondCameraName = StaticRepository.FirstCameraName;

    }
    public void ShowFirstCamera()
    {
        // Made once and reused for both images.
        if (webCamTexture == null) webCamTexture = new WebCamTexture();

        imgCam.gameObject.SetActive(true);
        hudImgCam.gameObject.SetActive(false);

        imgCam.texture = webCamTexture;
        webCamTexture.deviceName = StaticRepository.FirstCameraName;
        webCamTexture.Play();

        SetCameraAspectRatio(imgRT);
    }
    public void HideFirstCamera()
    {
        imgCam.gameObject.SetActive(false);
    }
    public void ShowHudCamera(bool slide = false)
    {
        hudGameObject.SetActive(true);
        hudImgCam.gameObject.SetActive(true);
        imgCam.gameObject.SetActive(false);

        if (slide)
            SlideCameraEffect(hudImgCam.gameObject);

        // Stopped before the device name changes; the HUD shows the second camera only when it is
        // enabled.
        webCamTexture.Stop();
        hudImgCam.texture = webCamTexture;
        webCamTexture.deviceName = StaticRepository.SecondCameraEnabled ? StaticRepository.SecondCameraName : StaticRepository.FirstCameraName;
        webCamTexture.Play();

        SetCameraAspectRatio(hudImgRT);
    }

    void SlideCameraEffect(GameObject _go)
    {
        go = _go;
        // The image starts at zero scale. The tween waits 2 seconds, then grows it to 1 over 0.5
        // seconds, starting slowly and speeding up.
        go.transform.rectTransform().localScale = new Vector3(0, 0, 0);

        DOTween.To(i => ImageScale = i, ImageScale, 1.0f, 0.5f)
            .SetEase(Ease.InExpo)
            .SetDelay(2.0f);
    }

    /// <summary>
    /// Reads and writes a uniform scale on whichever object go holds, so it is valid only after
    /// SlideCameraEffect has set go.
    /// </summary>
    float ImageScale
    {
        get { return go.transform.rectTransform().localScale.x; }
        set { go.transform.rectTransform().localScale = new Vector3(value, value, value); }
    }

    public void HideHudCamera()
    {
        webCamTexture.Stop();
        // The texture is left stopped on the first camera, and ShowFirstCamera plays it again.
        webCamTexture.deviceName = StaticRepository.FirstCameraName;
        hudGameObject.SetActive(false);
    }

    private void SetCameraAspectRatio(RectTransform _imgRT)
    {
        // Uses the same fill rule as the settings screen, applied to whichever image is passed in.
        var ratioX = webCamTexture.width / (float)Screen.width;
        var ratioY = webCamTexture.height / (float)Screen.height;

        if (ratioX < ratioY)
            SetResolutionHorisontal(_imgRT);
        else
            SetResolutionVertical(_imgRT);
    }

    private void SetResolutionHorisontal(RectTransform _imgRT)
    {
        var x = Screen.height * (webCamTexture.width / (float)webCamTexture.height);
        _imgRT.sizeDelta = new Vector2(x, Screen.height);
    }
    private void SetResolutionVertical(RectTransform _imgRT)
    {
        var y = Screen.width / (webCamTexture.width / (float)webCamTexture.height);
        _imgRT.sizeDelta = new Vector2(Screen.width, y);
    }

    public Texture2D TakeSnapshot()
    {
        webCamTexture.Pause();
        // Points the new Texture2D at the camera's native texture instead of copying pixels.
        IntPtr ptr = webCamTexture.GetNativeTexturePtr();
        Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);
        photo.UpdateExternalTexture(ptr);
        webCamTexture.Stop();
        return photo;
    }

    public Texture2D TakeSnapshot32()
    {
        webCamTexture.Pause();
        Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);
        // The pixels are copied on the CPU and Apply uploads them, so the photo keeps the frame
        // after the camera stops.
        photo.SetPixels32(webCamTexture.GetPixels32());
        photo.Apply();
        webCamTexture.Stop();
        return photo;
    }

    public void TakeScreenShot(Image img)
    {
        StartCoroutine(TextureExtensions.TakeScreenshot(tex => {
            // The sprite covers the whole screenshot with its pivot at the center.
            img.sprite = Sprite.Create(tex, new Rect(new Vector2(0, 0), new Vector2(tex.width, tex.height)), new Vector2(0.5f, 0.5f));
        }));
    }

    public void Play()
    {
        webCamTexture.Play();
    }

    public void Pause()
    {
        webCamTexture.Pause();
    }

    public void Stop()
    {
        webCamTexture.Stop();
    }

    public void DestroyCameraObject()
    {
        webCamTexture.Stop();
        DestroyObject(webCamTexture);
    }
    void OnDestroy()
    {
        // Stops and destroys the shared texture together with the singleton.
        DestroyCameraObject();
    }
}
