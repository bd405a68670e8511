/*
 * Help and tutorial screen built from tabs, each pairing a toggle with a content panel. The
 * starting tab comes from StaticRepository.HelpTabIndex. Selecting a tab broadcasts
 * HelpPageChange, which closes every other HelpTabBehavior and makes this screen refresh its
 * buttons. When entered from the start scene, Continue and Skip are shown, and finishing or
 * confirming a skip goes to SelectPrank with a cleared stack. Otherwise Back and previous/next
 * paging are shown.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;

public class HelpBehavior : MonoBehaviour
{
    public GameObject buttonBackGo;
    public GameObject buttonContinueGo;
    public GameObject buttonSkipGo;
    public GameObject navigationGo;

    public Button navigationNext;
    public Button navigationPrev;
    public Text navigationText;
    public HelpBehaviorTabConfig[] tabSettings;

    public EMOpenCloseMotion panelMotion;

    static String confirmAgreement;
    static String declineAgreement;

    readonly String defaultBackScene = Scenes.Settings;
    readonly String defaultContinueScene = Scenes.SelectPrank;
    String[] m_buttons;
    
    #region life cycle

    void Start()
    {
        InitVar();

        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName())
        {
            NavigationController.Push(SceneManager.GetActiveScene().name);
        }

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);

        Messenger.AddListener(Messeages.HelpPageChange, TabStatusChanged);

        InitTabSelection();
        InitButtons();
    }
    private void InitVar()
    {
        confirmAgreement = LocalisationService.GetText("Help_Confirm_Yes");
        declineAgreement = LocalisationService.GetText("Help_Confirm_No");
        // This is the button order for the native dialog. SkipConfirm tells the choice apart by
        // comparing the returned label with confirmAgreement.
        m_buttons = new String[] { declineAgreement, confirmAgreement };
    }

    #endregion life cycle

    public void InitButtons()
    {
        // The scene just below this one on the stack tells whether help was opened from the start
        // scene, which means first run.
        String comeFrom = NavigationController.PeekPreviousSceneName();
        Boolean first = (comeFrom == Scenes.Start);

        buttonContinueGo.SetActive(first);
        buttonSkipGo.SetActive(first);
        buttonBackGo.SetActive(!first);
        navigationGo.SetActive(!first);

        if (!first)
        {
            // Previous is disabled on the first tab and Next on the last, which keeps paging
            // inside the tabSettings bounds.
            navigationPrev.interactable = CurrentTabIndex() > 0;
            navigationNext.interactable = !IsLastTab;

            Int32 currentIndex = CurrentTabIndex();
            // The label is "I" for index 0 and the index as a number for every other tab.
            navigationText.text = currentIndex == 0 ? "I" : Convert.ToString(currentIndex);
        }
    }
    private void InitTabSelection()
    {
        Int32 index = StaticRepository.HelpTabIndex;
        // HelpTabIndex must be a valid index into tabSettings. ChangeStatus then closes the other
        // panels and opens this one.
        tabSettings[index].tab.isOn = true;
        tabSettings[index].tabContext.ChangeStatus(true);
    }

    private Boolean IsLastTab
    {
        get { return CurrentTabIndex() == tabSettings.Length - 1; }
    }
    private Int32 CurrentTabIndex()
    {
        for (var i = 0; i < tabSettings.Length; i++)
        {
            if (tabSettings[i].tab.isOn) return i;
        }
        // Returns -1 when no tab toggle is on.
        return -1;
    }
    private void NoveToNextPreviousTab(Int32 moveIndex)
    {
        Int32 index = CurrentTabIndex();
        // The caller must keep index + moveIndex within tabSettings. The buttons are refreshed
        // afterwards so their enabled state matches the new tab.
        tabSettings[index + moveIndex].tab.isOn = true;
        tabSettings[index + moveIndex].tabContext.ChangeStatus(true);
        InitButtons();
    }
    public void NoveToPreviousTab()
    {
        NoveToNextPreviousTab(-1);
    }
    public void NoveToNextTab()
    {
        NoveToNextPreviousTab(1);
    }
    private void TabStatusChanged()
    {
        InitButtons();
    }

    #region Navigation actions
    public void NavigateBackClick()
    {
        CloseScene();
    }
    public void NavigateContinueClick()
    {
        // On the last tab, Continue leaves the tutorial; on any other tab it pages forward one
        // tab.
        if (IsLastTab)
        {
            NavigateToScene(defaultContinueScene);
        }
        else
        {
            NoveToNextTab();
        }
    }
    public void SkipTutorialClick()
    {
        ShowSkipModal();
    }
    public void ShowSkipModal()
    {
        String skipMessage = LocalisationService.GetText("Help_Confirm_Text");
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(LocalisationService.GetText("Help_Confirm_Title"), skipMessage, m_buttons, SkipConfirm);
    }
    public void SkipConfirm(string _buttonPressed)
    {
        // Any other label, including decline, leaves the screen unchanged.
        if (_buttonPressed != confirmAgreement)
        {
            return;
        }

        NavigateToScene(defaultContinueScene);
    }
    #endregion Navigation actions

    #region life cycle

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.CloseScene();
        }
    }

    public void NavigateToScene(string sceneName)
    {
        // The stack is emptied before the push, so the destination becomes its only entry.
        NavigationController.Clear();
        NavigationController.Push(sceneName);
        panelMotion.Close();
    }

    public void CloseScene()
    {
        NavigationController.PopSceneName(defaultBackScene);
        panelMotion.Close();
    }

    private void OnCloseEnd(string arg)
    {
        // Runs when the panel's close motion ends and loads whatever NavigateToScene or CloseScene
        // left on top, with Settings as the fallback.
        string goToScene = NavigationController.PeekSceneName(defaultBackScene);
        SceneManager.LoadScene(goToScene);
    }

    void OnDestroy()
    {
        Messenger.Clear();
    }

    #endregion
}
