using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The camera screen, its five pranks and the recording.</summary>
public class CameraTests : GameTest
{
    /// <summary>An agreed user of 20 on the opened camera with PRANK selected, recording if asked.</summary>
    static void Camera(string prank, bool record = true)
    {
        // Without the agreement the camera sends the player to the start scene, as the buttons
        // test shows.
        Agreed();
        StaticRepository.SelectedPrank = prank;
        Open(Scenes.Camera);
        // The half second lets the camera start before any tap; the later 1.1 s lets the requested
        // recording begin, which the broken screen test then finds running.
        Wait(0.5f);
        if (record) Do("click CameraController.RecordClick");
        Wait(1.1f);
    }

    static void Capture()
    {
        Do("click CameraController.CaptureClick");
        // The half second gives the prank time to show its overlay and the preview before the
        // caller checks them.
        Wait(0.5f);
    }

    static void Close(string how)
    {
        // HOW is the suffix of the preview's handler; these tests use "Confirm" and "Delete".
        Do("click CameraController.ImagePreview_" + how + "Click");
    }

    /// <summary>
    /// activeSelf reads the object's own flag, so it can be true while a parent is hidden.
    /// </summary>
    static bool Active(string name) { return Find(name).activeSelf; }
    static RectTransform Rect(string name) { return Find<Image>(name).rectTransform; }

    /// <summary>Both views' snapshots fitted to the screen: the back camera's 1280x720 frame is 1080x607.5.</summary>
    static void SnapshotsFitted()
    {
        Assert.Equal(new Vector2(1080, 607.5f), Rect("SnapShot").sizeDelta);
        Assert.Equal(new Vector2(1080, 607.5f), Rect("r_SnapShot").sizeDelta);
    }

    static ImageSettings Corners()
    {
        // The corners span 400 by 400 from (100, 200) to (500, 600), so their centre is (300,
        // 400); the custom image tests derive their expected size and position from this.
        return new ImageSettings { customSize = true, lbCornerX = 100, lbCornerY = 200, rtCornerX = 500, rtCornerY = 600 };
    }

    /// <summary>
    /// True once any reported line carries the dialog prefix and the localised title of the preview
    /// question.
    /// </summary>
    bool PreviewOffered { get { return Reported("[dialog] " + Text("Camera_PreviewRecordedConfirmTitle")); } }

