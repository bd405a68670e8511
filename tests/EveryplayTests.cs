using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EveryplayTests : GameTest
{
    static Dictionary<string, object> Meta(string prank)
    {
        return new Dictionary<string, object> { { "Title", "t" }, { "Prank", prank } };
    }

    static EveryplayVideoButtonBehavior[] Rows()
    {
        var grid = Find("Videos").transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<EveryplayVideoButtonBehavior>()).ToArray();
    }

    static string[] Titles() { return Rows().Select(r => r.videoTitle.text.Split(' ')[0]).ToArray(); }

    [Fact]
    public void EveryplayScreenPagesTheUsersVideosNewestFirst()
    {
        SaveRepository.EveryplayUserId = "1001";
        // Twelve of the user's videos a minute apart, plus one newer video of another user that
        // must not appear.
        for (var i = 0; i < 12; i++) Everyplay.AddVideo("1001", "me", Meta("P" + i), createdAt: DateTime.Now.AddMinutes(i));
        Everyplay.AddVideo("2002", "other", Meta("X"), createdAt: DateTime.Now.AddHours(1));
        Open(Scenes.Everyplay);
        Wait(1.5f);
        // The request asks for 11, one more than the 10 rows shown, newest first; with 12 videos
        // the first page shows P11 down to P2 and enables Next.
        Assert.True(Reported("user_id=1001&type=video&game_id=1&offset=0&limit=11&sort=created_at:desc"));
        Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => "P" + i), Titles());
        Assert.True(Find<Button>("Next").interactable);
        Assert.False(Find<Button>("Previous").interactable);

        // Page index 1 is displayed as "2": it holds the last two videos, with Next off and
        // Previous on.
        Do("click EveryplayBehavior.ChangePageIndex 1", "wait 1.5");
        Assert.Equal(new[] { "P1", "P0" }, Titles());
        Assert.Equal("2", Find<Text>("PageIndex").text);
        Assert.False(Find<Button>("Next").interactable);
        Assert.True(Find<Button>("Previous").interactable);
    }

    [Fact]
    public void FailedSearchShowsTheToast()
    {
        SaveRepository.EveryplayUserId = "1001";
        Open(Scenes.Everyplay);
        // Moving to page index -1 is expected to end in the failure toast.
        Do("click EveryplayBehavior.ChangePageIndex -1");
        Assert.True(Reported("[toast] " + Text("MSG_VideosRetrieveFailed")));
    }

    [Fact]
    public void EveryplayButtonsPlayShowAndNavigate()
    {
        Agreed();
        Everyplay.StartRecording();
        Everyplay.StopRecording();
        Open(Scenes.Everyplay);
        // With no thumbnail kept, the last-recording button shows the default one.
        Assert.Equal("default_thumbnail", Find<Image>("LastRecording").sprite.texture.name);
        Do("key Escape", "wait 1");
        Assert.Equal(Scenes.Camera, Scene);

        StaticRepository.LastRecordTumbnail = Kit.Sprite("recorded");
        Open(Scenes.Everyplay);
        // A kept thumbnail is shown as the very same sprite.
        Assert.Same(StaticRepository.LastRecordTumbnail, Find<Image>("LastRecording").sprite);
        // Replay plays the last recording and the Everyplay button plays the game's feed; Help
        // opens the help scene on its Everyplay tab.
        Do("click EveryplayBehavior.ReplayLastVideoClick", "click EveryplayBehavior.EveryplayClick", "click EveryplayBehavior.HelpClick", "wait 1");
        Assert.Equal(new[] { "last recording", "/feed/game" }, Everyplay.Played);
        Assert.Equal(Scenes.Help, Scene);
        Assert.True(Find<Toggle>("Tab" + HelpIndex.Everyplay).isOn);

        Open(Scenes.Everyplay);
        Do("click EveryplayBehavior.ShowTopVideoReplays", "wait 1");
        Assert.Equal(Scenes.EveryplayTop, Scene);
    }

    [Fact]
    public void TopScreenShowsMostLikedOfAllUsersByTheFirstToggleOn()
    {
        Everyplay.AddVideo("1", "ann", Meta("BrokenScreen"), 5);
        Everyplay.AddVideo("2", "bob", Meta("BrokenScreen"), 9);
        Everyplay.AddVideo("3", "cy", Meta("DeadRelative"), 1);
        // Nine more videos of one user fill the first page to 10 rows.
        for (var i = 0; i < 9; i++) Everyplay.AddVideo("4", "dee", Meta("BrokenScreen"));
        Open(Scenes.EveryplayTop);
        Wait(2);
        Assert.Equal(10, Rows().Length);
        // The fourth argument orders the rows, bob's 9 before ann's 5; on this screen the length
        // field shows the author.
        Assert.Equal(new[] { "By: bob", "By: ann" }, Rows().Take(2).Select(r => r.videoLenght.text));

        // Toggling the filters brings the page back to "1" and leaves only cy's DeadRelative
        // video.
        Do("click EveryplayTopBehavior.ChangePageIndex 1", "set DeadRelative on", "set UFO on", "wait 1.5");
        Assert.Equal("1", Find<Text>("PageIndex").text);
        Assert.Equal(new[] { "By: cy" }, Rows().Select(r => r.videoLenght.text));

        Do("key Escape", "wait 1");
        Assert.Equal(Scenes.Everyplay, Scene);
    }

    [Fact]
    public void VideoRowsShowTitleLengthAndThumbnailAndPlay()
    {
        SaveRepository.EveryplayUserId = "1001";
        var when = new DateTime(2024, 5, 1, 10, 20, 30);
        var video = Everyplay.AddVideo("1001", "bob", Meta("BrokenScreen"), createdAt: when, durationMs: 83250);
        Everyplay.AddVideo("1001", "bob", null, createdAt: when.AddDays(-1));
        Everyplay.AddVideo("1001", "bob", null, createdAt: when.AddDays(-2));
        Open(Scenes.Everyplay);
        // Rows appear one after another: at first only the first is active, and by 0.2 s the third
        // is too.
        Assert.Equal(new[] { true, false, false }, Rows().Select(r => r.gameObject.activeSelf));
        Wait(0.2f);
        var rows = Rows();
        Assert.True(rows[2].gameObject.activeSelf);
        Assert.Equal("BrokenScreen 2024-05-01 10:20:30", rows[0].videoTitle.text);
        // 83250 ms is shown as minutes, seconds and milliseconds: 1:23:250.
        Assert.Equal("Time: 1:23:250", rows[0].videoLenght.text);
        // A video without metadata is titled NA.
        Assert.Equal("NA", rows[1].videoTitle.text);
        Assert.Equal(360, rows[0].tumbNailImage.sprite.texture.width);
        rows[0].VideoClick();
        Assert.Equal(new[] { "video " + video.Id }, Everyplay.Played);
        var thumbnail = rows[0].tumbNailImage.sprite.texture;

        Open(Scenes.EveryplayTop);
        Assert.Equal("By: bob", Rows()[0].videoLenght.text);
        // Leaving the scene destroyed the row's thumbnail, which Unity's == reports as null.
        Assert.True(thumbnail == null);
    }

    [Fact]
    public void StatusPanelShowsEveryplaySupport()
    {
        Open(Scenes.Everyplay);
        Assert.Equal("every play is supported", Find<Text>("Supported").text);
        Assert.Equal("recording is supported", Find<Text>("RecordingSupported").text);
        Assert.Equal("ready for recording", Find<Text>("ReadyForRecording").text);
        // The panel's texts follow the support flags within 0.1 s.
        Everyplay.Supported = Everyplay.RecordingSupported = false;
        Wait(0.1f);
        Assert.Equal("every play is NOT supported", Find<Text>("Supported").text);
        Assert.Equal("recording is NOT supported", Find<Text>("RecordingSupported").text);

        Open(Scenes.Camera);
        // Opening the camera stores false in RecordingIsSupported, and the Everyplay panel then
        // reports not ready.
        Assert.False(StaticRepository.RecordingIsSupported);
        Open(Scenes.Everyplay);
        Assert.Equal("not ready for recording", Find<Text>("ReadyForRecording").text);
    }
}
