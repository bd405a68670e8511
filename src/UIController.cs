/*
 * Drives the camera HUD. Timers started in Awake update the clock every 0.5 s and show the focus
 * and recording markers every 0.1 s, based on RecordController.IsRecording, so a paused recording
 * hides them. Every 3 s the focus motion replays while the marker is visible. OnPlayEnd rewinds
 * the motion so the next replay starts from the beginning. InitCameraUI restores the camera view
 * after a prank: the webcam resumes and the shutter closes. 0.5 s later the preview is hidden and
 * the camera GUI is shown, and after another 0.5 s the shutter opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIController : MonoSingleton<UIController> {

    public Image snapShotImg;

    public GameObject imagePreviewGUI;
    public GameObject cameraGUI;
    public GameObject prankOverlay;
    public EMSimpleMotion focusMotion;
    public Text timeText;
    public Text infoText;
    public Image focus;
    public Image recordingIsActive;
    public GameObject messageTextObject;
    public Text messageText;

    // Use this for initialization
    void Start()
    {
        focusMotion.onPlayEnd.AddListener(OnPlayEnd);
    }

    void Awake()
    {
        InvokeRepeating("UpdateUI", 0.5f, 0.5f);
        InvokeRepeating("UpdateRecordingStatus", 0.1f, 0.1f);
        InvokeRepeating("BlinkFocus", 1.0f, 3f);
    }

    public void ShowMessage(string text)
    {
        messageTextObject.SetActive(true);
        messageText.text = text;
    }

    public void HideMessage()
    {
        messageTextObject.SetActive(false);
    }


    void UpdateUI()
    {
        timeText.text = DateTime.Now.ToString("HH:mm:ss");
    }

    void UpdateRecordingStatus()
    {
        focus.gameObject.SetActive(MonoSingleton<RecordController>.Instance.IsRecording());
        recordingIsActive.gameObject.SetActive(MonoSingleton<RecordController>.Instance.IsRecording());
    }

    void BlinkFocus()
    {
        // Blinks only while recording makes the focus marker visible.
        if (focus.gameObject.activeSelf)
        {
            focusMotion.PlayMotion();
        }
    }

    void OnPlayEnd(string arg)
    {
        focusMotion.RewindMotion();
    }

    #region Prank Events

    public void InitCameraUI()
    {

        MonoSingleton<WebCamUI>.Instance.Play();

        // The shutter stays closed while the GUI is swapped, so the change happens behind it.
        MonoSingleton<CameraShutterController>.Instance.Shut(0.3f);
        Invoke("ShowCameraGUI", 0.5f);
    }

    public void ShowCameraGUI()
    {

        imagePreviewGUI.SetActive(false);

        prankOverlay.SetActive(false);
        snapShotImg.gameObject.SetActive(false);
        cameraGUI.SetActive(true);

        Invoke("OpenShutter", 0.5f);
    }

    void OpenShutter()
    {
        MonoSingleton<CameraShutterController>.Instance.Open(0.3f);
    }

    #endregion
}
