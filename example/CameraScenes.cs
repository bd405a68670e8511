/*
 * Builds the camera screen, the two Everyplay screens, the Everyplay video row and two small demo
 * scenes as object trees made with Kit, setting each script's public fields the way an inspector
 * would. Camera makes the on-screen layers once and hands the same snapshot, preview, camera GUI
 * and overlay objects to UIController and to four pranks. A "Recorded" branch holds a second,
 * r_-named set, which the same four pranks also receive. Referenced objects are made before the
 * fields pointing at them, and CameraCrack before DeadRelative, which holds it. Everyplay and
 * EveryplayTop share Paging for their grid and page controls.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The camera screen: the controllers on one object, the five pranks beside them, and the objects
    /// they share: UIController's snapshot, preview, camera GUI and overlay, and one set of r_ objects
    /// for the view that is recorded.
    /// </summary>
    static void Camera()
    {
        // Canvas makes a new root object on each call, so this screen keeps the one transform and
        // parents everything under it.
        var canvas = Canvas();
        var camImg = Kit.Add<RawImage>("CameraImage", canvas);
        // DeviceCamera sits on the same object as the RawImage, which WebCamUI is also given below
        // as imgCam.
        Kit.On<DeviceCamera>(camImg.gameObject);
        // Both the snapshot and overlay start inactive, fit the screen with cropping on (FitImg's
        // default), and carry blank 1080x1920 placeholder sprites.
        var snapShot = Kit.FitImg("SnapShot", canvas, "snapshot", 1080, 1920, false);
        var overlay = Kit.FitImg("PrankOverlay", canvas, "overlay", 1080, 1920, false);

        var gui = Kit.Obj("CameraGUI", canvas);
        // Each button gets a child label localised from "Camera_" plus its name; for example,
        // "Capture" reads the key "Camera_Capture".
        foreach (var name in new[] { "Capture", "Record", "Gallery", "Settings", "SwapCamera", "MultiPicture" })
            Kit.Btn(name, gui.transform, "Camera_" + name);
        // The preview starts hidden and is shared as imagePreviewGUI by UIController,
        // DeadRelative, UFO, CustomImage and CustomImageSlide.
        var preview = Kit.Obj("ImagePreview", canvas, false);
        Kit.Btn("Confirm", preview.transform, "Camera_Confirm");
        Kit.Btn("Delete", preview.transform, "Camera_Delete");

        // Everything under "Recorded" (hud, r_ layers, r_Crack, the secondary shutter and its
        // background) is a separate copy of the view, with ResizePanelBehavior on the branch root.
        var recorded = Kit.Obj("Recorded", canvas);
        Kit.On<ResizePanelBehavior>(recorded);
        // The hud starts inactive; its background and camera image are handed to WebCamUI rather
        // than to UIController.
        var hud = Kit.Obj("Hud", recorded.transform, false);
        var hudBg = Kit.Img("HudBackground", hud.transform, "hud_background", 1080, 1920);
        var hudCam = Kit.Add<RawImage>("HudCamera", hud.transform, false);
        // The r_ images reuse the on-screen sprite names but are distinct objects with their own
        // blank textures.
        var rSnapShot = Kit.FitImg("r_SnapShot", recorded.transform, "snapshot", 1080, 1920, false);
        var rOverlay = Kit.FitImg("r_PrankOverlay", recorded.transform, "overlay", 1080, 1920, false);
        var rPreview = Kit.Obj("r_ImagePreview", recorded.transform, false);

        // The crack group and both of its images are built inactive, and r_Crack mirrors it under
        // Recorded.
        var crack = Kit.Obj("Crack", canvas, false);
        var snapImage = Kit.Img("CrackSnap", crack.transform, "snapshot", 1080, 1920, false);
        var brokenImage = Kit.Img("Broken", crack.transform, "broken_glass", 1080, 1920, false);
        var rCrack = Kit.Obj("r_Crack", recorded.transform, false);
        var rSnapImage = Kit.Img("r_CrackSnap", rCrack.transform, "snapshot", 1080, 1920, false);
        var rBrokenImage = Kit.Img("r_Broken", rCrack.transform, "broken_glass", 1080, 1920, false);
        var solid = Kit.Img("SolidBackground", canvas, "solid_background", 1080, 1920);
        // The object stays active, but its Image is disabled, so nothing is drawn until something
        // re-enables it. CameraCrack holds it as solidBackgroundImage.
        solid.enabled = false;

        var shutter = Kit.Img("Shutter", canvas, "shutter", 512, 512);
        Kit.On<CameraShutterController>(shutter.gameObject);
        // The secondary shutter's controller is given its own object as shutterGO and an inactive
        // full-screen image as backgroudGO.
        var secondary = Kit.Img("SecondaryShutter", recorded.transform, "shutter", 512, 512);
        var secondaryShutter = Kit.On<CameraSecondaryShutterController>(secondary.gameObject);
        secondaryShutter.shutterGO = secondary.gameObject;
        secondaryShutter.backgroudGO = Kit.Img("ShutterBackground", recorded.transform, "shutter_background", 1080, 1920, false).gameObject;

        // UIController gets a child of its own; its fields point at objects made above, so this
        // block must follow them.
        var ui = Kit.Add<UIController>("UI", canvas);
        ui.snapShotImg = snapShot;
        ui.imagePreviewGUI = preview;
        ui.cameraGUI = gui;
        ui.prankOverlay = overlay.gameObject;
        ui.focus = Kit.Img("Focus", canvas, "focus", 256, 256, false);
        // The focus image starts inactive at 256x256, with its EMSimpleMotion on the same object.
        ui.focusMotion = Kit.On<EMSimpleMotion>(ui.focus.gameObject);
        ui.recordingIsActive = Kit.Img("Recording", canvas, "recording", 64, 64, false);
        // The blinker sits on the inactive recording marker, its img is the child dot, and
        // blinkPause is 0.5.
        var blink = Kit.On<ScreenOverlapBlink>(ui.recordingIsActive.gameObject);
        blink.img = Kit.Img("RecordingDot", ui.recordingIsActive.transform, "recording_dot", 32, 32).gameObject;
        blink.blinkPause = 0.5f;
        ui.timeText = Kit.Txt("Time", canvas);
        ui.infoText = Kit.Txt("Info", canvas);
        ui.messageTextObject = Kit.Obj("Message", canvas, false);
        // The Text is added to the message object itself, so messageText and messageTextObject are
        // the same object.
        ui.messageText = Kit.On<Text>(ui.messageTextObject);

        // WebCamUI gets both the main camera image and the hud's image, each with its
        // RectTransform.
        var web = Kit.Add<WebCamUI>("WebCam", canvas);
        web.imgCam = camImg;
        web.imgRT = camImg.rectTransform;
        web.hufImgBG = hudBg;
        web.hudImgCam = hudCam;
        web.hudImgRT = hudCam.rectTransform;
        web.hudGameObject = hud;

        // One "Controller" object carries CameraController, RecordController, AudioController, the
        // AudioSource and, below, the Camera component.
        var controller = Kit.Add<CameraController>("Controller", canvas);
        Kit.On<RecordController>(controller.gameObject);
        var audio = Kit.On<AudioController>(controller.gameObject);
        audio.fxAudioSource = Kit.On<AudioSource>(controller.gameObject);
        // Two sound entries at full volume, keyed by clipName, with placeholder clips named after
        // their art.
        audio.audioSounds = new[]
        {
            new AudioBucket { clipName = "OpenShutter", audioClip = new AudioClip("shutter_open"), volume = 1f },
            new AudioBucket { clipName = "OpenShutterClick2", audioClip = new AudioClip("shutter_click"), volume = 1f }
        };

        // Each prank is an active child of "Pranks"; the names match prankNames in the order that
        // GameScenes lists them.
        var pranks = Kit.Obj("Pranks", canvas).transform;
        // CameraCrack is the only prank given the crack objects, the solid background and the
        // camera; it gets only the r_ copies of the shared layers.
        var cameraCrack = Kit.Add<CameraCrack>("BrokenScreen", pranks);
        cameraCrack.crack = crack;
        cameraCrack.snapImage = snapImage;
        cameraCrack.brokenImage = brokenImage;
        cameraCrack.r_crack = rCrack;
        cameraCrack.r_snapImage = rSnapImage;
        cameraCrack.r_brokenImage = rBrokenImage;
        cameraCrack.solidBackgroundImage = solid;
        cameraCrack.r_snapShotImg = rSnapShot;
        cameraCrack.r_prankOverlay = rOverlay.gameObject;
        cameraCrack.r_imagePreviewGUI = rPreview;
        cameraCrack.cameraGUI = gui;
        // The type is fully qualified because, inside this class, Camera names the builder method.
        // The component goes on the controller object, not the prank.
        cameraCrack.cam = Kit.On<UnityEngine.Camera>(controller.gameObject);

        // DeadRelative references the CameraCrack instance, so the BrokenScreen prank has to exist
        // first.
        var dead = Kit.Add<DeadRelative>("DeadRelative", pranks);
        dead.cameraCrackPrank = cameraCrack;
        dead.snapShotImg = snapShot; dead.imagePreviewGUI = preview; dead.cameraGUI = gui; dead.prankOverlay = overlay.gameObject;
        dead.r_snapShotImg = rSnapShot; dead.r_prankOverlay = rOverlay.gameObject; dead.r_imagePreviewGUI = rPreview;
        // Three blank 600x800 placeholder pictures; UFO gets a single 1000x500 one.
        dead.listOfPrankImages = new[] { Kit.Sprite("relative_1", 600, 800), Kit.Sprite("relative_2", 600, 800), Kit.Sprite("relative_3", 600, 800) };

        var ufo = Kit.Add<UFO>("UFO", pranks);
        ufo.snapShotImg = snapShot; ufo.imagePreviewGUI = preview; ufo.cameraGUI = gui; ufo.prankOverlay = overlay.gameObject;
        ufo.r_snapShotImg = rSnapShot; ufo.r_prankOverlay = rOverlay.gameObject; ufo.r_imagePreviewGUI = rPreview;
        ufo.listOfPrankImages = new[] { Kit.Sprite("ufo", 1000, 500) };

        // CustomImage and CustomImageSlide receive only the shared layers; no listOfPrankImages is
        // set for them here.
        var custom = Kit.Add<CustomImage>("CustomImage", pranks);
        custom.snapShotImg = snapShot; custom.imagePreviewGUI = preview; custom.cameraGUI = gui; custom.prankOverlay = overlay.gameObject;
        custom.r_snapShotImg = rSnapShot; custom.r_prankOverlay = rOverlay.gameObject; custom.r_imagePreviewGUI = rPreview;

        var slide = Kit.Add<CustomImageSlide>("CustomImageSlide", pranks);
        slide.snapShotImg = snapShot; slide.imagePreviewGUI = preview; slide.cameraGUI = gui; slide.prankOverlay = overlay.gameObject;
        slide.r_snapShotImg = rSnapShot; slide.r_prankOverlay = rOverlay.gameObject; slide.r_imagePreviewGUI = rPreview;
    }

    static void Everyplay()
    {
        var canvas = Canvas();
        // The panel's EMOpenCloseMotion doubles as the screen's panelMotion, and EveryplayBehavior
        // sits on the same object.
        var panel = Kit.Panel("Panel", canvas);
        var screen = Kit.On<EveryplayBehavior>(panel.gameObject);
        screen.panelMotion = panel;
        // LastRecording has no sprite, while defaultTumbNail is a blank 360x640 picture.
        screen.recordedVideo = Kit.Img("LastRecording", panel.transform);
        screen.defaultTumbNail = Kit.Sprite("default_thumbnail", 360, 640);
        // Paging writes straight into the screen's four fields through its out parameters.
        Paging(panel.transform, out screen.gridview, out screen.previousPage, out screen.nextPage, out screen.PageIndexText);
        foreach (var name in new[] { "Replay", "Share", "Feed", "TopVideos", "Help" }) Kit.Btn(name, panel.transform, "Everyplay_" + name);
        // EveryplayTest lives on its own "Status" child; its three texts start empty.
        var status = Kit.Add<EveryplayTest>("Status", canvas);
        status.isSupported = Kit.Txt("Supported", status.transform);
        status.recordingIsSupported = Kit.Txt("RecordingSupported", status.transform);
        status.readyForRecording = Kit.Txt("ReadyForRecording", status.transform);
    }

    static void Paging(Transform parent, out GameObject grid, out Button previous, out Button next, out Text index)
    {
        // Creates, in order, Videos, Previous, PageIndex and Next as siblings under parent, with
        // the page text starting at "1".
        grid = Kit.Obj("Videos", parent);
        previous = Kit.Btn("Previous", parent);
        index = Kit.Txt("PageIndex", parent, "1");
        next = Kit.Btn("Next", parent);
    }

    static void EveryplayTop()
    {
        var panel = Kit.Panel("Panel", Canvas());
        var filters = Kit.Obj("Filters", panel.transform).transform;
        // There is one toggle per prank, labelled by the prank name as its key and starting off.
        // For UFO, searchFilter becomes "filter=metadata.Prank:UFO".
        var settings = new EveryplayTopSettings[prankNames.Length];
        for (var i = 0; i < prankNames.Length; i++)
            settings[i] = new EveryplayTopSettings { togle = Kit.Toggle<Toggle>(prankNames[i], filters, prankNames[i]), searchFilter = "filter=metadata.Prank:" + prankNames[i] };
        var screen = Kit.On<EveryplayTopBehavior>(panel.gameObject);
        screen.searchSettings = settings;
        screen.panelMotion = panel;
        Paging(panel.transform, out screen.gridview, out screen.previousPage, out screen.nextPage, out screen.PageIndexText);
        Kit.Btn("Help", panel.transform, "Button_Help");
        // The scene file wires each filter toggle's change to the screen.
        foreach (var s in settings) s.togle.onValueChanged.AddListener(on => screen.ToggleChanged());
    }

    /// <summary>The Prefabs/EveryplayVideo row: a button with a thumbnail, a title and two texts.</summary>
    static GameObject EveryplayVideo()
    {
        // The row has no parent and starts inactive; Register hands this method to the engine as
        // the "Prefabs/EveryplayVideo" prefab.
        var row = Kit.Obj("EveryplayVideo", null, false);
        Kit.On<Button>(row);
        var video = Kit.On<EveryplayVideoButtonBehavior>(row);
        // Button, EveryplayVideoButtonBehavior and EMOpenCloseMotion all sit on the row itself;
        // the four displays are its children.
        video.panelMotion = Kit.On<EMOpenCloseMotion>(row);
        video.tumbNailImage = Kit.Img("Thumbnail", row.transform);
        video.videoTitle = Kit.Txt("Title", row.transform);
        video.videoLenght = Kit.Txt("Length", row.transform);
        video.videoDate = Kit.Txt("Date", row.transform);
        return row;
    }

    static void Basics()
    {
        // Basics is a root object, because passing no parent leaves it unparented.
        var demo = Kit.Add<Basics>("Basics");
        demo.cubeA = Kit.Obj("CubeA").transform;
        demo.cubeB = Kit.Obj("CubeB").transform;
        // CubeA stays at the origin and CubeB is placed 2 units along x.
        demo.cubeB.position = new Vector3(2, 0, 0);
        // AddComponent here does the same as Kit.On.
        Kit.Obj("Spinner").AddComponent<Rotare>();
    }

    static void Sequences()
    {
        var demo = Kit.Add<Sequences>("Sequences");
        // Target is a new root object, and its transform is the demo's only wired field.
        demo.target = Kit.Obj("Target").transform;
    }
}
