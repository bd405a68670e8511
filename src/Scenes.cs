/// <summary>
/// Scene names, as loaded by SceneManager and kept on the navigation stack.
/// </summary>
public static class Scenes
{
    public const string Start = "Start";
    public const string Help = "Help";
    public const string SelectPrank = "SelectPrank";
    public const string Camera = "Camera";
    public const string Settings = "Settings";
    public const string GetSmiles = "GetSmiles";
    public const string Everyplay = "Everyplay";
    public const string EveryplayTop = "EveryplayTop";
}
