/*
 * Screen for choosing and configuring pranks before recording. Awake restores saved settings onto
 * each prank button by name and offers a top-up dialog when the fun point balance is low. Start
 * runs the upgrade check and sends the user to the start scene when the terms are not agreed. A
 * SavePrankSettings message collects the settings of every button into the repository. Navigation
 * pushes or pops the stack and closes both the background and the panel. The scene at the top of
 * the stack loads once the panel close ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;

public class SelectPrankBehavior : MonoSingleton<SelectPrankBehavior>, INavigationScreen
{
    public SelectPrankButtonBehavior[] prankButtonList;
    public EMOpenCloseMotion panelMotion;
    public EMOpenCloseMotion backgroundMotion;
    public Text hintText;
    public GameObject backButton;
    public GameObject settingsButton;

    readonly String defaultBackScene = Scenes.Settings;
    private String confirmTopUp;
    private String declineTopup;
    private String[] buttons;

    // Use this for initialization
    void Start()
    {
        // InitVar runs in Awake too; this second call fills the labels again before the screen
        // controls are set up.
        InitVar();
        UpgradeManager.ValidateAndUpgrade();
        CheckIfTermAndConditionsSatisfied();

        // The scene pushes its own name only when it is not already on top, so arriving through
        // NavigateToScene does not push it twice.
        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName())
        {
            NavigationController.Push(SceneManager.GetActiveScene().name);
        }

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);
        // While this listener is registered, a SavePrankSettings broadcast rebuilds the stored
        // settings list.
        Messenger.AddListener(Messeages.SavePrankSettings, SavePrankSettings);

        InitScreenControls();
    }

    void Awake()
    {
        InitVar();
        InitPrankSettings();
        ValidateFunpointBalance();
    }

    private void InitVar()
    {
        confirmTopUp = LocalisationService.GetText("SelectPrank_GetMorePointConfirm");
        declineTopup = LocalisationService.GetText("SelectPrank_GetMorePointReject");
        buttons = new String[] { declineTopup, confirmTopUp };
    }

    private void CheckIfTermAndConditionsSatisfied()
    {
        if (!StaticRepository.TermsAgreed)
        {
            SceneManager.LoadScene(Scenes.Start);
        }
    }
    private void ValidateFunpointBalance()
    {
        // Example: with a margin of 0, a balance of 0 shows the dialog and a balance of 1 skips
        // it.
        if (StaticRepository.FunPoints > StaticRepository.lowerMarginFunPoints) return;

        string message = LocalisationService.GetText("SelectPrank_NegativeBalanceMsg");
        // Dialog buttons were set up by InitVar in Awake, before this check.
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(LocalisationService.GetText("SelectPrank_NegativeBalanceTitle"), message, buttons, TopupFunpointBalance);        
    }
    public void TopupFunpointBalance(string _buttonPressed)
    {
        // Only the confirm label leads to GetSmiles. Any other button leaves the player on this
        // screen.
        if (_buttonPressed != confirmTopUp) return;

        NavigateToScene(Scenes.GetSmiles);
    }

    public void InitScreenControls()
    {
        // When the scene below this one is the start scene Back is shown instead of Settings.
        if (NavigationController.PeekPreviousSceneName() == Scenes.Start)
        {
            // Back is shown instead of Settings when the scene below this one is the start scene.
            backButton.SetActive(true);
            settingsButton.SetActive(false);
        }
        else
        {
            backButton.SetActive(false);
            settingsButton.SetActive(true);
        }
    }
    public void SavePrankSettings()
    {
        // The list is rebuilt from scratch in button order and replaces whatever was stored.
        List<PrankSettings> lstSettings = new List<PrankSettings>();

        for (int i = 0; i < prankButtonList.Length; i++)
        {
            PrankSettings settings = prankButtonList[i].GetSettings();
            lstSettings.Add(settings);
        }

        StaticRepository.PrankSettings = lstSettings;
    }

    public void ShowHint(String hint)
    {
        hintText.text = hint;
    }
    // load save game settings
    private void InitPrankSettings()
    {
        List<PrankSettings> lstSettings = StaticRepository.PrankSettings;
        // With nothing saved, every button keeps its current settings.
        if (lstSettings == null || lstSettings.Count == 0) return;

        for (int i = 0; i < prankButtonList.Length; i++)
        {
            // Matching is by name. A button without a saved entry keeps its settings, and when
            // several entries share a name the first one is used.
            PrankSettings settings = lstSettings.FirstOrDefault(x => x.name == prankButtonList[i].PrankSettings.name);
            if (settings != null)
            {
                prankButtonList[i].SetSettings(settings);
            }
        }
    }

    #region nav
    public void ButtonSaveClick()
    {
        // SavePrankSettingsExtended listeners run before the stack changes and the close motions
        // start.
        Messenger.Broadcast(Messeages.SavePrankSettingsExtended);
        NavigateToScene(Scenes.Camera);
    }
    public void ButtonSettingsClick()
    {
        Messenger.Broadcast(Messeages.SavePrankSettingsExtended);
        NavigateToScene(Scenes.Settings);
    }
    public void ButtonCancelClick()
    {
        CloseScene();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.CloseScene();
        }
    }

    public void CloseBackground()
    {
        backgroundMotion.Close();
    }
    public void OpenBackground()
    {
        backgroundMotion.Open();
    }
    public void HelpClick()
    {
        StaticRepository.HelpTabIndex = HelpIndex.SelectPrank;
        NavigateToScene(Scenes.Help);
    }
    public void NavigateToScene(string sceneName)
    {
        NavigationController.Push(sceneName);
        // The background closes along with the panel, but only the panel's close end triggers the
        // scene load.
        CloseBackground();
        panelMotion.Close();
    }
    public void CloseScene()
    {
        NavigationController.PopSceneName(defaultBackScene);
        CloseBackground();
        panelMotion.Close();
    }
    #endregion

    private void OnCloseEnd(string arg)
    {
        string goToScene = NavigationController.PeekSceneName(defaultBackScene);
        // Runs after the panel close and loads the top of the stack, with Settings as the
        // fallback.
        Messenger.Clear();
        SceneManager.LoadScene(goToScene);
    }

    void OnDestroy()
    {
        Messenger.Clear();
    }
}
