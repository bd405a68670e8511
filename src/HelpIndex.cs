/// <summary>
/// The Help tab that each screen's help button opens; the first visit starts at tab 0.
/// </summary>
public static class HelpIndex
{
    public const int SelectPrank = 0;
    public const int Settings = 1;
    public const int CameraSettings = 2;
    public const int GetSmiles = 3;
    public const int Everyplay = 4;
    public const int EveryplayTop = 5;
}
