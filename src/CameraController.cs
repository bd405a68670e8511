/*
 * Drives the camera scene. On load it closes the shutter and shows an initialising message. After
 * short delays it broadcasts the selected prank's init message, reopens the shutter and can start
 * a recording after StaticRepository.RecordDelay. Button handlers turn UI clicks into scene
 * changes, prank broadcasts or RecordController calls, and each scene change is pushed onto
 * NavigationController before loading. Localised dialog labels are read in Start and kept in
 * fields, and the native alert callbacks identify the pressed button by comparing its text with
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class CameraController : MonoSingleton<CameraController>
{
    
    private readonly string defaultBackScene = Scenes.Camera;
    
    /// <summary>
    /// Quit dialog labels; QuitApplicationConfirm tells the buttons apart only by this text.
    /// </summary>
    private static string confirmAgreement;
    private static string declineAgreement;
    
    /// <summary>
    /// Order given to the quit dialog: decline first, then confirm.
    /// </summary>
    private string[] m_buttons;
    

    /// <summary>
    /// Preview dialog labels. PreviewConfirm compares the pressed text against them in turn, so if
    /// two localised texts were equal, the disable-reminder check would win.
    /// </summary>
    private static string confirmPreview;
    private static string declinePreview;
    private static string declinePreviewDisable;
    private string[] pr_buttons;

    /// <summary>
    /// The navigation stack is reset, and then this scene is pushed unless it is already on top, so
    /// back navigation starts from here.
    /// </summary>
    void Start()
    {
        NavigationController.Clear();
        // When terms are not agreed the start scene is loaded, but the rest of Start still runs in
        // this frame.
        CheckIfTermAndConditionsSatisfied();

        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName(null) )
        {
            NavigationController.Push(SceneManager.GetActiveScene().name);
        }

        InitVar();
       
    }

    private void InitVar()
    {
        confirmAgreement = LocalisationService.GetText("MSG_QuitApplicationYes");
        declineAgreement = LocalisationService.GetText("MSG_QuitApplicationNo");
        m_buttons = new string[] { declineAgreement, confirmAgreement};

        confirmPreview = LocalisationService.GetText("MSG_PreviewRecordedYes");
        declinePreview = LocalisationService.GetText("MSG_PreviewRecordedNo");
        declinePreviewDisable = LocalisationService.GetText("MSG_PreviewRecordedDisableReminder");
        pr_buttons = new string[] { declinePreview, confirmPreview , declinePreviewDisable};
    }

    /// <summary>
    /// Awake runs before Start, so the delays count from object creation: prank init at 0.1 s,
    /// shutter open at 0.5 s, and StartRecording after RecordDelay when auto recording is on.
    /// </summary>
    void Awake()
    {
        MonoSingleton<WebCamUI>.Instance.PresetCameraSettings();
        MonoSingleton<CameraShutterController>.Instance.Shut();
        MonoSingleton<UIController>.Instance.ShowMessage(LocalisationService.GetText("Initialising"));

        // Invoke finds these methods by name, so renaming InitPrank, OpenSutter or StartRecording
        // silently stops the call.
        Invoke("InitPrank", 0.1f);
        Invoke("OpenSutter", 0.5f);

        if (StaticRepository.StartRecordAuto)
        {

            Invoke("StartRecording", StaticRepository.RecordDelay);
        }
    }

    private void CheckIfTermAndConditionsSatisfied()
    {
        if (StaticRepository.TermsAgreed == false)
        {
            SceneManager.LoadScene(Scenes.Start);
        }
    }

    /// <summary>
    /// The prank is chosen by message name. With SelectedPrank "BrokenScreen" the broadcast is
    /// "BrokenScreen_Init", which CameraCrack subscribes to.
    /// </summary>
    private void InitPrank()
    {
        string prankInitMsg = StaticRepository.SelectedPrank + "_Init";

        Messenger.Broadcast(prankInitMsg);

        MonoSingleton<UIController>.Instance.HideMessage();
    }

    private void OpenSutter()
    {
        MonoSingleton<AudioController>.Instance.Play("OpenShutter");
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
    }

    /// <summary>
    /// A running recording is stopped before the gallery scene loads.
    /// </summary>
    public void GalleryClick()
    {
        if (MonoSingleton<RecordController>.Instance.IsRecording() == true)
        {
            MonoSingleton<RecordController>.Instance.StopRecording();
        }

        NavigateToScene(Scenes.Everyplay);
    }

    /// <summary>
    /// The shutter closes over 0.3 s and navigation waits 0.5 s, so the scene changes after the
    /// close animation.
    /// </summary>
    public void SettingsClick()
    {
        MonoSingleton<AudioController>.Instance.Play("OpenShutter");
        MonoSingleton<CameraShutterController>.Instance.Shut(0.3f);
        Invoke("NavigateToSettings", 0.5f);
    }

    /// <summary>
    /// For SelectedPrank "CustomImage" this sends "CustomImage_Start", which reaches
    /// CustomImage.PrankStart.
    /// </summary>
    public void CaptureClick()
    {
        string prankStartMsg = StaticRepository.SelectedPrank + "_Start";

        Messenger.Broadcast(prankStartMsg);
    }

    /// <summary>
    /// Uses the same RecordDelay as the auto start in Awake.
    /// </summary>
    public void RecordClick()
    {
        Invoke("ToggleRecording", StaticRepository.RecordDelay);
    }

    public void ImagePreview_ConfirmClick()
    {
        Messenger.Broadcast(Messeages.ImagePreview_ConfirmClick);
    }

    public void ImagePreview_DeleteClick()
    {
        Messenger.Broadcast(Messeages.ImagePreview_DeleteClick);
    }

    public void SwapCameraClick()
    {

        NavigateToScene("CameraSettings");
    }

    public void MultiPictureClick()
    {
        NavigateToScene(Scenes.SelectPrank);
    }

    public void PreviewRecordClick()
    {
        RecordController.PreviewRecord();
    }

    private void NavigateToSettings()
    {
        NavigateToScene(Scenes.Settings);
    }

  
    public void ToggleRecording()
    {
        MonoSingleton<RecordController>.Instance.ToggleRecordingSession();        
    }

    public void StartRecording()
    {
        MonoSingleton<RecordController>.Instance.StartRecordingSession();
    }

    public void StopRecording()
    {  
        MonoSingleton<RecordController>.Instance.StopRecordingSession();        
    }

    /// <summary>
    /// Unity reports the Android back button as Escape, so back opens the quit dialog.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitApplicationClick();
        }
    }

    public void QuitApplicationClick()
    {
        string alertMsg = LocalisationService.GetText("MSG_QuitApplicationText");

        NPBinding.UI.ShowAlertDialogWithMultipleButtons(
                    LocalisationService.GetText("MSG_QuitApplicationTitle"),
                    alertMsg, m_buttons, QuitApplicationConfirm);
    }

    /// <summary>
    /// Any other button, decline included, leaves the app running.
    /// </summary>
    public void QuitApplicationConfirm(string _buttonPressed)
    {

        if (_buttonPressed != confirmAgreement)
        {
            return;
        }

        Application.Quit();
    }
    /// <summary>
    /// Called by the prank close paths after they stop recording. The dialog appears only when
    /// reminders are on, recording is supported and a recorded video exists.
    /// </summary>
    public void PreviewVideo()
    {
        if (StaticRepository.DisablePreviewReminder)
        {
            return;
        }

        if (RecordController.IsSupported() == false)
        {
            return;
        }

        if (StaticRepository.EveryplayRecordExists == false)
        {
            return;
        }

        ShowPreviewModal();

    }

    public void ShowPreviewModal()
    {
        string alertMsg = LocalisationService.GetText("Camera_PreviewRecordedConfirmMsg");

        NPBinding.UI.ShowAlertDialogWithMultipleButtons(
                    LocalisationService.GetText("Camera_PreviewRecordedConfirmTitle"),
                    alertMsg, pr_buttons, PreviewConfirm);
    }

    /// <summary>
    /// The disable-reminder button sets the flag PreviewVideo checks first, so later prank endings
    /// show no dialog; decline does nothing.
    /// </summary>
    public void PreviewConfirm(string _buttonPressed)
    {

        if (_buttonPressed == declinePreviewDisable)
        {
            StaticRepository.DisablePreviewReminder = true;
            return;
        }

        if (_buttonPressed != confirmPreview)
        {
            return;
        }

        RecordController.PreviewRecord();
    }
  

    /// <summary>
    /// The push comes before the load. Start on the camera scene skips its own push when the name
    /// is already on top, so returning here is not recorded twice.
    /// </summary>
    public void NavigateToScene(string sceneName)
    {
        NavigationController.Push(sceneName);
        SceneManager.LoadScene(sceneName);
    }

    public void CloseScene()
    {
       
        Application.Quit();
    }

}
