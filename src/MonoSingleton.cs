using UnityEngine;

/// <summary>
/// Base for a behaviour that the scripts reach through its type alone. Instance is the live T of the
/// scene: found once and cached, found again when the cached one was destroyed (a destroyed object
/// compares equal to null), and made on a new GameObject when the scene holds none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // The comparison goes through the engine's Object operator, so a cached object that a
            // scene change destroyed counts as missing.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}
