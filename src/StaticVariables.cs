/// <summary>
/// The save keys: the tag under which SaveRepository stores each value.
/// </summary>
public static class StaticVariables
{
    /// <summary>
    /// Each tag equals its constant's name. UpgradeManager compares the ApplicationVersion value
    /// with Application.version and rewrites it when they differ.
    /// </summary>
    public const string ApplicationVersion = "ApplicationVersion";
    public const string CommercialPlayedTime = "CommercialPlayedTime";
    public const string DisablePreviewReminder = "DisablePreviewReminder";
    public const string EveryplayUserId = "EveryplayUserId";
    public const string FirstCamera = "FirstCamera";
    /// <summary>
    /// The FunPoints balance grows with paid packs and shrinks through PayForPrank, which may take
    /// it below zero.
    /// </summary>
    public const string FunPoints = "FunPoints";
    public const string FunPointsReminderDate = "FunPointsReminderDate";
    public const string FunpointChargedTime = "FunpointChargedTime";
    public const string LastVideoUploadedTime = "LastVideoUploadedTime";
    public const string LocaleCode = "LocaleCode";
    public const string PrankSettings = "PrankSettings";
    public const string RecordDelay = "RecordDelay";
    public const string SecondCamera = "SecondCamera";
    public const string SecondCameraEnabled = "SecondCameraEnabled";
    public const string SelectedPrank = "SelectedPrank";
    public const string StartRecordAuto = "StartRecordAuto";
    public const string TermsAgreed = "TermsAgreed";
    /// <summary>
    /// UploadedVideos keeps integer video ids and UploadedVideosGUID keeps string GUIDs.
    /// StaticRepository appends to each by reading the list, adding the item and saving the list
    /// back whole.
    /// </summary>
    public const string UploadedVideos = "UploadedVideos";
    public const string UploadedVideosGUID = "UploadedVideosGUID";
    public const string UserAge = "UserAge";
    public const string VibrationLength = "VibrationLength";
}
