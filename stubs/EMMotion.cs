// Stand-in for the "EM" UI motion components (no plug-in here): timed open/close and simple motions
// that show and hide their object and raise their end events; nothing is animated.
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A panel's open and close motion. Open shows the object at once; Close keeps it visible while the
/// motion plays, then hides it and raises onCloseEnd with the object's name.
/// </summary>
public class EMOpenCloseMotion : MonoBehaviour
{
    /// <summary>Length of the motion in seconds.</summary>
    public float duration = 0.25f;

    public UnityEvent<string> onCloseEnd = new UnityEvent<string>();

    bool closing;

    public void Open()
    {
        // An open during a close stops the close: the object stays shown and no close end follows.
        if (closing)
        {
            closing = false;
            CancelInvoke();
        }
        gameObject.SetActive(true);
    }

    /// <summary>The stand-in plays the same motion whatever the flag says.</summary>
    public void Open(bool flag)
    {
        Open();
    }

    public void Close()
    {
        // A second close while closing joins the first, which ends with onCloseEnd.
        if (closing) return;
        closing = true;
        Invoke("CloseEnd", duration);
    }

    /// <summary>The stand-in plays the same motion whatever the flag says.</summary>
    public void Close(bool flag)
    {
        Close();
    }

    void CloseEnd()
    {
        closing = false;
        gameObject.SetActive(false);
        onCloseEnd.Invoke(gameObject.name);
    }
}

/// <summary>
/// A one-way motion: PlayMotion plays it and raises onPlayEnd with the object's name at its end;
/// the motion then stays at its end (a further PlayMotion does nothing) until RewindMotion.
/// </summary>
public class EMSimpleMotion : MonoBehaviour
{
    /// <summary>Length of the motion in seconds.</summary>
    public float duration = 0.25f;

    public UnityEvent<string> onPlayEnd = new UnityEvent<string>();

    bool playing;
    bool atEnd;

    public void PlayMotion()
    {
        if (playing || atEnd) return;
        playing = true;
        Invoke("PlayEnd", duration);
    }

    /// <summary>Back to the start at once; a motion that is playing stops without its end event.</summary>
    public void RewindMotion()
    {
        if (playing) CancelInvoke();
        playing = false;
        atEnd = false;
    }

    void PlayEnd()
    {
        playing = false;
        atEnd = true;
        onPlayEnd.Invoke(gameObject.name);
    }
}
