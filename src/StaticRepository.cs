using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The app's settings and state in one place. Saved values pass through to SaveRepository; the rest
/// live in memory for the run, beside the constants of the game's rules.
/// </summary>
public static class StaticRepository
{
    #region defaults

    public const int defaultFunPoints = 10;
    public const float defaultVibrationLength = 500f;
    public const float defaultRecordDelay = 1f;
    /// <summary>
    /// Null means the user never chose, which reads as off.
    /// </summary>
    public static readonly bool? secondCameraEnabledDefaultValue = null;
    public static readonly bool? disablePreviewReminderDefault = false;
    public const bool defaultStartRecordAuto = false;
    public const string defaultLocaleCode = "en";
    public const string defaultPrankName = "BrokenScreen";

    #endregion

    #region rules

    /// <summary>
    /// The points charged each time a prank is played.
    /// </summary>
    public const int defaultPrankPrice = 1;
    /// <summary>
    /// A balance at or below this opens the low-balance warning of the prank selection.
    /// </summary>
    public const int lowerMarginFunPoints = 0;
    /// <summary>
    /// A balance at or below this makes the points widget remind, at most once per frequency.
    /// </summary>
    public const int funPointValuesReminderMargin = 2;
    public const int funPointValuesReminderFrequencyInSec = 300;
    /// <summary>
    /// Seconds between two rewarded ads.
    /// </summary>
    public const int commercialFrequencyInSec = 60;
    public const int rewardWatchVideo = 1;
    public const int rewardPublishVideo = 5;
    public const int rewardPay1 = 10;
    public const int rewardPay3 = 35;
    public const int rewardPay5 = 60;
    public const int rewardPay9 = 120;
    public const int recordingMinutesLength = 5;
    /// <summary>
    /// Recording and sharing need a user older than this.
    /// </summary>
    public const int defaultAgeLimit = 13;
    public const int searchResultPageSize = 10;

    #endregion

    #region services

    /// <summary>
    /// The game's id on the video service (a placeholder; the stand-in service keeps one game).
    /// </summary>
    public const int everyplayGameId = 1;
    /// <summary>
    /// The game's id on the ad service (a placeholder; the stand-in accepts any id).
    /// </summary>
    public const string applicationId = "1000001";
    public const string rewardedVideoZone = "rewardedVideo";
    /// <summary>
    /// Failed requests show a short toast to the user.
    /// </summary>
    public const bool friendlyErrors = true;
    /// <summary>
    /// Points are bought through the store; when off, the pay buttons grant them directly.
    /// </summary>
    public const bool enabledIAP = true;
    /// <summary>
    /// Set by a test build: test-only actions, ads in test mode, no recording check for sharing.
    /// </summary>
    public static bool testMode;

    #endregion

    #region saved

    public static int FunPoints
    {
        get { return SaveRepository.FunPoints; }
        set { SaveRepository.FunPoints = value; }
    }

    public static DateTime FunPointsReminderDate
    {
        get { return SaveRepository.FunPointsReminderDate; }
        set { SaveRepository.FunPointsReminderDate = value; }
    }

    public static DateTime CommercialPlayedTime
    {
        get { return SaveRepository.CommercialPlayedTime; }
        set { SaveRepository.CommercialPlayedTime = value; }
    }

    public static DateTime LastVideoUploadedTime
    {
        get { return SaveRepository.LastVideoUploadedTime; }
        set { SaveRepository.LastVideoUploadedTime = value; }
    }

    public static DateTime FunpointChargedTime
    {
        get { return SaveRepository.FunpointChargedTime; }
        set { SaveRepository.FunpointChargedTime = value; }
    }

    public static float VibrationLength
    {
        get { return SaveRepository.VibrationLength; }
        set { SaveRepository.VibrationLength = value; }
    }

    public static float RecordDelay
    {
        get { return SaveRepository.RecordDelay; }
        set { SaveRepository.RecordDelay = value; }
    }

    public static bool StartRecordAuto
    {
        get { return SaveRepository.StartRecordAuto; }
        set { SaveRepository.StartRecordAuto = value; }
    }

    public static string LocaleCode
    {
        get { return SaveRepository.LocaleCode; }
        set { SaveRepository.LocaleCode = value; }
    }

    public static string EveryplayUserId
    {
        get { return SaveRepository.EveryplayUserId; }
        set { SaveRepository.EveryplayUserId = value; }
    }

    public static string FirstCameraName
    {
        get { return SaveRepository.FirstCamera; }
        set { SaveRepository.FirstCamera = value; }
    }

    public static string SecondCameraName
    {
        get { return SaveRepository.SecondCamera; }
        set { SaveRepository.SecondCamera = value; }
    }

    /// <summary>
    /// SaveRepository already falls back to secondCameraEnabledDefaultValue; that default is null
    /// (never chosen), which reads as off.
    /// </summary>
    public static bool SecondCameraEnabled
    {
        get { return SaveRepository.SecondCameraEnabled ?? false; }
        set { SaveRepository.SecondCameraEnabled = value; }
    }

    /// <summary>
    /// SaveRepository falls back to disablePreviewReminderDefault, so the reminder is on until
    /// the user turns it off.
    /// </summary>
    public static bool DisablePreviewReminder
    {
        get { return SaveRepository.DisablePreviewReminder ?? false; }
        set { SaveRepository.DisablePreviewReminder = value; }
    }

    public static List<PrankSettings> PrankSettings
    {
        get { return SaveRepository.PrankSettings; }
        set { SaveRepository.PrankSettings = value; }
    }

    public static List<string> UploadedVideosGUID
    {
        get { return SaveRepository.UploadedVideosGUID; }
        set { SaveRepository.UploadedVideosGUID = value; }
    }

    public static string SelectedPrank
    {
        get { return SaveRepository.SelectedPrank; }
        set { SaveRepository.SelectedPrank = value; }
    }

    public static bool TermsAgreed
    {
        get { return SaveRepository.TermsAgreed; }
        set { SaveRepository.TermsAgreed = value; }
    }

    public static int UserAge
    {
        get { return SaveRepository.UserAge; }
        set { SaveRepository.UserAge = value; }
    }

    /// <summary>
    /// Appends an uploaded video's id to the saved list.
    /// </summary>
    public static void AddVideo(int id)
    {
        // The getter hands out a copy, so the list is saved back whole.
        List<int> videos = SaveRepository.UploadedVideos;
        videos.Add(id);
        SaveRepository.UploadedVideos = videos;
    }

    /// <summary>
    /// Appends a recording's GUID to the saved list.
    /// </summary>
    public static void AddVideoGuid(string guid)
    {
        List<string> guids = SaveRepository.UploadedVideosGUID;
        guids.Add(guid);
        SaveRepository.UploadedVideosGUID = guids;
    }

    /// <summary>
    /// Sets a negative balance to zero, so a reward is not spent on a debt.
    /// </summary>
    public static void NullIfNegativeFunBalance()
    {
        if (FunPoints < 0)
        {
            FunPoints = 0;
        }
    }

    #endregion

    #region in memory

    public static int HelpTabIndex { get; set; }
    /// <summary>
    /// Null until the recorder has told whether recording works on this device.
    /// </summary>
    public static bool? RecordingIsSupported { get; set; }
    public static bool EveryplayRecordExists { get; set; }
    public static Sprite LastRecordTumbnail { get; set; }
    public static string UserName { get; set; }

    #endregion
}
