/*
 * Shows the fun point balance, refreshed every second, and a reminder panel that offers more
 * points. A repeating check opens the panel when the balance is at or below the reminder margin
 * and the reminder interval has passed since the last reminder. The ShowFunpointsDialog message
 * opens it directly. isDialogOpen blocks a second opening until GetMoreFunPoints or CloseReminder
 * clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FunPointsWidgetBehavior : MonoBehaviour
{
    public Text pointText;
    public Text popupText;
    public Text popupConfirmButtonText;
    public Text popupRejectButtonText;
    public EMOpenCloseMotion panelMotion;
    public GameObject screenObject;

    private Boolean isDialogOpen;
    private INavigationScreen screen;

    void Awake ()
    {
        InitLocale();

        if (screenObject != null)
        {
            screen = screenObject.GetComponent<INavigationScreen>();
        }

        isDialogOpen = false;
        // The first refresh runs after 0.3 seconds, then once per second.
        InvokeRepeating("UpdateValue", 0.3f, 1f);

        if (panelMotion != null)
        {
            // Reminder checks run only when a panel exists: first after 2 seconds, then every 10
            // seconds.
            InvokeRepeating("ShowGetSmilesDialog", 2f, 10f);
        }
        
        Messenger.AddListener(Messeages.ShowFunpointsDialog, ShowDialog);
    }

    private void InitLocale()
    {
        popupText.text = LocalisationService.GetText("FunpointWidget_Text");
        popupConfirmButtonText.text = LocalisationService.GetText("FunpointWidget_Confirm");
        popupRejectButtonText.text = LocalisationService.GetText("FunpointWidget_Reject");
    }

    private void UpdateValue()
    {
        pointText.text = StaticRepository.FunPoints.ToString();
    }
    private void ShowGetSmilesDialog()
    {
        if (StaticRepository.FunPoints > StaticRepository.funPointValuesReminderMargin) return;
        if (isDialogOpen) return;

        // Example: with a frequency of 60, the panel opens only once more than 60 seconds have
        // passed since FunPointsReminderDate.
        if (StaticRepository.funPointValuesReminderFrequencyInSec < new TimeSpan(DateTime.Now.Ticks - StaticRepository.FunPointsReminderDate.Ticks).TotalSeconds)
        {
            ShowDialog();
        }
    }
    private void ShowDialog()
    {
        // A widget without a panel has no reminder to open.
        if (isDialogOpen || panelMotion == null) return;

        isDialogOpen = true;
        // Storing the time here restarts the reminder interval for later checks.
        StaticRepository.FunPointsReminderDate = DateTime.Now;
        panelMotion.Open();
    }
    #region Functions
    public void GetMoreFunPoints()
    {
        isDialogOpen = false;
        screen.NavigateToScene(Scenes.GetSmiles);
    }

    public void CloseReminder()
    {
        isDialogOpen = false;
        panelMotion.Close();
    }
    #endregion 

    void OnDestroy()
    {
        Messenger.Clear();
    }
}
