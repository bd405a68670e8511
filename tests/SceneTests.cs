using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    /// <summary>Each screen opens from the host's builder and its script starts: it puts its scene on top of the navigation stack.</summary>
    [Theory]
    [InlineData("Start"), InlineData("Help"), InlineData("SelectPrank"), InlineData("Camera"), InlineData("Settings")]
    [InlineData("CameraSettings"), InlineData("GetSmiles"), InlineData("Everyplay"), InlineData("EveryplayTop")]
    public void EachScreenOpensAndStarts(string scene)
    {
        Agreed();
        Open(scene);
        Assert.Equal(scene, Scene);
        Assert.Equal(scene, NavigationController.PeekSceneName());
        Assert.Equal(0, Engine.Errors);
    }
}
