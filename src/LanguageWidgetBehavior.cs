/*
 * Shows the flag for the current locale and a panel for choosing a language. Picking a different
 * locale stores it, reinitialises localisation and reloads the Settings scene. Picking the current
 * locale only closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LanguageWidgetBehavior : MonoBehaviour
{
    public EMOpenCloseMotion panelMotion;
    public Image flag;
    public LanguageFlagSettings[] languageFlags;

    Boolean isDialogOpen;

    void Awake()
    {
        isDialogOpen = false;
        InitFlags();
    }

    public void InitFlags()
    {
        for (Int32 i = 0; i < languageFlags.Length; i++)
        {
            // The loop does not stop at a match, so with duplicate locales the last sprite wins.
            // With no match, the sprite stays unchanged.
            if (languageFlags[i].locale == StaticRepository.LocaleCode)
            {
                flag.sprite = languageFlags[i].flagSprite;
            }
        }
    }

    private void ShowPanel()
    {
        if (isDialogOpen) return;

        isDialogOpen = true;
        panelMotion.Open();
    }
    public void ClosePanel()
    {
        isDialogOpen = false;
        panelMotion.Close();
    }

    #region Functions
    public void SelectLanguage(String language)
    {
        if (StaticRepository.LocaleCode != language)
        {
            StaticRepository.LocaleCode = language;
            // The service is reinitialised before the reload, so the reloaded scene reads its
            // texts in the new locale.
            LocalisationService.Init();
            SceneManager.LoadScene(Scenes.Settings);
        }

        ClosePanel();
    }
    #endregion
}
