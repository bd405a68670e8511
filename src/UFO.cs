/*
 * Runs the UFO prank on the live webcam image. The "UFO_Start" message slides the saucer overlay
 * across the screen over 0.4 s. When it arrives, the webcam pauses and both shutters close. 0.3 s
 * later a snapshot is shown with the saucer fixed near the top left and a thumbnail is scheduled.
 * PrankInit must run before the confirm and delete messages reach this object. Closing hides the
 * r_ views, restores the camera UI, stops the recording, charges the default prank price and opens
 * the video preview.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;

public class UFO : MonoBehaviour
{
    
    Texture2D snapShotTex = null;
    public Image snapShotImg;
    public GameObject cameraGUI;
    public GameObject prankOverlay;
    public GameObject imagePreviewGUI;
    public Image r_snapShotImg;
    public GameObject r_prankOverlay;
    public GameObject r_imagePreviewGUI;
    public Sprite[] listOfPrankImages;

    /// <summary>
    /// Only ever reset to false here, so PrankClose's guard never blocks in this class.
    /// </summary>
    private bool disableInteraction = false;

    #region Events

    void Awake()
    {
        Messenger.AddListener("UFO_Init", PrankInit);
        Messenger.AddListener("UFO_Start", PrankStart);
    }

    public void PrankInit()
    {    
        Messenger.AddListener(Messeages.ImagePreview_ConfirmClick, SaveImageAndPrankClose);
        Messenger.AddListener(Messeages.ImagePreview_DeleteClick, PrankClose);
    }

    public void PrankStart()
    {
        disableInteraction = false;

        MonoSingleton<CameraSecondaryShutterController>.Instance.Open(false);
        MoveSoucer(r_prankOverlay);

        // The 0.4 s delay equals the tween length, so the shutters close when the saucer finishes
        // its move.
        Invoke("PrankStartStep2", 0.4f);

    }

    void PrankStartStep2()
    {
       
        MonoSingleton<WebCamUI>.Instance.Pause();
        MonoSingleton<AudioController>.Instance.Play("OpenShutterClick2");
        MonoSingleton<CameraShutterController>.Instance.Shut(0.25f);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut(0.25f);
        Invoke("ShowPicture", 0.3f);
    }

    void ShowPicture()
    {
        TakeSnapShot();
        imagePreviewGUI.SetActive(true);
        prankOverlay.SetActive(true);
        r_prankOverlay.SetActive(true);
        // Both overlays get the first sprite at the same position and size. Any tween position
        // from MoveSoucer is overwritten.
        SelectOverlaySprite(r_prankOverlay);
        SelectOverlaySprite(prankOverlay);
        cameraGUI.SetActive(false);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut();
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Open(0.3f);

        MonoSingleton<RecordController>.Instance.TakeThumbnail(0.4f);
    }

    void TakeSnapShot()
    {        
        if (snapShotTex != null)
        {
            // The last capture's sprite and texture are released before the next one is made.
            Destroy(snapShotImg.sprite);
            Destroy(snapShotTex);
        }
        snapShotTex = MonoSingleton<WebCamUI>.Instance.TakeSnapshot32();
        MonoSingleton<WebCamUI>.Instance.ShowHudCamera(true);

        Sprite snapSprite = Sprite.Create(snapShotTex, new Rect(new Vector2(0, 0), new Vector2(snapShotTex.width, snapShotTex.height)), new Vector2(0.5f, 0.5f));
        r_snapShotImg.sprite = snapSprite;
        snapShotImg.sprite = snapSprite;
        snapShotImg.gameObject.SetActive(true);

        ResizeToFitScreenBehavior resize = snapShotImg.gameObject.GetComponent<ResizeToFitScreenBehavior>();
        resize.ResizeImage(false);
        
        r_snapShotImg.gameObject.SetActive(true);
        ResizeToFitScreenBehavior recordedResize = r_snapShotImg.gameObject.GetComponent<ResizeToFitScreenBehavior>();
        recordedResize.ResizeImage(false);
    }

    void SelectOverlaySprite(GameObject overlayGO)
    {
        Image prankImage = overlayGO.GetComponent<Image>();
        prankImage.sprite = listOfPrankImages[0];

        RectTransform rt = prankImage.GetComponent<RectTransform>();
        // The position is a fraction of the screen size. On a 1080x1920 screen it is (-216, 768).
        rt.localPosition = new Vector3(-Screen.width * 0.2f, Screen.height * 0.4f, 0);
        // One fifth of the texture size, using integer division. A 512x300 texture gives 102x60.
        rt.sizeDelta = new Vector2(prankImage.sprite.texture.width / 5, prankImage.sprite.texture.height / 5);
    }

    void MoveSoucer(GameObject prOverlay)
    {
        prOverlay.SetActive(true);

        Image prankImage = prOverlay.GetComponent<Image>();
        prankImage.sprite = listOfPrankImages[0];
        RectTransform rt = prankImage.GetComponent<RectTransform>();

        rt.sizeDelta = new Vector2(prankImage.sprite.texture.width / 5, prankImage.sprite.texture.height / 5);

        // The saucer starts at +0.7 of the screen width and ends at -0.7. On a 1080 px wide screen
        // that is 756 to -756.
        rt.localPosition = new Vector3(Screen.width * 0.7f, Screen.height * 0.4f, 0);
        rt.DOLocalMove(new Vector3(-Screen.width * 0.7f, Screen.height * 0.4f, 0), 0.4f);

    }

    void SaveImageAndPrankClose()
    {
        imagePreviewGUI.SetActive(false);
        NPBinding.MediaLibrary.SaveScreenshotToGallery(ImageSaved);
    }

    void ImageSaved(bool saved = false)
    {
        PrankClose();
    }
    
    void PrankClose()
    {
        if (disableInteraction)
            return;
        
        r_snapShotImg.gameObject.SetActive(false);

        r_prankOverlay.SetActive(false);
        r_imagePreviewGUI.SetActive(false);
        MonoSingleton<WebCamUI>.Instance.HideHudCamera();
        MonoSingleton<WebCamUI>.Instance.ShowFirstCamera();
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut();
        MonoSingleton<UIController>.Instance.InitCameraUI();
        // Recording stops before payment and before the preview, so the preview shows the finished
        // recording.
        MonoSingleton<RecordController>.Instance.StopRecordingSession();

        // The price is charged on every close, whether the photo was saved or deleted.
        PurchaseHelper.PayForPrank(StaticRepository.defaultPrankPrice);
        MonoSingleton<CameraController>.Instance.PreviewVideo();
    }

    void OpenShutter()
    {
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
    }

    void OpenSecondaryShutter()
    {
        MonoSingleton<CameraSecondaryShutterController>.Instance.Open(0.3f);
    }
    #endregion

    void OnDestroy()
    {
        Messenger.Clear();
    }
}
