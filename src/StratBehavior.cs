/*
 * Runs the start screen, where the user picks a language, enters an age and accepts the terms
 * before moving to the Help scene. A typed age below 5 shows a native validation alert. Otherwise
 * a confirmation dialog with decline and confirm buttons appears. Confirming stores the age and
 * agreement in StaticRepository and pushes Help onto the navigation stack. The scene loads only
 * after the panel's close animation ends, while Escape or DisagreeClick quit the app.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StratBehavior : MonoBehaviour {

    public EMOpenCloseMotion panelMotion;
    public InputField userAgeText;

    string[] m_buttons {get;set;}
    static string confirmAgreement;
    static string declineAgreement;

    void Start () {
        InitVar();

        // The current scene is pushed only if it is not already on top, so the same name is not
        // stacked twice in a row.
        if(SceneManager.GetActiveScene().name != NavigationController.PeekSceneName(null))
            NavigationController.Push(SceneManager.GetActiveScene().name);

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);
	}

	public void SelectLanguage(string language){
		if (StaticRepository.LocaleCode != language) {
			StaticRepository.LocaleCode = language;
			// Reloading the scene after re-initialising makes Start fetch the button labels again
			// in the new language.
			LocalisationService.Init ();
			SceneManager.LoadScene (Scenes.Start);
		}
	}

    void InitVar(){
        confirmAgreement = LocalisationService.GetText("Start_Screen_Confirm_Yes");
        declineAgreement = LocalisationService.GetText("Start_Screen_Confirm_No");

        // AgreeConfirm matches the pressed button by its label text against confirmAgreement, not
        // by its index.
        m_buttons = new string[]{declineAgreement, confirmAgreement};
    }

    int UserAge
    {
        get
        {
            // Empty or non-numeric text parses to 0, so "abc" gives 0 and AgreeClick treats it as
            // under 5.
            int userAge = 0;
            int.TryParse(userAgeText.text, out userAge);
            return userAge;
        }
    }

    public void DisagreeClick(){
        Application.Quit();
    }

    public void AgreeClick(){
        if(UserAge < 5)
            ShowValidationMessage();
        else
            ShowAgreePopup();
    }

    void ShowValidationMessage(){
        var message = LocalisationService.GetText("Start_Screen_Validation_Text");
        var title = LocalisationService.GetText("Start_Screen_Validation_Title");
        var confirmButton = LocalisationService.GetText("Start_Screen_Validation_Button");

        NPBinding.UI.ShowAlertDialogWithSingleButton(title, message, confirmButton, 
                                                     (_buttonPressed) =>  
        {
            ValidationConfirmed("Closed");
            ValidationConfirmed("ButtonPressed");
        });
    }

    void ValidationConfirmed(string arg)
    {
    }

    void ShowAgreePopup(){
        // The age is passed as the first format argument.
        var message = String.Format(LocalisationService.GetText("Start_Screen_Confirm_Text"), UserAge);
        var title = LocalisationService.GetText("Start_Screen_Confirm_Title");
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(title, message, m_buttons, AgreeConfirm);
    }

    public void AgreeConfirm(string _buttonPressed){
        // Any other label, including decline, returns without storing anything.
        if(_buttonPressed != confirmAgreement) return;

        StaticRepository.UserAge = UserAge;
        StaticRepository.TermsAgreed = true;
        StaticRepository.HelpTabIndex = 0;

        NavigateToScene (Scenes.Help);
    }

    void Update(){
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void NavigateToScene(string sceneName){
        // The scene is pushed before closing because OnCloseEnd loads whatever is on top of the
        // stack.
        NavigationController.Push(sceneName);
        panelMotion.Close(false);
    }

    void OnCloseEnd(string arg){
        var sceneName = NavigationController.PeekSceneName(string.Empty);

        Messenger.Clear();
        SceneManager.LoadScene(sceneName);
    }

    void OnDestroy(){
        Messenger.Clear();
    }
}
