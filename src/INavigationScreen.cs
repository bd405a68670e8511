/// <summary>
/// Declares two navigation operations: moving to a scene given by name, and closing a scene.
/// </summary>
public interface INavigationScreen
{
	void NavigateToScene (string sceneName);
	void CloseScene();
}
