/*
 * Runs a three-picture version of the custom-image prank. Each start message takes a webcam
 * snapshot and overlays the next of three saved images, keyed CustomImageSlide1 to
 * CustomImageSlide3 for both texture and placement settings. pictureIndex links the steps:
 * SelectOverlaySprite reads it, ShowPicture then advances it, and PrankClose uses it to tell
 * whether the sequence is over. A thumbnail is taken only after the third picture. Only closing
 * the third ends recording, charges the prank price, resets the index and may offer the video
 * preview.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class CustomImageSlide : MonoBehaviour
{
    private Texture2D snapShotTex;
    public Image snapShotImg;

    public GameObject imagePreviewGUI;
    public GameObject cameraGUI;
    public GameObject prankOverlay;

    public Image r_snapShotImg;
    public GameObject r_prankOverlay;
    public GameObject r_imagePreviewGUI;

    /// <summary>
    /// Zero-based slot of the overlay for the next capture; it reaches 3 after the third
    /// ShowPicture.
    /// </summary>
    private int pictureIndex = 0;
    private bool disableInteraction = false;
  

    /// <summary>
    /// Always three slots. An empty slot leaves the overlay showing the sprite from the previous
    /// picture.
    /// </summary>
    private Sprite[] listOfPrankImages;
   
    void Awake()
    {
        Messenger.AddListener("CustomImageSlide_Init", PrankInit);
        Messenger.AddListener("CustomImageSlide_Start", PrankStart);
    }

    void LoadTextures()
    {
        listOfPrankImages = new Sprite[3];

        // Keys are one-based, so slot i − 1 holds CustomImageSlide i: slot 0 holds
        // CustomImageSlide1.
        for (int i = 1; i <= 3; i++)
        {
            Texture2D customImage = SaveRepository.GetTexture("CustomImageSlide" + i);
            if (customImage != null)
            {
                listOfPrankImages[i - 1] = Sprite.Create(customImage,
                    new Rect(new Vector2(0f, 0f), new Vector2(customImage.width, customImage.height)),
                    new Vector2(0.5f, 0.5f));
            }
            else
            {
                listOfPrankImages[i - 1] = null;
            }
        }
    }

    public void PrankInit()
    {
        LoadTextures();
        Messenger.AddListener(Messeages.ImagePreview_ConfirmClick, SaveImageAndPrankClose);
        Messenger.AddListener(Messeages.ImagePreview_DeleteClick, PrankClose);
        
    }

    public void PrankStart()
    {
        disableInteraction = false;
        MonoSingleton<WebCamUI>.Instance.Pause();
        
        MonoSingleton<AudioController>.Instance.Play("OpenShutterClick2");

        MonoSingleton<CameraShutterController>.Instance.Shut(0.25f);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut(0.25f);

        // Fires just after the 0.25 s shutter close, so the view is covered while the snapshot is
        // taken.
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

        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut();

        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Open(0.3f);

        // The index advances after the overlays are chosen. The first capture uses 0 and leaves 1,
        // and the third uses 2 and leaves 3, which equals the array length and triggers the
        // thumbnail.
        pictureIndex += 1;

        if(listOfPrankImages.Length == pictureIndex)
        {
            MonoSingleton<RecordController>.Instance.TakeThumbnail(0.4f); 
        }

    }

    private void TakeSnapShot()
    {
        if (snapShotTex != null)
        {
            // The last capture's sprite and texture are released before the next one is made.
            Destroy(snapShotImg.sprite);
            Destroy(snapShotTex);
        }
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

        // pictureIndex must be 0 to 2 here. This holds when each capture is followed by
        // PrankClose, since that resets the index after the third.
        if (listOfPrankImages[pictureIndex] != null)
        {
            image.sprite = listOfPrankImages[pictureIndex];
        }

        var rect = image.GetComponent<RectTransform>();
        // Settings key is one-based, matching the texture keys. With none saved the overlay is
        // centred and stretched.
        var settings = SaveRepository.GetPrankImageSettings("CustomImageSlide" + (pictureIndex + 1)) ?? new ImageSettings();

        if(settings.customSize == true)
        {
            // Same corner layout as the single image. For example, lb (0, 0) and rt (540, 960) on
            // a 1080×1920 screen give a 540×960 rectangle positioned at (−270, −480).
            rect.sizeDelta = new Vector2(settings.rtCornerX - settings.lbCornerX,
                settings.rtCornerY - settings.lbCornerY);

            rect.localPosition = new Vector3((settings.rtCornerX + settings.lbCornerX - Screen.width) / 2,
                (settings.rtCornerY + settings.lbCornerY - Screen.height)/2, 0);

        }
        else
        {
            rect.localPosition = new Vector3(0,0,0);

            var aspect = prOverlay.gameObject.GetComponent<ResizeToFitScreenBehavior>();
            aspect.FitImage(settings.fitHorisontal, settings.fitVertical);
        }

      

    }


    private void SaveImageAndPrankClose()
    {
        // Hidden before the screenshot so that its buttons are not saved with it.
        imagePreviewGUI.SetActive(false);
        NPBinding.MediaLibrary.SaveScreenshotToGallery(ImageSaved);

    }

    /// <summary>
    /// The saved flag is ignored, so closing follows either outcome.
    /// </summary>
    private void ImageSaved(bool saved = false)
    {
        PrankClose();
    }

    private void PrankClose()
    {
        if(disableInteraction == true)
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

        // After captures one and two pictureIndex is 1 or 2, so only the camera UI is restored and
        // recording continues. After the third it is 3, and the sequence ends.
        if (listOfPrankImages.Length <= pictureIndex)
        {
            pictureIndex = 0;
            MonoSingleton<RecordController>.Instance.StopRecordingSession();
            PurchaseHelper.PayForPrank (StaticRepository.defaultPrankPrice);
            MonoSingleton<CameraController>.Instance.PreviewVideo();

        }



    }

    private void OpenShutter()
    {
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
    }

}
