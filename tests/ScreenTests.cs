/*
 * Drives each screen through text commands sent with Do: clicks on named handlers, values set into
 * widgets, dialog buttons pressed by their localized label, keys, and file picks. It lets time
 * pass with Wait and checks the current Scene, SaveRepository values, widget state and the logged
 * Lines. Scene changes are checked after Wait(1), because right after the action the old scene is
 * still current. Tests that push a scene before opening a screen use it to check where Escape or
 * Back returns.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    /// <summary>
    /// Counts only lines that are exactly the scene tag plus the name, so every reload of the same
    /// scene adds one; comparing counts tells a reload from staying put.
    /// </summary>
    int Loads(string scene) { return Lines.Count(l => l == "[scene] " + scene); }
    /// <summary>
    /// activeSelf is the object's own flag, so a child reads as shown even when a parent is hidden.
    /// </summary>
    static bool Shown(string name) { return Find(name).activeSelf; }
    /// <summary>
    /// The button is pressed by its translated label, so the key must resolve in whatever language
    /// is in force at that moment.
    /// </summary>
    static void Press(string key) { Do("press " + Text(key)); }

    /// <summary>Age 20 agreed is saved, Help opens once the panel has closed.</summary>
    [Fact]
    public void StartSavesTheAgreedUserAndOpensHelp()
    {
        // Starting at 3 makes the reset to 0 checked below observable.
        StaticRepository.HelpTabIndex = 3;
        Open(Scenes.Start);
        Do("set userAgeText 20", "click StratBehavior.AgreeClick");
        // The confirm message is the localized format string with the entered age filled in.
        Assert.True(Reported(string.Format(Text("Start_Screen_Confirm_Text"), 20)));
        Press("Start_Screen_Confirm_Yes");
        Assert.Equal(20, SaveRepository.UserAge);
        Assert.True(SaveRepository.TermsAgreed);
        Assert.Equal(0, StaticRepository.HelpTabIndex);
        // The scene has not changed yet; Help only becomes current after one second of Wait.
        Assert.Equal(Scenes.Start, Scene);
        Wait(1);
        Assert.Equal(Scenes.Help, Scene);
    }

    /// <summary>No age or one under 5 is refused; a decline saves nothing.</summary>
    [Fact]
    public void StartRejectsAMissingOrYoungAgeAndADecline()
    {
        Open(Scenes.Start);
        var ok = "press " + Text("Start_Screen_Validation_Button");
        // Agree is clicked with no age, then with age 4. Each click must raise the validation
        // dialog, which is dismissed with its button, giving the count of 2 below.
        Do("click StratBehavior.AgreeClick", ok, "set userAgeText 4", "click StratBehavior.AgreeClick", ok);
        Assert.Equal(2, Lines.Count(l => l.StartsWith("[dialog] " + Text("Start_Screen_Validation_Title"))));
        Do("set userAgeText 20", "click StratBehavior.AgreeClick", "press " + Text("Start_Screen_Confirm_No"));
        Wait(1);
        // After a decline neither key exists in ES2 at all, so not even a false or zero was
        // written.
        Assert.False(ES2.Exists(StaticVariables.UserAge) || ES2.Exists(StaticVariables.TermsAgreed));
    }

    /// <summary>A new language reloads Start in it, the same one does not; disagree and Escape quit.</summary>
    [Fact]
    public void StartChangesLanguageAndQuits()
    {
        Open(Scenes.Start);
        // The title is captured in English so the switch can be detected by a changed text.
        var english = Find<Text>("Title").text;
        Do("click StratBehavior.SelectLanguage es");
        Assert.Equal("es", SaveRepository.LocaleCode);
        Assert.NotEqual(english, Find<Text>("Title").text);
        Do("set userAgeText 20", "click StratBehavior.AgreeClick");
        Assert.True(Reported("[dialog] " + Text("Start_Screen_Confirm_Title")));
        Do("click StratBehavior.SelectLanguage es");
        // The count of two is the first open plus the reload caused by switching to es. Choosing
        // es again while the confirm dialog is up adds no load.
        Assert.Equal(2, Loads(Scenes.Start));
        // Disagree and Escape each quit once, hence two quit lines.
        Do("click StratBehavior.DisagreeClick", "key Escape");
        Assert.Equal(2, Lines.Count(l => l.StartsWith("[quit]")));
    }

    /// <summary>The first visit walks the pages one at a time to SelectPrank (a declined Skip stays).</summary>
    [Fact]
    public void HelpFirstVisitWalksTheTabsToSelectPrank()
    {
        Agreed();
        Open(Scenes.Start);
        Open(Scenes.Help);
        Wait(1);
        // On a first visit only the tutorial buttons Continue and Skip are shown, with no Back or
        // tab navigation.
        Assert.True(Shown("Continue") && Shown("Skip"));
        Assert.False(Shown("Back") || Shown("Navigation"));
        // Declining the Skip confirmation keeps the walk in Help, so the loop starts from the
        // first page.
        Do("click HelpBehavior.SkipTutorialClick", "press " + Text("Help_Confirm_No"));
        for (var i = 1; i < 6; i++)
        {
            Do("click HelpBehavior.NavigateContinueClick");
            Wait(1);
            // Filtering Page0 to Page5 by Shown and comparing with one name means exactly page i
            // is visible after each Continue.
            Assert.Equal(new[] { "Page" + i }, Enumerable.Range(0, 6).Select(p => "Page" + p).Where(Shown));
        }
        // The sixth Continue, after Page5, leaves Help.
        Do("click HelpBehavior.NavigateContinueClick");
        Wait(1);
        Assert.Equal(Scenes.SelectPrank, Scene);
        // No previous scene remains, so SelectPrank has nothing to go back to after the tutorial.
        Assert.Null(NavigationController.PeekPreviousSceneName());
    }

    /// <summary>Skip asks; confirm opens SelectPrank.</summary>
    [Fact]
    public void HelpSkipAsksToConfirm()
    {
        Agreed();
        Open(Scenes.Start);
        Open(Scenes.Help);
        Do("click HelpBehavior.SkipTutorialClick", "press " + Text("Help_Confirm_Yes"));
        Wait(1);
        Assert.Equal(Scenes.SelectPrank, Scene);
    }

    /// <summary>Help from Settings opens its tab with Back and Prev/Next.</summary>
    [Fact]
    public void HelpFromAScreenOpensItsTab()
    {
        Agreed();
        // GetSmiles is pushed under Settings so that the final Escape can prove the stack below
        // was left intact.
        NavigationController.Push(Scenes.GetSmiles);
        Open(Scenes.Settings);
        Do("click SettingsBehavior.HelpClick");
        Wait(1);
        Assert.True(Find<UITab>("Tab1").isOn);
        Assert.True(Shown("Back") && Shown("Navigation"));
        Assert.False(Shown("Continue"));
        Assert.Equal("1", Find<Text>("PageNumber").text);
        // After one step back, Prev is no longer interactable, so the label "I" belongs to the
        // first tab.
        Do("click HelpBehavior.NoveToPreviousTab");
        Assert.Equal("I", Find<Text>("PageNumber").text);
        Assert.False(Find<Button>("Prev").interactable);
        // Five Next clicks from the first tab reach the last one, matching the six pages of the
        // tutorial.
        for (var i = 0; i < 5; i++) Do("click HelpBehavior.NoveToNextTab");
        Assert.False(Find<Button>("Next").interactable);
        Do("click HelpBehavior.NavigateBackClick");
        Wait(1);
        Assert.Equal(Scenes.Settings, Scene);
        Do("key Escape");
        Wait(1);
        Assert.Equal(Scenes.GetSmiles, Scene);
    }

    /// <summary>Buy a locked prank, select an owned one, Save opens Camera.</summary>
    [Fact]
    public void SelectPrankBuysAndSelectsPranks()
    {
        Agreed();
        Open(Scenes.SelectPrank);
        Do("click DeadRelative.OnClickPrank");
        // The purchase confirmation names the prank and its price of 3 points.
        Assert.True(Reported(string.Format(Text("MSG_ConfirmPurchasePrank"), "DeadRelative", 3)));
        Press("MSG_Yes");
        Wait(1);
        // 7 is the default balance of 10 minus the price of 3.
        Assert.Equal(7, SaveRepository.FunPoints);
        Assert.True(SaveRepository.PrankSettings.Single(p => p.name == "DeadRelative").puchased);
        // The newly bought prank becomes the selection: its mark, the background sprite and the
        // hint all follow it.
        Assert.True(Shown("DeadRelative/Selected"));
        Assert.False(Shown("BrokenScreen/Selected"));
        Assert.Equal("background_DeadRelative", Find<Image>("Background").sprite.name);
        Assert.Equal(Text("Hint_DeadRelative"), Find<Text>("Hint").text);
        // An owned prank is selected at once, with no dialog.
        Do("click BrokenScreen.OnClickPrank");
        Assert.Equal("BrokenScreen", SaveRepository.SelectedPrank);
        Do("click SelectPrankBehavior.ButtonSaveClick");
        Wait(1);
        Assert.Equal(Scenes.Camera, Scene);
        // Saving creates image settings for CustomImage1 even though that tab was never edited.
        Assert.NotNull(SaveRepository.GetPrankImageSettings("CustomImage1"));
    }

    /// <summary>The saved version is upgraded; a new user goes to Start.</summary>
    [Fact]
    public void SelectPrankUpgradesAndSendsANewUserToStart()
    {
        // An older version is stored so that the overwrite with Application.version can be seen.
        // Without Agreed the user is sent to Start.
        SaveRepository.ApplicationVersion = "0.9";
        Open(Scenes.SelectPrank);
        Assert.Equal(Application.version, SaveRepository.ApplicationVersion);
        Assert.Equal(Scenes.Start, Scene);
    }

    /// <summary>A declined purchase changes nothing; too few points remind; Escape goes back.</summary>
    [Fact]
    public void SelectPrankDeclineAndTooFewPoints()
    {
        Agreed();
        SaveRepository.FunPoints = 4;
        Open(Scenes.GetSmiles);
        Open(Scenes.SelectPrank);
        // A declined purchase writes no PrankSettings key and leaves the default prank selected.
        Do("click UFO.OnClickPrank", "press " + Text("MSG_NoThanks"));
        Assert.False(ES2.Exists(StaticVariables.PrankSettings));
        Assert.Equal(StaticRepository.defaultPrankName, SaveRepository.SelectedPrank);
        // With 4 points this prank cannot be bought. A fail dialog and the Reminder appear, and
        // the balance stays at 4.
        Do("click CustomImageSlide.OnClickPrank");
        Assert.True(Reported("[dialog] " + Text("MSG_PrankPurchaseFail")));
        Assert.True(Shown("Reminder"));
        Assert.Equal(4, SaveRepository.FunPoints);
        Do("key Escape");
        Wait(1);
        Assert.Equal(Scenes.GetSmiles, Scene);
    }

    /// <summary>A balance at the margin warns and leads to GetSmiles.</summary>
    [Fact]
    public void SelectPrankLowBalanceLeadsToGetSmiles()
    {
        Agreed();
        // A balance exactly at the margin already raises the dialog on open, so the margin counts
        // as low.
        SaveRepository.FunPoints = StaticRepository.lowerMarginFunPoints;
        Open(Scenes.SelectPrank);
        Assert.True(Reported("[dialog] " + Text("SelectPrank_NegativeBalanceTitle")));
        Press("SelectPrank_GetMorePointConfirm");
        Wait(1);
        Assert.Equal(Scenes.GetSmiles, Scene);
    }

    /// <summary>Picture, exclusive fit toggles, settings saved on leaving and shown again.</summary>
    [Fact]
    public void CustomImageTabSavesPictureAndSettings()
    {
        Agreed();
        Open(Scenes.SelectPrank);
        var png = Path.Combine(SaveFolder, "pic.png");
        File.WriteAllBytes(png, new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 40, 0, 0, 0, 30 });
        // The second ImageSelect ends in an empty pick, and the width check that follows expects
        // the first picture to remain.
        Do("click CustomImage1.ImageSelect", "pick " + png, "click CustomImage1.ImageSelect", "pick");
        Assert.Equal(40, SaveRepository.GetTexture("CustomImage1").width);
        // Turning CustomSize on switches both fit toggles off and shows the corner inputs.
        Do("set CustomImage1/CustomSize on");
        Assert.False(Find<Toggle>("CustomImage1/FitVertical").isOn || Find<Toggle>("CustomImage1/FitHorisontal").isOn);
        Assert.True(Shown("CustomImage1/LeftBottom") && Shown("CustomImage1/RightTop"));
        // Turning a fit toggle on clears CustomSize and hides the corners again, so the three
        // toggles exclude each other.
        Do("set CustomImage1/FitHorisontal on");
        Assert.False(Find<Toggle>("CustomImage1/CustomSize").isOn);
        Assert.False(Shown("CustomImage1/LeftBottom") || Shown("CustomImage1/RightTop"));
        // Leaving through the Settings button saves the tab. The X corner is stored as 12, and the
        // unparsable "abc" for Y is stored as 0.
        Do("set CustomImage1/CustomSize on", "set CustomImage1/LeftBottom/X 12", "set CustomImage1/LeftBottom/Y abc",
            "click SelectPrankBehavior.ButtonSettingsClick");
        Wait(1);
        Assert.Equal(Scenes.Settings, Scene);
        var saved = SaveRepository.GetPrankImageSettings("CustomImage1");
        Assert.True(saved.customSize && !saved.fitHorisontal);
        Assert.Equal(12, saved.lbCornerX);
        Assert.Equal(0, saved.lbCornerY);
        // A slide tab the test never touched is saved as well.
        Assert.NotNull(SaveRepository.GetPrankImageSettings("CustomImageSlide3"));
        // Reopening SelectPrank restores the toggle, the field text and the corner visibility from
        // the saved settings.
        Open(Scenes.SelectPrank);
        Assert.True(Find<Toggle>("CustomImage1/CustomSize").isOn);
        Assert.Equal("12", Find<InputField>("CustomImage1/LeftBottom/X").text);
        Assert.True(Shown("CustomImage1/LeftBottom"));
    }

    /// <summary>Values shown with their texts; Save stores them and opens Camera.</summary>
    [Fact]
    public void SettingsShowAndSaveTheValues()
    {
        Agreed();
        SaveRepository.VibrationLength = 1200;
        SaveRepository.RecordDelay = 2.5f;
        SaveRepository.StartRecordAuto = true;
        Open(Scenes.Settings);
        Wait(0.5f);
        Assert.Equal(1200, Find<Slider>("Vibration").value);
        Assert.True(Find<Toggle>("StartRecordingAuto").isOn);
        Assert.Equal("2.5", Find<Text>("RecordDelayValue").text);
        // The vibration label is rounded to "800" and the delay label shows one decimal as "3.0",
        // while the saved vibration below keeps 800.4.
        Do("set Vibration 800.4", "set RecordDelay 3", "set StartRecordingAuto off");
        Wait(0.3f);
        Assert.Equal("800", Find<Text>("VibrationValue").text);
        Assert.Equal("3.0", Find<Text>("RecordDelayValue").text);
        Do("click SettingsBehavior.SaveSettings");
        Assert.Equal(800.4f, SaveRepository.VibrationLength);
        Assert.Equal(3f, SaveRepository.RecordDelay);
        Assert.False(SaveRepository.StartRecordAuto);
        Wait(1);
        Assert.Equal(Scenes.Camera, Scene);
        // After Save, Camera is left with no previous scene to go back to.
        Assert.Null(NavigationController.PeekPreviousSceneName());
    }

    /// <summary>Clear data works only in test mode, then goes back in the default language.</summary>
    [Fact]
    public void SettingsClearDataOnlyInTestMode()
    {
        Agreed();
        SaveRepository.LocaleCode = "es";
        // The service is re-initialised after the locale is set, so Settings starts in Spanish.
        LocalisationService.Init();
        NavigationController.Push(Scenes.GetSmiles);
        Open(Scenes.Settings);
        // Without test mode, Clear Data keeps the agreement and stays on Settings.
        Do("click SettingsBehavior.ClearData");
        Wait(1);
        Assert.True(SaveRepository.TermsAgreed);
        Assert.Equal(Scenes.Settings, Scene);
        StaticRepository.testMode = true;
        Do("click SettingsBehavior.ClearData");
        // In test mode the save folder is gone or empty. The screen then returns to the pushed
        // GetSmiles with its English label "Watch a video", even though the locale was es.
        Assert.False(Directory.Exists(SaveFolder) && Directory.EnumerateFiles(SaveFolder).Any());
        Wait(1);
        Assert.Equal(Scenes.GetSmiles, Scene);
        Assert.Equal("Watch a video", Find<Text>("WatchVideo/Label").text);
    }

    /// <summary>A new locale reloads Settings in it; the same one closes the panel.</summary>
    [Fact]
    public void LanguageWidgetSwitchesLanguage()
    {
        Agreed();
        Open(Scenes.Settings);
        Assert.Equal("flag_en", Find<Image>("Flag").sprite.name);
        var english = Find<Text>("VibrationLabel").text;
        Do("click LanguageWidgetBehavior.SelectLanguage es");
        Assert.Equal("es", SaveRepository.LocaleCode);
        Assert.Equal("flag_es", Find<Image>("Flag").sprite.name);
        Assert.NotEqual(english, Find<Text>("VibrationLabel").text);
        // The language list is opened by hand so that choosing the same locale can be seen to
        // close it.
        Find("Languages").SetActive(true);
        Do("click LanguageWidgetBehavior.SelectLanguage es");
        Wait(1);
        Assert.False(Shown("Languages"));
        // Two loads are the first open plus the reload from the switch; picking es again adds
        // none.
        Assert.Equal(2, Loads(Scenes.Settings));
    }

    static string Report() { return Find<Text>("Report").text; }

    /// <summary>First camera, Next wraps, toggle saved, report; Save opens Camera.</summary>
    [Fact]
    public void CameraSettingsChooseCameras()
    {
        Agreed();
        // Only B has the second argument set to true. The next test shows that a lone device with
        // false cannot enable the second camera.
        Engine.Cameras = new[] { new WebCamDevice("A", false, 1280, 720), new WebCamDevice("B", true, 640, 480) };
        SaveRepository.SecondCamera = "B";
        NPBinding.NetworkConnectivity.IsConnected = false;
        Open("CameraSettings");
        // With no first camera stored, opening the screen saves the first device.
        Assert.Equal("A", SaveRepository.FirstCamera);
        Assert.Contains(Text("First_Camera_Selected") + "A", Report());
        Assert.Contains(Text("Second_Camera_Selected") + "B", Report());
        // RecordingIsSupported is not set here, so recording reads Unknown, while audio reads No.
        Assert.Contains(Text("Recording_Supported") + Text("Recording_Supported_Unknown"), Report());
        Assert.Contains(Text("Audio_Recording_Supported") + Text("Recording_Supported_No"), Report());
        Assert.Contains(Text("MSG_PleaseConnectNetwork"), Report());
        // With two devices, Next goes from A to B and wraps back to A.
        Do("click CameraSettingsBehavior.NextCameraClick");
        Assert.Equal("B", SaveRepository.FirstCamera);
        Do("click CameraSettingsBehavior.NextCameraClick");
        Assert.Equal("A", SaveRepository.FirstCamera);
        Assert.True(SaveRepository.SecondCameraEnabled);
        // The toggle is saved as soon as it changes, before Save is clicked.
        Do("set SecondCamera off");
        Assert.False(SaveRepository.SecondCameraEnabled);
        Do("click CameraSettingsBehavior.SaveClick");
        Wait(1);
        Assert.Equal(Scenes.Camera, Scene);
    }

    /// <summary>No front camera saves off; known support shows yes or no.</summary>
    [Fact]
    public void CameraSettingsWithoutFrontCameraAndKnownSupport()
    {
        Agreed();
        Engine.Cameras = new[] { new WebCamDevice("A", false, 1280, 720) };
        StaticRepository.RecordingIsSupported = true;
        NPBinding.NetworkConnectivity.IsConnected = false;
        Open("CameraSettings");
        Do("set SecondCamera on");
        // With no second device that qualifies, switching it on still saves false.
        Assert.False(SaveRepository.SecondCameraEnabled);
        Assert.Contains(Text("Recording_Supported") + Text("Recording_Supported_Yes"), Report());
        // Once support is known, the network message is absent even though the connection is off.
        Assert.DoesNotContain(Text("MSG_PleaseConnectNetwork"), Report());
        StaticRepository.RecordingIsSupported = false;
        Engine.Cameras = new WebCamDevice[0];
        Open("CameraSettings");
        Assert.Contains(Text("Recording_Supported") + Text("Recording_Supported_No"), Report());
        // With an empty device list, the report still shows the stored first camera A.
        Assert.Contains(Text("First_Camera_Selected") + "A", Report());
    }

    /// <summary>Balance shown, reminder at the margin once an interval, GetSmiles.</summary>
    [Fact]
    public void FunPointsWidgetRemindsWhenLow()
    {
        Agreed();
        SaveRepository.FunPoints = StaticRepository.funPointValuesReminderMargin + 1;
        Open(Scenes.Settings);
        Wait(2.5f);
        // "3" is the margin plus one, so the margin here is 2; above it no reminder shows.
        Assert.Equal("3", Find<Text>("Points").text);
        Assert.False(Shown("Reminder"));
        SaveRepository.FunPoints = StaticRepository.funPointValuesReminderMargin;
        Wait(10);
        Assert.Equal("2", Find<Text>("Points").text);
        Assert.True(Shown("Reminder"));
        // Showing the reminder stores its date as about now.
        Assert.True(DateTime.Now - SaveRepository.FunPointsReminderDate < TimeSpan.FromMinutes(1));
        Do("click FunPointsWidgetBehavior.CloseReminder");
        // After closing, ten more seconds pass without a new reminder, because the date was just
        // stored.
        Wait(10);
        Assert.False(Shown("Reminder"));
        Do("click FunPointsWidgetBehavior.GetMoreFunPoints");
        Wait(1);
        Assert.Equal(Scenes.GetSmiles, Scene);
    }
}