    [Fact]
    public void CameraOpensBehindTheShutterRecordsOnRequestAndAsksBeforeQuitting()
    {
        // With a 2-second record delay, the recording requested below must still be off at 1.5 s
        // and on by 2.1 s.
        SaveRepository.RecordDelay = 2;
        Agreed();
        Open(Scenes.Camera);
        Assert.True(Active("Message"));
        Assert.Equal(Text("Initialising"), Find<Text>("Message").text);
        // The shutter starts shut at width 0; one second later it is open at 3000 and its sound
        // has been reported.
        Assert.Equal(0, Rect("Shutter").sizeDelta.x);
        Wait(1);
        Assert.False(Active("Message"));
        Assert.True(Reported("[sound] shutter_open"));
        Assert.Equal(3000, Rect("Shutter").sizeDelta.x);
        var cam = Find<RawImage>("CameraImage");
        Assert.True(((WebCamTexture)cam.texture).isPlaying);
        Assert.Equal(new Vector2(1080, 607.5f), cam.rectTransform.sizeDelta);

        Do("click CameraController.RecordClick");
        Wait(1.5f);
        Assert.False(Everyplay.IsRecording());
        Wait(0.6f);
        Assert.True(Everyplay.IsRecording() && Active("Recording"));
        // The dot's state is sampled, then compared half a second later: it must have flipped.
        var dot = Active("RecordingDot");
        Wait(0.5f);
        Assert.NotEqual(dot, Active("RecordingDot"));
        Do("click CameraController.RecordClick");
        // The stop is checked after 2.1 s, past the same delay, when recording and its indicator
        // are both off.
        Wait(2.1f);
        Assert.False(Everyplay.IsRecording() || Active("Recording"));

        // Escape opens the quit dialog; the No answer must leave the quit flag unset and the Yes
        // answer must set it.
        Do("key Escape", "press " + Text("MSG_QuitApplicationNo"));
        Assert.False(Engine.QuitRequested);
        Do("key Escape", "press " + Text("MSG_QuitApplicationYes"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void CameraButtonsLeadToTheirScreensAndANewUserToStart()
    {
        // No terms have been agreed yet, so opening the camera ends in the start scene.
        Open(Scenes.Camera);
        Assert.Equal(Scenes.Start, Scene);
        Camera("BrokenScreen");
        Do("click CameraController.GalleryClick");
        Assert.False(Everyplay.IsRecording());
        Assert.Equal(Scenes.Everyplay, Scene);
        Open(Scenes.Camera);
        Do("click CameraController.SettingsClick");
        // Settings shuts the shutter first: at 0.4 s it is shut and the scene is still the camera,
        // by 0.5 s the scene has switched.
        Wait(0.4f);
        Assert.Equal(0, Rect("Shutter").sizeDelta.x);
        Assert.Equal(Scenes.Camera, Scene);
        Wait(0.1f);
        Assert.Equal(Scenes.Settings, Scene);
        Open(Scenes.Camera);
        Do("click CameraController.SwapCameraClick");
        Assert.Equal("CameraSettings", Scene);
        Open(Scenes.Camera);
        Do("click CameraController.MultiPictureClick");
        Assert.Equal(Scenes.SelectPrank, Scene);
    }

    [Fact]
    public void AutoRecordStartsAfterTheDelayOnlyAboveTheAgeLimit()
    {
        // An age equal to the limit is not enough: three seconds pass without recording. One year
        // above it, recording starts between 1.5 and 2.1 s, after the 2-second delay.
        StaticRepository.StartRecordAuto = true;
        SaveRepository.RecordDelay = 2;
        Agreed(StaticRepository.defaultAgeLimit);
        Open(Scenes.Camera);
        Wait(3);
        Assert.False(Everyplay.IsRecording());
        Agreed(StaticRepository.defaultAgeLimit + 1);
        Open(Scenes.Camera);
        Wait(1.5f);
        Assert.False(Everyplay.IsRecording());
        Wait(0.6f);
        Assert.True(Everyplay.IsRecording());
    }

    [Fact]
    public void PreviewDialogPlaysDeclinesOrStopsReminding()
    {
        // The prank opens without recording, so each round below starts its own.
        Camera("BrokenScreen", false);
        // Each answer runs one round; null stands for the round after the reminder was disabled,
        // where no dialog may open.
        foreach (var answer in new[] { "MSG_PreviewRecordedYes", "MSG_PreviewRecordedNo", "MSG_PreviewRecordedDisableReminder", null })
        {
            Do("click CameraController.RecordClick");
            Wait(1.1f);
            // A capture followed by two quick taps on the crack ends the broken screen prank and
            // raises the preview question.
            Do("click CameraController.CaptureClick", "click BrokenScreen.CameraCrackHide", "click BrokenScreen.CameraCrackHide");
            Assert.Equal(answer != null, NPBinding.UI.OpenDialogs.Count == 1);
            if (answer != null) Do("press " + Text(answer));
            // Only the Yes answer plays the recording, so the played list holds exactly one entry
            // after every round.
            Assert.Single(Everyplay.Played);
        }
        Assert.True(SaveRepository.DisablePreviewReminder);
    }

    [Fact]
    public void BrokenScreenCracksAScreenGrabUntilADoubleTapThenCharges()
    {
        // The saved vibration length reaches the vibrator unchanged and is reported as 800 ms.
        SaveRepository.VibrationLength = 800;
        Camera("BrokenScreen");
        Do("click CameraController.CaptureClick");
        Assert.True(((WebCamTexture)Find<RawImage>("CameraImage").texture).isPaused);
        Assert.True(Reported("[vibrate] 800 ms"));
        // Crack and Broken show at once; the grabbed image appears by 0.04 s, when the camera
        // controls are hidden.
        Assert.True(Active("Crack") && Active("Broken") && !Active("CrackSnap"));
        Assert.Equal(1, Everyplay.ThumbnailsTaken);
        Wait(0.04f);
        Assert.True(Active("CrackSnap") && !Active("CameraGUI"));
        // The grab is 1920 high, the screen height these tests run at.
        Assert.Equal(1920, Find<Image>("CrackSnap").sprite.texture.height);

        Do("click BrokenScreen.CameraCrackHide");
        // The 400 ms pause is wall-clock time from Thread.Sleep, not engine time; with it between
        // them the two taps do not count as a double tap, so the crack and the recording stay.
        Thread.Sleep(400);
        Do("click BrokenScreen.CameraCrackHide");
        Assert.True(Active("Crack") && Everyplay.IsRecording());
        // This tap follows the previous one at once and ends the prank: the crack hides, recording
        // stops and one point is taken, 10 becoming 9.
        Do("click BrokenScreen.CameraCrackHide");
        Assert.False(Active("Crack") || Everyplay.IsRecording());
        Assert.Equal(9, StaticRepository.FunPoints);
        Assert.True(PreviewOffered);
        var grab = Find<Image>("CrackSnap").sprite.texture;
        Do("click CameraController.CaptureClick");
        Wait(0.04f);
        // Unity's == reports a destroyed object as null, so this checks that the next capture
        // destroyed the previous grab texture.
        Assert.True(grab == null);
    }

    [Fact]
    public void DeadRelativeShowsThreePicturesThenBreaksTheScreen()
    {
        Camera("DeadRelative");
        var overlay = Find<Image>("PrankOverlay");
        // Each capture shows the next of three pictures, relative_1 to relative_3.
        Capture();
        Assert.Equal("relative_1", overlay.sprite.name);
        SnapshotsFitted();
        Close("Confirm");
        // Confirm saves the snapshot to the gallery; Delete, below, saves nothing and leaves the
        // count at 1.
        Assert.Equal(1, NPBinding.MediaLibrary.SavedToGallery);
        Wait(1.1f);
        Assert.True(Active("CameraGUI"));
        Capture();
        Assert.Equal("relative_2", overlay.sprite.name);
        Close("Delete");
        Wait(1.1f);
        Assert.True(Active("CameraGUI"));
        Assert.Equal(1, NPBinding.MediaLibrary.SavedToGallery);
        Capture();
        Wait(0.3f);
        // The third picture also takes a thumbnail, by 0.3 s.
        Assert.Equal(1, Everyplay.ThumbnailsTaken);
        Assert.Equal("relative_3", overlay.sprite.name);
        Close("Confirm");
        Close("Delete");
        Wait(1.1f);
        // After the third preview is closed the controls stay hidden and the crack appears within
        // two more seconds; the balance stays at 10, so this path takes no point.
        Assert.False(Active("CameraGUI") || Active("Crack"));
        Wait(2);
        Assert.True(Active("Crack"));
        Assert.Equal(10, StaticRepository.FunPoints);
    }

    [Fact]
    public void UfoFliesAcrossStaysUpperLeftAndEachCloseCharges()
    {
        Camera("UFO");
        var saucer = Rect("r_PrankOverlay");
        // Host.Click skips the frame that Do runs after each command, so the saucer is still at
        // its starting point (756, 768).
        Host.Click("CameraController.CaptureClick");
        Assert.Equal(new Vector3(756, 768, 0), saucer.localPosition);
        Wait(0.45f);
        // 0.45 s later it has crossed to x = -756, the mirror of its start.
        Assert.Equal(-756, saucer.localPosition.x, 2);
        Wait(0.4f);
        // By 0.85 s the plain overlay rests at (-216, 768), 200 by 100, up and to the left of
        // centre.
        Assert.Equal(new Vector3(-216, 768, 0), Rect("PrankOverlay").localPosition);
        Assert.Equal(new Vector2(200, 100), Rect("PrankOverlay").sizeDelta);
        SnapshotsFitted();
        // Confirm stops the recording, takes one point (10 to 9) and offers the preview question.
        Close("Confirm");
        Assert.False(Everyplay.IsRecording());
        Assert.Equal(9, StaticRepository.FunPoints);
        Assert.True(PreviewOffered);
        Wait(1.1f);
        Assert.True(Active("CameraGUI"));
        var shot = Find<Image>("SnapShot").sprite.texture;
        Do("click CameraController.CaptureClick");
        Wait(1);
        Assert.True(shot == null);
        // Delete charges too, taking the balance from 9 to 8.
        Close("Delete");
        Assert.Equal(8, StaticRepository.FunPoints);
    }

    [Fact]
    public void CustomImageShowsThePicturePickedOnItsTab()
    {
        // The picture goes into this test's own save folder, which Dispose deletes.
        var png = Path.Combine(SaveFolder, "pic.png");
        File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 144, 0, 0, 1, 44 });
        Agreed();
        Open(Scenes.SelectPrank);
        // One Do runs the whole picking flow: accept the prank, pick the file, fit horizontally
        // only and save; the game then moves to the camera.
        Do("click CustomImage.OnClickPrank", "press " + Text("MSG_Yes"), "click CustomImage1.ImageSelect", "pick " + png,
            "set CustomImage1/FitHorisontal on", "set CustomImage1/FitVertical off", "click SelectPrankBehavior.ButtonSaveClick");
        Wait(1);
        Assert.Equal(Scenes.Camera, Scene);
        Capture();
        // Fitting the width turns the 400-wide picture into a 1080-wide overlay; the height scales
        // by the same 1080 / 400 = 2.7, giving 810.
        Assert.Equal(400, Find<Image>("PrankOverlay").sprite.texture.width);
        Assert.Equal(new Vector2(1080, 810), Rect("PrankOverlay").sizeDelta);
        SnapshotsFitted();
    }

    [Fact]
    public void CustomImageFollowsSavedCornersAndKeepsItsSpriteWithoutAPicture()
    {
        Camera("CustomImage", false);
        Capture();
        // Even with no picture saved, the capture hides the camera controls.
        Assert.False(Active("CameraGUI"));
        Close("Delete");
        Wait(1.1f);
        SaveRepository.SavePrankImageSettings("CustomImage1", Corners());
        Capture();
        Assert.Equal("overlay", Find<Image>("PrankOverlay").sprite.name);
        // The saved corners set the size, 500 - 100 by 600 - 200, and the position: their centre
        // (300, 400) less half the 1080 by 1920 screen (540, 960) gives (-240, -560). The overlay
        // keeps its own sprite.
        Assert.Equal(new Vector2(400, 400), Rect("PrankOverlay").sizeDelta);
        Assert.Equal(new Vector3(-240, -560, 0), Rect("PrankOverlay").localPosition);
    }

    [Fact]
    public void CustomSlideShowsThreePicturesAndChargesOnlyAfterTheThird()
    {
        // Slide i gets a texture 100 * i wide and 100 high; slide 2 gets the corners, slide 3
        // horizontal fit and slide 1 no settings.
        for (var i = 1; i <= 3; i++) SaveRepository.SaveCustomTexture("CustomImageSlide" + i, new Texture2D(100 * i, 100));
        SaveRepository.SavePrankImageSettings("CustomImageSlide2", Corners());
        SaveRepository.SavePrankImageSettings("CustomImageSlide3", new ImageSettings { fitHorisontal = true });
        Camera("CustomImageSlide");
        // Slide 1 stretches to the whole 1080 by 1920 screen, slide 2 takes the corners' 400 by
        // 400, and slide 3's 300 by 100 fitted to the width becomes 100 * 1080 / 300 = 360 high.
        var sizes = new[] { new Vector2(1080, 1920), new Vector2(400, 400), new Vector2(1080, 360) };
        for (var i = 0; i < 3; i++)
        {
            Capture();
            Assert.Equal(100 * (i + 1), Find<Image>("PrankOverlay").sprite.texture.width);
            Assert.Equal(sizes[i], Rect("PrankOverlay").sizeDelta);
            SnapshotsFitted();
            Close(i == 0 ? "Confirm" : "Delete");
            // Recording continues and the balance stays at 10 through the first two closes; only
            // the third stops recording and takes a point.
            Assert.Equal(i < 2, Everyplay.IsRecording());
            Assert.Equal(i < 2 ? 10 : 9, StaticRepository.FunPoints);
            Wait(1.1f);
            Assert.True(Active("CameraGUI"));
        }
        Assert.True(PreviewOffered);
    }

    [Fact]
    public void StoppedRecordingGetsMetadataANewGuidAndAThumbnail()
    {
        // The stored Everyplay user id becomes the recording's UserName and is part of its Title.
        SaveRepository.EveryplayUserId = "1001";
        Camera("UFO");
        Do("click CameraController.RecordClick");
        Wait(1.1f);
        var m = Everyplay.LastRecording.Metadata;
        Assert.Equal("1001", m["UserName"]);
        Assert.Equal(Text("UFO"), m["Prank"]);
        // The Date is parsed back and must lie within 5 s of now, so the title check reuses the
        // stored string instead of formatting a time.
        Assert.True((DateTime.Now - DateTime.Parse((string)m["Date"])).TotalSeconds < 5);
        Assert.Equal("Camera Prank -1001 -" + Text("UFO") + " -" + m["Date"], m["Title"]);
        // Single also proves that exactly one GUID was stored for the first recording.
        Assert.Equal(StaticRepository.UploadedVideosGUID.Single(), m["GUID"]);
        // The stop also keeps a thumbnail of the last recording, 640 high.
        Assert.Equal(640, StaticRepository.LastRecordTumbnail.texture.height);
        Do("click CameraController.RecordClick");
        Wait(1.1f);
        Do("click CameraController.RecordClick");
        Wait(1.1f);
        // The second recording appends a new GUID, which its metadata carries and which differs
        // from the first.
        Assert.Equal(StaticRepository.UploadedVideosGUID.Last(), Everyplay.LastRecording.Metadata["GUID"]);
        Assert.NotEqual(m["GUID"], Everyplay.LastRecording.Metadata["GUID"]);
    }
}
