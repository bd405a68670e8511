/*
 * Edits vibration length, record delay and automatic recording start. Awake loads them from
 * StaticRepository, and SaveSettings writes them back. Saving clears the navigation stack and goes
 * to the camera scene. Back and Escape pop the stack with the camera scene as fallback. The scene
 * loads when the panel's close motion ends. Clearing data works only in test mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class SettingsBehavior : MonoBehaviour, INavigationScreen
{
    public GameObject btnClearDataGO;
    public Slider vibrationSlider;
    public Slider delaySlider;
    public Toggle useRecordButton;
    public Toggle startRecordingAuto;
    public EMOpenCloseMotion panelMotion;
    
    private readonly String defaultBackScene = Scenes.Camera;

    // Use this for initialization
    void Start()
    {
        // The scene pushes its own name only when it is not already on top, so returning through
        // NavigateToScene does not add a duplicate.
        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName())
        {
            NavigationController.Push(SceneManager.GetActiveScene().name);
        }

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);
    }

    void Awake()
    {
        LoadSettings();
    }
    public void ClearData()
    {
        // Outside test mode the call does nothing.
        if (!StaticRepository.testMode) return;

        SaveRepository.ClearRepository();
        CloseScene();
    }

    private void LoadSettings()
    {
        // Unity clamps each assigned value to its slider's min and max range.
        vibrationSlider.value = StaticRepository.VibrationLength;
        delaySlider.value = StaticRepository.RecordDelay;
        startRecordingAuto.isOn = StaticRepository.StartRecordAuto;
    }
    public void SaveSettings()
    {
        StaticRepository.VibrationLength = vibrationSlider.value;
        StaticRepository.RecordDelay = delaySlider.value;
        StaticRepository.StartRecordAuto = startRecordingAuto.isOn;
        // Clearing before the push leaves the camera scene as the only stack entry.
        NavigationController.Clear();
        NavigateToScene(defaultBackScene);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.CloseScene();
        }
    }

    #region Functions
    public void HelpClick()
    {
        StaticRepository.HelpTabIndex = HelpIndex.Settings;
        NavigateToScene(Scenes.Help);
    }
    public void NavigateToScene(string sceneName)
    {
        NavigationController.Push(sceneName);
        panelMotion.Close();
    }

    public void CloseScene()
    {
        NavigationController.PopSceneName(defaultBackScene);
        panelMotion.Close();
    }
    #endregion

    private void OnCloseEnd(string arg)
    {
        // Loads the top of the stack after the close motion, falling back to the camera scene.
        string goToScene = NavigationController.PeekSceneName(defaultBackScene);
        SceneManager.LoadScene(goToScene);
    }
}
