/*
 * Keeps a stack of scene names as a navigation history, created lazily by Push or Clear. Push adds
 * a name, and the Peek and Pop methods read it newest first. Each reader returns its name argument
 * when the history is too short.
 */
using System.Collections;
using System.Collections.Generic;

public static class NavigationController
{
    private static Stack<string> navigation;

    public static void Push(string name)
    {
        if (navigation == null)
        {
            navigation = new Stack<string>();
        }
        navigation.Push(name);
    }

    public static string PeekSceneName(string name = null)
    {
        if (navigation != null && navigation.Count > 0)
        {
            return navigation.Peek();
        } else
        {
            return name;
        }
    }

    /// <summary>
    /// Needs at least two entries; it pops the top only to peek beneath it, then pushes it back so
    /// the stack ends unchanged.
    /// </summary>
    public static string PeekPreviousSceneName(string name = null)
    {
        if (navigation != null && navigation.Count > 1)
        {
            string current = navigation.Pop();
            string previous = navigation.Peek();
            navigation.Push(current);
            return previous;
        } else
        {
            return name;
        }
    }

    public static string PopSceneName(string name = null)
    {
        if (navigation != null && navigation.Count > 0)
        {
            return navigation.Pop();
        }
        else
        {
            return name;
        }
    }

    public static void Clear()
    {
        if (navigation == null)
        {
            navigation = new Stack<string>();
        } else
        {
            navigation.Clear();
        }
    }
}
