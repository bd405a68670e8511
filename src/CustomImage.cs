/*
 * Runs the custom-image prank, in which a saved picture is laid over a frozen webcam snapshot. The
 * init message loads the saved texture and subscribes to the preview's confirm and delete
 * messages. The start message pauses the webcam and closes both shutters, and 0.3 s later
 * ShowPicture takes the snapshot, places the overlay by the saved settings and reopens the
 * shutters. Confirm saves a screenshot to the gallery and then closes, and delete closes at once.
 * Closing restores the live camera UI, stops recording, charges the prank price and may offer the
 * video preview.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class CustomImage : MonoBehaviour
{
    private Texture2D snapShotTex;
    public Image snapShotImg;

    public GameObject imagePreviewGUI;
    public GameObject cameraGUI;
    public GameObject prankOverlay;

    public Image r_snapShotImg;
    public GameObject r_prankOverlay;
    public GameObject r_imagePreviewGUI;
    
    private Sprite customSprite;

    private bool disableInteraction = false;

    /// <summary>
    /// Key for both the saved texture and its placement settings. The settings tab writes both
    /// under its tabName, so the two names must match for the picture to appear.
    /// </summary>
    private string imageVarName = "CustomImage1";

    void Awake()
    {
        Messenger.AddListener("CustomImage_Init", PrankInit);
        Messenger.AddListener("CustomImage_Start", PrankStart);
    }

    /// <summary>
    /// With no saved texture customSprite is null, and the overlay Image keeps whatever sprite it
    /// already has.
    /// </summary>
    void LoadTextures()
    {

        Texture2D customImage = SaveRepository.GetTexture(imageVarName);
        if (customImage != null)
        {
            customSprite = Sprite.Create(customImage,
                new Rect(new Vector2(0f, 0f), new Vector2(customImage.width, customImage.height)),
                new Vector2(0.5f, 0.5f));
        }
        else
        {
            customSprite = null;
        }
    }

    public void PrankInit()
    {
        LoadTextures();
        Messenger.AddListener(Messeages.ImagePreview_ConfirmClick, SaveImageAndPrankClose);
        Messenger.AddListener(Messeages.ImagePreview_DeleteClick, PrankClose);
        
    }

    void PrankStart()
    {
        MonoSingleton<WebCamUI>.Instance.Pause();
        
        MonoSingleton<AudioController>.Instance.Play("OpenShutterClick2");

        MonoSingleton<CameraShutterController>.Instance.Shut(0.25f);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut(0.25f);

        // 0.3 s is just past the 0.25 s shutter close, so the snapshot is swapped in while the
        // view is covered. Renaming ShowPicture breaks this name-based Invoke.
        Invoke("ShowPicture", 0.3f);
        

    }

    void ShowPicture()
    {
        
        TakeSnapShot();

        imagePreviewGUI.SetActive(true);
        prankOverlay.SetActive(true);
        r_prankOverlay.SetActive(true);

        SelectOverlaySprite(r_prankOverlay);
        SelectOverlaySprite(prankOverlay);

        cameraGUI.SetActive(false);

        // The secondary shutter is shut instantly so that both shutters start their 0.3 s opening
        // from closed.
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut();

        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Open(0.3f);

        MonoSingleton<RecordController>.Instance.TakeThumbnail(0.4f);

    }

    private void TakeSnapShot()
    {
        if (snapShotTex != null)
        {
            // The last capture's sprite and texture are released before the next one is made.
            Destroy(snapShotImg.sprite);
            Destroy(snapShotTex);
        }
        // Both images share one sprite, so destroying snapShotImg.sprite above also releases the
        // one on r_snapShotImg.
        snapShotTex = MonoSingleton<WebCamUI>.Instance.TakeSnapshot32();
        MonoSingleton<WebCamUI>.Instance.ShowHudCamera(true);
        r_snapShotImg.sprite = snapShotImg.sprite = Sprite.Create(snapShotTex, 
                new Rect(new Vector2(0f, 0f), 
                new Vector2(snapShotTex.width, snapShotTex.height)), 
                new Vector2(0.5f, 0.5f));
        snapShotImg.gameObject.SetActive(true);
        var resize = snapShotImg.gameObject.GetComponent<ResizeToFitScreenBehavior>();
        resize.ResizeImage(false);


        r_snapShotImg.gameObject.SetActive(true);
        var recordedResize = r_snapShotImg.gameObject.GetComponent<ResizeToFitScreenBehavior>();
        recordedResize.ResizeImage(false);
    }

    private void SelectOverlaySprite(GameObject prOverlay)
    {
        var image = prOverlay.GetComponent<Image>();

        if (customSprite != null)
        {
            image.sprite = customSprite;
        }

        var rect = image.GetComponent<RectTransform>();
        // With no saved settings the overlay is centred and stretched, as with both fit flags off.
        var settings = SaveRepository.GetPrankImageSettings(imageVarName) ?? new ImageSettings();

        // The rectangle is given by its corners in screen pixels from the bottom-left. For
        // example, with lb (100, 200), rt (500, 600) on a 1080×1920 screen, the size is 400×400
        // and the position is (−240, −560), the midpoint's offset from the screen centre.
        if (settings.customSize == true)
        {
            rect.sizeDelta = new Vector2(settings.rtCornerX - settings.lbCornerX,
                settings.rtCornerY - settings.lbCornerY);

            rect.localPosition = new Vector3((settings.rtCornerX + settings.lbCornerX - Screen.width) / 2,
                (settings.rtCornerY + settings.lbCornerY - Screen.height) / 2, 0);

        }
        else
        {
            // FitImage takes the horizontal flag first and then the vertical flag.
            rect.localPosition = new Vector3(0, 0, 0);

            var aspect = prOverlay.gameObject.GetComponent<ResizeToFitScreenBehavior>();
            aspect.FitImage(settings.fitHorisontal, settings.fitVertical);
        }
    }

    private void SaveImageAndPrankClose()
    {

        // The preview GUI is hidden first so that its buttons are not in the saved screenshot.
        imagePreviewGUI.SetActive(false);
        NPBinding.MediaLibrary.SaveScreenshotToGallery(ImageSaved);
    }

    /// <summary>
    /// The saved flag is ignored, so the prank closes whether or not saving succeeded.
    /// </summary>
    private void ImageSaved(bool saved = false)
    {
        PrankClose();
    }

    /// <summary>
    /// Closes the r_ layer and returns to the live camera. PreviewVideo comes last, after recording
    /// has stopped.
    /// </summary>
    private void PrankClose()
    {
        if (disableInteraction == true)
        {
            return;
        }

        r_snapShotImg.gameObject.SetActive(false);
        r_prankOverlay.SetActive(false);
        r_imagePreviewGUI.SetActive(false);

        MonoSingleton<WebCamUI>.Instance.HideHudCamera();
        MonoSingleton<WebCamUI>.Instance.ShowFirstCamera();

        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut();
        MonoSingleton<UIController>.Instance.InitCameraUI();
        MonoSingleton<RecordController>.Instance.StopRecordingSession();
        PurchaseHelper.PayForPrank (StaticRepository.defaultPrankPrice);
        MonoSingleton<CameraController>.Instance.PreviewVideo();

    }

    private void OpenShutter()
    {
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
    }
    
    void OnDestroy()
    {
        Messenger.Clear();
    }
    
}
