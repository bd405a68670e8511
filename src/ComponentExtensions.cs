using UnityEngine;

public static class ComponentExtensions
{
    /// <summary>
    /// The component's RectTransform: the UI objects' transforms are RectTransforms, so for any other
    /// transform this gives null.
    /// </summary>
    public static RectTransform rectTransform(this Component c)
    {
        return c.transform as RectTransform;
    }
}
