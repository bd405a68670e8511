using System;
using System.Linq;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class PointsTests : GameTest
{
    [Fact]
    public void WatchingAnAdAddsTheRewardToAZeroedBalance()
    {
        // A negative balance is expected to be zeroed before the reward is added, so it ends at
        // exactly the reward.
        SaveRepository.FunPoints = -3;
        Open(Scenes.GetSmiles);
        Wait(0.1f);
        Assert.True(Find<Button>("WatchVideo").interactable);
        Assert.False(Find("Message").activeSelf);
        Do("click GetSmileysBehavior.WatchVideo", "wait 1");
        Assert.True(Reported("[ad] rewardedVideo played to the end"));
        Assert.Equal(StaticRepository.rewardWatchVideo, SaveRepository.FunPoints);
    }

    [Fact]
    public void DuringTheCoolDownTheMessageCountsDownAndNoAdShows()
    {
        // 20.5 s after an ad the message shows 39 s; moving the played time to 30.5 s ago gives
        // 29, ten fewer.
        SaveRepository.CommercialPlayedTime = DateTime.Now.AddSeconds(-20.5);
        Open(Scenes.GetSmiles);
        Wait(0.1f);
        Assert.Equal(string.Format(Text("Ad_Available_In_Sec"), 39), Find<Text>("Message").text);
        Assert.False(Find<Button>("WatchVideo").interactable);
        SaveRepository.CommercialPlayedTime = DateTime.Now.AddSeconds(-30.5);
        // A tap during the cool-down shows no ad and leaves the default balance.
        Do("click GetSmileysBehavior.WatchVideo", "wait 1");
        Assert.Equal(string.Format(Text("Ad_Available_In_Sec"), 29), Find<Text>("Message").text);
        Assert.False(Reported("[ad] rewardedVideo"));
        Assert.Equal(StaticRepository.defaultFunPoints, SaveRepository.FunPoints);
    }

    static bool Publishable()
    {
        Open(Scenes.GetSmiles);
        return Find<Button>("PublishVideo").interactable;
    }

    [Fact]
    public void PublishNeedsAgeRecordingAndNoUploadToday()
    {
        // At exactly the age limit publishing stays off; one year above it, it is allowed.
        Agreed(StaticRepository.defaultAgeLimit);
        StaticRepository.RecordingIsSupported = StaticRepository.EveryplayRecordExists = true;
        // An upload the day before does not block today's.
        SaveRepository.LastVideoUploadedTime = DateTime.Now.AddDays(-1);
        Everyplay.StartRecording();
        Everyplay.StopRecording();
        Assert.False(Publishable());
        Agreed(StaticRepository.defaultAgeLimit + 1);
        Assert.True(Publishable());
        Do("click GetSmileysBehavior.PublishVideo");
        Assert.Single(Everyplay.Videos);
        Assert.Equal(StaticRepository.defaultFunPoints + StaticRepository.rewardPublishVideo, SaveRepository.FunPoints);
        // Publishing stores today as the upload date, which disables the button, so a second tap
        // adds nothing.
        Assert.Equal(DateTime.Now.Date, SaveRepository.LastVideoUploadedTime.Date);
        Assert.False(Publishable());
        Do("click GetSmileysBehavior.PublishVideo");
        Assert.Equal(StaticRepository.defaultFunPoints + StaticRepository.rewardPublishVideo, SaveRepository.FunPoints);
        SaveRepository.LastVideoUploadedTime = DateTime.Now.AddDays(-1);
        // Even after a day has passed, publishing needs an existing recording.
        StaticRepository.EveryplayRecordExists = false;
        Assert.False(Publishable());
    }

    [Fact]
    public void PointsPacksAreBoughtThroughTheStore()
    {
        var rewards = new[] { StaticRepository.rewardPay1, StaticRepository.rewardPay3, StaticRepository.rewardPay5, StaticRepository.rewardPay9 };
        var pays = new[] { "Pay1", "Pay3", "Pay5", "Pay9" };
        Open(Scenes.GetSmiles);
        foreach (var pay in pays) Do("click GetSmileysBehavior." + pay);
        // Each pack reports one unpaid answer and adds no points.
        Assert.Equal(4, Lines.Count(l => l.StartsWith("[store]") && l.EndsWith(": unpaid")));
        Assert.Equal(StaticRepository.defaultFunPoints, SaveRepository.FunPoints);

        Store.AnswerPaid = true;
        for (var i = 0; i < pays.Length; i++)
        {
            var before = SaveRepository.FunPoints;
            Do("click GetSmileysBehavior." + pays[i]);
            // Once paid, each pack adds its own reward, matched by position in pays and rewards.
            Assert.Equal(before + rewards[i], SaveRepository.FunPoints);
        }
    }

    [Fact]
    public void FirstUploadOfTheDayRewardsAndFindsTheUserIdByTheLastGuid()
    {
        Agreed();
        SaveRepository.FunPoints = -3;
        Open(Scenes.Camera);
        // Two recordings, then sharing from the gallery scene; as the first upload of the day it
        // must reward and look up the user.
        Do("click CameraController.StartRecording", "click CameraController.StopRecording",
            "click CameraController.StartRecording", "wait 1", "click CameraController.StopRecording",
            "click CameraController.GalleryClick", "wait 1", "click EveryplayBehavior.ShareVideoClick");
        Assert.Equal(2, SaveRepository.UploadedVideosGUID.Count);
        // The search asks for one video by the GUID of the second, last, recording.
        Assert.True(Reported("filter=metadata.GUID:" + SaveRepository.UploadedVideosGUID[1] + "&type=video&game_id=1&offset=0&limit=1&"));
        Assert.Equal(Everyplay.AccountUserId, SaveRepository.EveryplayUserId);
        Assert.Equal(new[] { Everyplay.Videos[0].Id }, SaveRepository.UploadedVideos);
        // The -3 balance is zeroed before the reward, as with the ad.
        Assert.Equal(StaticRepository.rewardPublishVideo, SaveRepository.FunPoints);
    }

    [Fact]
    public void LaterUploadOfTheDayAddsNothingAndNoGuidSearchesNothing()
    {
        // An upload was already made today, so sharing stores the video id but adds no points.
        SaveRepository.LastVideoUploadedTime = DateTime.Now;
        Everyplay.StartRecording();
        Everyplay.StopRecording();
        Open(Scenes.Everyplay);
        Do("click EveryplayBehavior.ShareVideoClick");
        Assert.Equal(new[] { Everyplay.Videos[0].Id }, SaveRepository.UploadedVideos);
        Assert.Equal(StaticRepository.defaultFunPoints, SaveRepository.FunPoints);
        // With no GUID saved, neither a lookup nor an exception is reported, and no user id is
        // stored.
        Assert.False(Reported("[everyplay] get") || Reported("[exception]"));
        Assert.Equal("", SaveRepository.EveryplayUserId);
    }
}
