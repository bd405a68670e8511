/*
 * Runs a photo prank on the live webcam image. The "DeadRelative_Start" message closes the
 * shutter, and 0.3 s later ShowPictureCapture takes a snapshot. It shows the snapshot in both the
 * preview and the r_ copies, with one sprite from listOfPrankImages laid over it. Each capture
 * moves to the next sprite. After the last one, the screen crack starts 3 s later and the sequence
 * begins again. PrankInit must run before the confirm and delete messages reach this object. Both
 * paths end in PrankClose, which does nothing while the final capture has set disableInteraction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class DeadRelative : MonoBehaviour
{

    public CameraCrack cameraCrackPrank;
    Texture2D snapShotTex = null;
    public Image snapShotImg;
    public GameObject imagePreviewGUI;
    public GameObject cameraGUI;
    public GameObject prankOverlay;
    public Sprite[] listOfPrankImages;
    public Image r_snapShotImg;
    public GameObject r_prankOverlay;
    public GameObject r_imagePreviewGUI;
    /// <summary>
    /// Index of the overlay sprite for the next capture. It returns to 0 after the last sprite has
    /// been used.
    /// </summary>
    private int pictureIndex = 0;
    /// <summary>
    /// Set on the capture that uses the last sprite, so confirm and delete cannot close the preview
    /// before the crack. PrankStart clears it.
    /// </summary>
    private bool disableInteraction = false;

    #region Events
    void Awake()
    {
        Messenger.AddListener("DeadRelative_Init", PrankInit);
        Messenger.AddListener("DeadRelative_Start", PrankStart);
    }

    public void PrankInit()
    {        
        Messenger.AddListener(Messeages.ImagePreview_ConfirmClick, SaveImageAndPrankClose);
        Messenger.AddListener(Messeages.ImagePreview_DeleteClick, PrankClose);
    }

    public void PrankStart()
    { 
        // Clearing this here lets the next round close normally after a crack round set it.
        disableInteraction = false;
  
        MonoSingleton<AudioController>.Instance.Play("OpenShutterClick2");
        MonoSingleton<CameraShutterController>.Instance.Shut(0.3f);
        // The 0.3 s delay matches the shutter animation, so the snapshot is taken while the
        // shutter is closed.
        Invoke("ShowPictureCapture", 0.3f);
    }

    void ShowPictureCapture()
    {
        TakeSnapShot();
        imagePreviewGUI.SetActive(true);
        prankOverlay.SetActive(true);
        r_prankOverlay.SetActive(true);
        // The overlays are chosen before pictureIndex moves on, so the first capture uses sprite
        // 0.
        SelectOverlaySprite(prankOverlay);
        SelectOverlaySprite(r_prankOverlay);
        cameraGUI.SetActive(false);        
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut();
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Open(0.3f);

        // With 3 sprites, captures use sprites 0, 1 and 2. After the third capture the index
        // becomes 3, which is at least Length, so interaction is blocked, BreakScreen is scheduled
        // and the index goes back to 0.
        pictureIndex++;
        if(listOfPrankImages.Length <= pictureIndex)
        {
            disableInteraction = true;
            Invoke("BreakScreen", 3);
            pictureIndex = 0;
        }
        // This is true only on the capture that wrapped the index. That means a recording
        // thumbnail is taken only for the capture that uses the last sprite.
        if (pictureIndex == 0)
        {
            MonoSingleton<RecordController>.Instance.TakeThumbnail(0.4f);
        }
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

        // The rect covers the whole texture and the pivot is the centre. One sprite is shared by
        // the normal and r_ images, so the Destroy above frees it for both.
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

    void SelectOverlaySprite(GameObject prOverlay)
    {        
        Image prankImage = prOverlay.GetComponent<Image>();

        // When the index is out of range the overlay gets no sprite and returns before resizing.
        // This guards an empty listOfPrankImages.
        if (listOfPrankImages.Length <= pictureIndex)
        {
            prankImage.sprite = null;
            return;
        }

        prankImage.sprite = listOfPrankImages[pictureIndex];

        ResizeToFitScreenBehavior resize = prOverlay.GetComponent<ResizeToFitScreenBehavior>();
        resize.ResizeImage(true);
    }

    void SaveImageAndPrankClose()
    {
        imagePreviewGUI.SetActive(false);
        // The gallery save runs first and its callback closes the prank. The saved flag passed to
        // ImageSaved is ignored.
        NPBinding.MediaLibrary.SaveScreenshotToGallery(ImageSaved);
    }

    void ImageSaved(bool saved = false)
    {
        PrankClose();
    }
    
    void PrankClose()
    {
        // This is the only guard against closing during the crack round, and it also blocks the
        // save path.
        if (disableInteraction)
            return;
        
        r_snapShotImg.gameObject.SetActive(false);
        
        r_prankOverlay.SetActive(false);
        r_imagePreviewGUI.SetActive(false);

        MonoSingleton<WebCamUI>.Instance.HideHudCamera();
        MonoSingleton<WebCamUI>.Instance.ShowFirstCamera();
        MonoSingleton<CameraSecondaryShutterController>.Instance.Shut();
        MonoSingleton<UIController>.Instance.InitCameraUI();
    }

    void OpenShutter()
    {
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
    }

    void BreakScreen()
    {
        cameraCrackPrank.CameraCrackPrankShow();
    }

    #endregion

    void OnDestroy()
    {
        Messenger.Clear();
    }
}
