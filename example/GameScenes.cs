/*
 * Registers each scene builder and the one prefab builder with the engine under a name, and holds
 * the builders for the start, help, prank selection, settings, camera settings and smiles screens.
 * Host.Setup calls Register after resetting the engine, so the builder methods are handed over
 * here rather than run. Each builder starts from a fresh Canvas root, and its labels are looked up
 * from localisation keys at build time. SelectPrank and EveryplayTop walk prankNames, and
 * SelectPrank reads prankPrices by the same index, so the two arrays stay parallel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code in place of the engine's scene files. Each builder makes the
/// objects that its scripts use and sets the values that the inspector would hold.
/// </summary>
public static partial class GameScenes
{
    public static void Register()
    {
        // Most scenes are keyed by Scenes constants; CameraSettings, Basics and Sequences use
        // literal names instead.
        Engine.RegisterScene(Scenes.Start, Start);
        Engine.RegisterScene(Scenes.Help, Help);
        Engine.RegisterScene(Scenes.SelectPrank, SelectPrank);
        Engine.RegisterScene(Scenes.Camera, Camera);
        Engine.RegisterScene(Scenes.Settings, Settings);
        Engine.RegisterScene("CameraSettings", CameraSettings);
        Engine.RegisterScene(Scenes.GetSmiles, GetSmiles);
        Engine.RegisterScene(Scenes.Everyplay, Everyplay);
        Engine.RegisterScene(Scenes.EveryplayTop, EveryplayTop);
        Engine.RegisterScene("Basics", Basics);
        Engine.RegisterScene("Sequences", Sequences);
        // The prefab builder returns its row rather than building into a canvas.
        Engine.RegisterPrefab("Prefabs/EveryplayVideo", EveryplayVideo);
    }

    static Transform Canvas()
    {
        // Each call makes a new root named "Canvas"; every builder calls it at most once, so each
        // scene has one.
        return Kit.Obj("Canvas").transform;
    }

    static void Start()
    {
        var panel = Kit.Panel("Panel", Canvas());
        // AutoRescaleToFitScreenBehavior and StratBehavior share the panel object, and the panel
        // is StratBehavior's panelMotion.
        Kit.On<AutoRescaleToFitScreenBehavior>(panel.gameObject);
        var start = Kit.On<StratBehavior>(panel.gameObject);
        start.panelMotion = panel;
        // Kit.Label looks up the text when the scene is built, so it uses whatever language
        // LocalisationService holds at that moment.
        Kit.Label("Title", panel.transform, "Start_Screen_Title");
        Kit.Label("AgeLabel", panel.transform, "Start_Screen_Age");
        // The age field is an InputField that starts empty.
        start.userAgeText = Kit.Field("userAgeText", panel.transform);
        Kit.Btn("AgreeButton", panel.transform, "Start_Screen_Agree");
        Kit.Btn("DisagreeButton", panel.transform, "Start_Screen_Disagree");
        Kit.Btn("LanguageEn", panel.transform, "Language_en");
        Kit.Btn("LanguageEs", panel.transform, "Language_es");
    }

    static void Help()
    {
        var panel = Kit.Panel("Panel", Canvas());
        var help = Kit.On<HelpBehavior>(panel.gameObject);
        help.panelMotion = panel;
        var tabs = Kit.Obj("Tabs", panel.transform).transform;
        var pages = Kit.Obj("Pages", panel.transform).transform;
        // The array size and the loop bound are both 6 and must agree, or the loop overruns or
        // leaves null entries.
        help.tabSettings = new HelpBehaviorTabConfig[6];
        for (var i = 0; i < 6; i++)
        {
            // Each page is an inactive panel under Pages with one localised text; for example,
            // page 2 reads "Help_Page_2".
            var page = Kit.Panel("Page" + i, pages, false);
            Kit.Label("Text", page.transform, "Help_Page_" + i);
            // Each entry pairs the tab toggle under Tabs (off, as Kit.Toggle defaults) with the
            // HelpTabBehavior on its page, plus its index.
            help.tabSettings[i] = new HelpBehaviorTabConfig
            {
                tab = Kit.Toggle<UITab>("Tab" + i, tabs, "Help_Tab_" + i),
                tabContext = Kit.On<HelpTabBehavior>(page.gameObject),
                index = i
            };
        }
        // The help screen keeps the buttons' GameObjects rather than the Button components.
        help.buttonContinueGo = Kit.Btn("Continue", panel.transform, "Help_Continue").gameObject;
        help.buttonSkipGo = Kit.Btn("Skip", panel.transform, "Help_Skip").gameObject;
        help.buttonBackGo = Kit.Btn("Back", panel.transform, "Help_Back").gameObject;
        var navigation = Kit.Obj("Navigation", panel.transform);
        // The navigation group holds previous, page-number and next controls, with the text
        // starting empty.
        help.navigationGo = navigation;
        help.navigationPrev = Kit.Btn("Prev", navigation.transform);
        help.navigationText = Kit.Txt("PageNumber", navigation.transform);
        help.navigationNext = Kit.Btn("Next", navigation.transform);
    }

    /// <summary>
    /// The two arrays are parallel: prankPrices[i] is the price of prankNames[i], so DeadRelative
    /// costs 3 and CustomImageSlide 7.
    /// </summary>
    static readonly string[] prankNames = { "BrokenScreen", "DeadRelative", "UFO", "CustomImage", "CustomImageSlide" };
    static readonly int[] prankPrices = { 0, 3, 3, 5, 7 };

    static void SelectPrank()
    {
        var canvas = Canvas();
        // The background starts with the first prank's picture and is shared by every button as
        // prankBakgroundImg.
        var background = Kit.FitImg("Background", canvas, "background_BrokenScreen", 1080, 1920);
        var backgroundMotion = Kit.On<EMOpenCloseMotion>(background.gameObject);
        var panel = Kit.Panel("Panel", canvas);
        var screen = Kit.On<SelectPrankBehavior>(panel.gameObject);
        screen.panelMotion = panel;
        screen.backgroundMotion = backgroundMotion;
        screen.hintText = Kit.Txt("Hint", panel.transform);
        var buttons = Kit.Obj("Pranks", panel.transform).transform;
        screen.prankButtonList = new SelectPrankButtonBehavior[prankNames.Length];
        for (var i = 0; i < prankNames.Length; i++)
        {
            // Each button's label key is the prank name itself.
            var button = Kit.Btn(prankNames[i], buttons, prankNames[i]);
            var prank = Kit.On<SelectPrankButtonBehavior>(button.gameObject);
            prank.hintText = "Hint_" + prankNames[i];
            prank.prankBakgroundImg = background;
            prank.backgroundImage = Kit.Sprite("background_" + prankNames[i], 1080, 1920);
            // Only the first button's selected mark starts active, because the active argument is
            // i == 0.
            prank.imageSelect = Kit.Img("Selected", button.transform, "mark_selected", 64, 64, i == 0).gameObject;
            prank.prankPrice = prankPrices[i];
            // Only BrokenScreen starts purchased. For i = 2 (UFO), the button instead gets a
            // locked mark and a price text reading "3".
            prank.PrankSettings = new PrankSettings { name = prankNames[i], puchased = i == 0 };
            if (i > 0)
            {
                prank.imageLocked = Kit.Img("Locked", button.transform, "mark_locked", 64, 64).gameObject;
                prank.price = Kit.Txt("Price", button.transform, prankPrices[i].ToString()).gameObject;
            }
            screen.prankButtonList[i] = prank;
        }
        // Indexes 3 and 4 are CustomImage and CustomImageSlide because of the order of prankNames;
        // reordering that array retargets these settings.
        var custom = screen.prankButtonList[3];
        custom.extendedProperties = Kit.Obj("Settings", custom.transform, false);
        ImageTab("CustomImage1", custom.extendedProperties.transform);
        var slide = screen.prankButtonList[4];
        slide.extendedProperties = Kit.Obj("Settings", slide.transform, false);
        // The slide prank gets three image tabs, CustomImageSlide1 to CustomImageSlide3;
        // CustomImage gets one.
        for (var i = 1; i <= 3; i++) ImageTab("CustomImageSlide" + i, slide.extendedProperties.transform);
        Kit.Btn("Save", panel.transform, "Button_Save");
        screen.settingsButton = Kit.Btn("Settings", panel.transform, "Button_Settings").gameObject;
        screen.backButton = Kit.Btn("Back", panel.transform, "Button_Back").gameObject;
        Kit.Btn("Cancel", panel.transform, "Button_Cancel");
        Kit.Btn("Help", panel.transform, "Button_Help");
        // The fun points widget goes on the canvas beside the panel and is told the panel is its
        // screen.
        FunPointsWidget(canvas, panel.gameObject);
    }

    static void ImageTab(string name, Transform parent)
    {
        // The tab's object name and its tabName are the same string.
        var tab = Kit.Add<CustomImageSelectImageTab>(name, parent);
        tab.tabName = name;
        Kit.Btn("SelectImage", tab.transform, "CustomImage_Select");
        // FitVertical starts on, while FitHorisontal and CustomSize start off.
        tab.fitVertical = Kit.Toggle<Toggle>("FitVertical", tab.transform, "CustomImage_FitVertical", true);
        tab.fitHorisontal = Kit.Toggle<Toggle>("FitHorisontal", tab.transform, "CustomImage_FitHorisontal");
        tab.customSize = Kit.Toggle<Toggle>("CustomSize", tab.transform, "CustomImage_CustomSize");
        // Both corner groups start inactive and each holds fields named X and Y set to "0".
        // Host.Find tells them apart by a path such as "LeftBottom/X".
        tab.lbCorner = Kit.Obj("LeftBottom", tab.transform, false);
        tab.lbCornerX = Kit.Field("X", tab.lbCorner.transform, "0");
        tab.lbCornerY = Kit.Field("Y", tab.lbCorner.transform, "0");
        tab.rtCorner = Kit.Obj("RightTop", tab.transform, false);
        tab.rtCornerX = Kit.Field("X", tab.rtCorner.transform, "0");
        tab.rtCornerY = Kit.Field("Y", tab.rtCorner.transform, "0");
    }

    static void FunPointsWidget(Transform canvas, GameObject screen)
    {
        var widget = Kit.Add<FunPointsWidgetBehavior>("FunPoints", canvas);
        widget.screenObject = screen;
        widget.pointText = Kit.Txt("Points", widget.transform);
        // The reminder popup is an inactive panel that doubles as the widget's panelMotion.
        var popup = Kit.Panel("Reminder", widget.transform, false);
        widget.panelMotion = popup;
        widget.popupText = Kit.Txt("Text", popup.transform);
        // The buttons get no label key, so each gets a plain empty child Text named "Text", and
        // the widget holds that Text.
        widget.popupConfirmButtonText = Kit.Txt("Text", Kit.Btn("GetMore", popup.transform).transform);
        widget.popupRejectButtonText = Kit.Txt("Text", Kit.Btn("Close", popup.transform).transform);
    }

    static void Settings()
    {
        var canvas = Canvas();
        var panel = Kit.Panel("Panel", canvas);
        var settings = Kit.On<SettingsBehavior>(panel.gameObject);
        settings.panelMotion = panel;
        Kit.Label("VibrationLabel", panel.transform, "Settings_Vibration");
        // Vibration spans 0 to 2000 and shows its value with format "0"; the record delay spans 0
        // to 10 with format "0.0".
        settings.vibrationSlider = Kit.Sld("Vibration", panel.transform, 0, 2000);
        SliderText("VibrationValue", panel.transform, settings.vibrationSlider, "0");
        Kit.Label("DelayLabel", panel.transform, "Settings_RecordDelay");
        settings.delaySlider = Kit.Sld("RecordDelay", panel.transform, 0, 10);
        SliderText("RecordDelayValue", panel.transform, settings.delaySlider, "0.0");
        // Use record button starts on; start recording automatically starts off.
        settings.useRecordButton = Kit.Toggle<Toggle>("UseRecordButton", panel.transform, "Settings_UseRecordButton", true);
        settings.startRecordingAuto = Kit.Toggle<Toggle>("StartRecordingAuto", panel.transform, "Settings_StartRecordingAuto");
        settings.btnClearDataGO = Kit.Btn("ClearData", panel.transform, "Settings_ClearData").gameObject;
        Kit.Btn("Save", panel.transform, "Button_Save");
        Kit.Btn("Help", panel.transform, "Button_Help");
        // The language widget sits inside the settings panel, and its list of languages is an
        // inactive panel.
        var widget = Kit.Add<LanguageWidgetBehavior>("Language", panel.transform);
        widget.flag = Kit.Img("Flag", widget.transform);
        // Each locale is paired with a blank 64x48 flag picture named after it.
        widget.languageFlags = new[]
        {
            new LanguageFlagSettings { locale = "en", flagSprite = Kit.Sprite("flag_en", 64, 48) },
            new LanguageFlagSettings { locale = "es", flagSprite = Kit.Sprite("flag_es", 64, 48) }
        };
        widget.panelMotion = Kit.Panel("Languages", widget.transform, false);
        Kit.Btn("en", widget.panelMotion.transform, "Language_en");
        Kit.Btn("es", widget.panelMotion.transform, "Language_es");
        FunPointsWidget(canvas, panel.gameObject);
    }

    static void SliderText(string name, Transform parent, Slider slider, string format)
    {
        // The slider's text reader and the Text it fills are on the same object.
        var text = Kit.Add<UpadateTextFromSliderBehavior>(name, parent);
        text.slider = slider;
        text.format = format;
        text.text = Kit.On<Text>(text.gameObject);
    }

    static void CameraSettings()
    {
        var panel = Kit.Panel("Panel", Canvas());
        var settings = Kit.On<CameraSettingsBehavior>(panel.gameObject);
        settings.panelMotion = panel;
        // The camera preview's RawImage and its RectTransform are both handed to
        // CameraSettingsBehavior.
        settings.imgCam = Kit.Add<RawImage>("CameraImage", panel.transform);
        settings.imgRT = settings.imgCam.rectTransform;
        // The second-camera toggle starts off, and the report text starts empty.
        settings.secondCameraSelected = Kit.Toggle<Toggle>("SecondCamera", panel.transform, "CameraSettings_SecondCamera");
        settings.infoText = Kit.Txt("Report", panel.transform);
        Kit.Btn("NextCamera", panel.transform, "CameraSettings_Next");
        Kit.Btn("Save", panel.transform, "Button_Save");
    }

    static void GetSmiles()
    {
        var canvas = Canvas();
        var panel = Kit.Panel("Panel", canvas);
        var smiles = Kit.On<GetSmileysBehavior>(panel.gameObject);
        smiles.panelMotion = panel;
        // The ads and recording scripts each get their own canvas child, apart from the panel.
        Kit.Add<SimpleAddBehavior>("Ads", canvas);
        Kit.Add<RecordController>("Recorder", canvas);
        smiles.messageText = Kit.Txt("Message", panel.transform);
        smiles.btnWatchVideo = Kit.Btn("WatchVideo", panel.transform, "GetSmiles_WatchVideo");
        smiles.btnPublishVideo = Kit.Btn("PublishVideo", panel.transform, "GetSmiles_PublishVideo");
        // The four pay buttons differ only in their name and localisation key.
        smiles.btnPay1 = Kit.Btn("Pay1", panel.transform, "GetSmiles_Pay1");
        smiles.btnPay3 = Kit.Btn("Pay3", panel.transform, "GetSmiles_Pay3");
        smiles.btnPay5 = Kit.Btn("Pay5", panel.transform, "GetSmiles_Pay5");
        smiles.btnPay9 = Kit.Btn("Pay9", panel.transform, "GetSmiles_Pay9");
        Kit.Btn("Help", panel.transform, "Button_Help");
        // As in SelectPrank and Settings, the fun points widget is added last and tracks this
        // panel.
        FunPointsWidget(canvas, panel.gameObject);
    }
}
