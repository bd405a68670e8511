using System;
using System.Collections.Generic;

/// <summary>
/// How a broadcast treats an event that has no listener.
/// </summary>
public enum MessengerMode
{
    /// <summary>
    /// A broadcast with no listener ends quietly.
    /// </summary>
    DONT_REQUIRE_LISTENER,
    /// <summary>
    /// A broadcast with no listener throws a BroadcastException.
    /// </summary>
    REQUIRE_LISTENER
}

/// <summary>
/// Thrown by a broadcast that requires a listener when the event has none.
/// </summary>
public class BroadcastException : Exception
{
    public BroadcastException(string msg) : base(msg)
    {
    }
}

/// <summary>
/// The event table behind Messenger: for each event name, its handlers in calling order. Priority
/// handlers run before the others; within each group handlers run in the order they were added.
/// </summary>
public static class MessengerInternal
{
    public const MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    private class Listeners
    {
        public readonly List<Delegate> priority = new List<Delegate>();
        public readonly List<Delegate> normal = new List<Delegate>();

        public int Count
        {
            get { return priority.Count + normal.Count; }
        }
    }

    private static readonly Dictionary<string, Listeners> eventTable = new Dictionary<string, Listeners>();

    public static void AddListener(string eventType, Delegate handler, bool priority)
    {
        if (handler == null) return;

        Listeners listeners;
        if (!eventTable.TryGetValue(eventType, out listeners))
        {
            listeners = new Listeners();
            eventTable.Add(eventType, listeners);
        }

        if (priority)
        {
            listeners.priority.Add(handler);
        }
        else
        {
            listeners.normal.Add(handler);
        }
    }

    /// <summary>
    /// Removes every handler of the event.
    /// </summary>
    public static void RemoveListener(string eventType)
    {
        eventTable.Remove(eventType);
    }

    /// <summary>
    /// Removes one registration of the handler; a handler that is not listening is ignored.
    /// </summary>
    public static void RemoveListener(string eventType, Delegate handler)
    {
        if (handler == null) return;

        Listeners listeners;
        if (!eventTable.TryGetValue(eventType, out listeners)) return;

        if (!listeners.normal.Remove(handler))
        {
            listeners.priority.Remove(handler);
        }
        if (listeners.Count == 0)
        {
            eventTable.Remove(eventType);
        }
    }

    public static void Clear()
    {
        eventTable.Clear();
    }

    /// <summary>
    /// The event's handlers as T, priority handlers first, or an empty array when the event has
    /// none. The array is a copy, so handlers may add or remove listeners while it is walked.
    /// </summary>
    public static T[] GetInvocationList<T>(string eventType) where T : class
    {
        Listeners listeners;
        if (!eventTable.TryGetValue(eventType, out listeners) || listeners.Count == 0) return new T[0];

        T[] handlers = new T[listeners.Count];
        int i = 0;
        foreach (Delegate handler in listeners.priority)
        {
            handlers[i++] = (T)(object)handler;
        }
        foreach (Delegate handler in listeners.normal)
        {
            handlers[i++] = (T)(object)handler;
        }
        return handlers;
    }

    /// <summary>
    /// Runs before the handlers are fetched: a mode that requires a listener throws when the event
    /// has none.
    /// </summary>
    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode != MessengerMode.REQUIRE_LISTENER) return;

        Listeners listeners;
        if (!eventTable.TryGetValue(eventType, out listeners) || listeners.Count == 0)
        {
            throw new BroadcastException(string.Format(
                "Broadcasting event \"{0}\" but no listener found.", eventType));
        }
    }
}
