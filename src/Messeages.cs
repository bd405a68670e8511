/// <summary>
/// Event names broadcast through Messenger.
/// </summary>
public static class Messeages
{
    /// <summary>
    /// Each value equals its constant's name, so a broadcaster and its listeners meet on the same
    /// string key in MessengerInternal's event table.
    /// </summary>
    public const string HelpPageChange = "HelpPageChange";
    public const string ImagePreview_ConfirmClick = "ImagePreview_ConfirmClick";
    public const string ImagePreview_DeleteClick = "ImagePreview_DeleteClick";
    public const string SavePrankSettings = "SavePrankSettings";
    public const string SavePrankSettingsExtended = "SavePrankSettingsExtended";
    public const string ShowFunpointsDialog = "ShowFunpointsDialog";
}
