/*
 * Shows a live preview from one webcam device at a time and lets the user step through the listed
 * devices. It stores the chosen device as the first camera name, keeps a saved second-camera flag,
 * and prints a localized report of the selected cameras and recording support. Awake wires the
 * toggle listener, opens the first device, fills the report and then sets the toggle from the
 * saved flag. Start puts this scene on the navigation stack and hooks the panel's close event.
 * Leaving pushes or pops a scene name and closes the panel, and the scene on top of the stack is
 * loaded only when the close animation ends.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;

public class CameraSettingsBehavior : MonoBehaviour, INavigationScreen
{
    /// <summary>
    /// Fallback passed to the navigation stack both when this screen is popped and when the next
    /// scene is peeked.
    /// </summary>
    readonly string defaultBackScene = Scenes.Settings;

    /// <summary>
    /// Index into devices; NextCameraClick wraps it back to 0 past the end.
    /// </summary>
    private int currentDeviceIndex = 0;
    /// <summary>
    /// Replaced on every device change, and stopped and destroyed in OnDestroy.
    /// </summary>
    private WebCamTexture webCamTexture;
    private WebCamDevice[] devices = null;

    public RawImage imgCam;
    public RectTransform imgRT;

    public EMOpenCloseMotion panelMotion;
    public Toggle secondCameraSelected;
    public Text infoText;

    void Start()
    {
        // The scene is pushed only when it is not already on top, so arriving through another
        // screen's NavigateToScene, which pushed it, does not add it twice.
        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName())
            NavigationController.Push(SceneManager.GetActiveScene().name);

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);
    }

    void Awake()
    {
        // The listener is added before SelectToggles, so when that sets isOn to a new value this
        // handler runs too.
        secondCameraSelected.onValueChanged.AddListener(SecondCameraEnabledToggleChange);
        InitCamera();
        SelectToggles();
    }

    private void InitCamera()
    {
        devices = WebCamTexture.devices;
        // Every visit to this screen starts at the first listed device and overwrites the stored
        // first camera name with it. With no device listed the stored name stays.
        currentDeviceIndex = 0;
        SelectCamera();
        BuildReportText();
    }

    private void SelectCamera()
    {
        // The old texture is stopped and destroyed before a new one is made, so switching devices
        // does not leave two textures running.
        if (webCamTexture != null)
            DestroyCameraObject();

        webCamTexture = new WebCamTexture();
        imgCam.texture = webCamTexture;
        // With no devices the new texture keeps its default device and still plays.
        if (devices.Length > 0)
            webCamTexture.deviceName = StaticRepository.FirstCameraName = devices[currentDeviceIndex].name;
        webCamTexture.Play();
        SetCameraAspectRatio();
    }

    private void SelectToggles()
    {
        // SecondCameraEnabled is nullable. A saved value wins; otherwise the default is whether
        // any front-facing device exists, and that default is saved.
        if (SaveRepository.SecondCameraEnabled != null)
            secondCameraSelected.isOn = (bool)SaveRepository.SecondCameraEnabled;
        else
        {
            var state = ValidateSecondCamera();
            secondCameraSelected.isOn = state;
            SaveRepository.SecondCameraEnabled = state;
        }
    }
    private bool ValidateSecondCamera()
    {
        // An empty device list gives false.
        for (int i = 0; i < devices.Length; i++)
            if (devices[i].isFrontFacing)
                return true;
        return false;
    }
    private void DestroyCameraObject()
    {
        webCamTexture.Stop();
        DestroyObject(webCamTexture);
    }
    private void BuildReportText()
    {
        var sb = new StringBuilder();
        sb.AppendLine(LocalisationService.GetText("First_Camera_Selected") + StaticRepository.FirstCameraName);
        sb.AppendLine(LocalisationService.GetText("Second_Camera_Selected") + StaticRepository.SecondCameraName);
        // While RecordingIsSupported is null the line shows the Unknown text instead of yes or no.
        sb.AppendLine(LocalisationService.GetText("Recording_Supported") +
                        (StaticRepository.RecordingIsSupported == null ?
                            LocalisationService.GetText("Recording_Supported_Unknown") :
                            (bool)StaticRepository.RecordingIsSupported ?
                                LocalisationService.GetText("Recording_Supported_Yes") :
                                LocalisationService.GetText("Recording_Supported_No")
                        ));
        // Audio counts as supported only when permission is granted and audio recording is
        // supported.
        sb.AppendLine(LocalisationService.GetText("Audio_Recording_Supported") +
                        (!RecordController.IsRecordingPermissionGranted() || !RecordController.IsAudioRecordingSupported() ?
                            LocalisationService.GetText("Recording_Supported_No") : LocalisationService.GetText("Recording_Supported_Yes"))
                      );
        var connText = ConnectionIssuesText();
        // ConnectionIssuesText gives null when recording is known to be supported, the connect
        // message when offline, and an empty string otherwise; only the message adds a line.
        if (!string.IsNullOrEmpty(connText))
            sb.AppendLine(connText);

        infoText.text = sb.ToString();
    }

    private string ConnectionIssuesText()
    {
        if (StaticRepository.RecordingIsSupported ?? false)
            return null;

        var internet = NPBinding.NetworkConnectivity.IsConnected;
        if (!internet)
            return LocalisationService.GetText("MSG_PleaseConnectNetwork");

        return String.Empty;
    }

    public void HelpClick()
    {
        StaticRepository.HelpTabIndex = HelpIndex.CameraSettings;
        NavigateToScene(Scenes.Help);
    }

    public void ButtonSettingsClick()
    {
        NavigateToScene(Scenes.Settings);
    }

    public void NextCameraClick()
    {
        currentDeviceIndex++;
        // With 1 device the index returns to 0 on every click. With none it goes 1 and then 0, and
        // SelectCamera does not index the empty list.
        if (currentDeviceIndex >= devices.Length)
            currentDeviceIndex = 0;
        SelectCamera();
    }

    public void SaveClick()
    {
        NavigateToScene(Scenes.Camera);
    }

    void SecondCameraEnabledToggleChange(bool state)
    {
        // The flag can be saved as true only when a front-facing device exists; the toggle keeps
        // whatever the user set.
        if (ValidateSecondCamera())
            SaveRepository.SecondCameraEnabled = state;
        else
            SaveRepository.SecondCameraEnabled = false;
    }

    private void SetCameraAspectRatio()
    {
        var ratioX = webCamTexture.width / (float)Screen.width;
        var ratioY = webCamTexture.height / (float)Screen.height;

        // The screen side whose ratio is smaller is filled. For a 1280x720 texture on a 1080x1920
        // screen, ratioX is 1.19 and ratioY is 0.375, so the vertical branch gives 1080 by 607.5.
        // A 640x480 texture on a 1920x1080 screen gives 0.33 against 0.44, so the horizontal
        // branch gives 1440 by 1080.
        if (ratioX < ratioY)
            SetResolutionHorisontal();
        else
            SetResolutionVertical();
    }

    private void SetResolutionHorisontal()
    {
        var x = Screen.height * (webCamTexture.width / (float)webCamTexture.height);
        imgRT.sizeDelta = new Vector2(x, Screen.height);
    }
    private void SetResolutionVertical()
    {
        var y = Screen.width / (webCamTexture.width / (float)webCamTexture.height);
        imgRT.sizeDelta = new Vector2(Screen.width, y);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            CloseScene();
    }

    public void NavigateToScene(string sceneName)
    {
        // The push comes before Close so the peek in OnCloseEnd finds the target on top.
        NavigationController.Push(sceneName);
        panelMotion.Close();
    }

    public void CloseScene()
    {
        // The pop removes this screen so the peek in OnCloseEnd lands on the screen below it.
        NavigationController.PopSceneName(defaultBackScene);
        panelMotion.Close();
    }

    private void OnCloseEnd(string arg)
    {
        Messenger.Clear();
        SceneManager.LoadScene(NavigationController.PeekSceneName(defaultBackScene));
    }
    private void OnDestroy()
    {
        // Releases the camera texture and the preview image component.
        DestroyCameraObject();
        DestroyObject(imgCam);
        Messenger.Clear();
    }
}
