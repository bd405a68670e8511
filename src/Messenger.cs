/*
 * Static entry points for a string-keyed event system, split by handler arity: Messenger takes no
 * arguments, and Messenger<T>, Messenger<T, U> and Messenger<T, U, V> take one to three. Every
 * AddListener, RemoveListener and Clear call forwards to MessengerInternal, which holds the
 * registrations these classes share. Each Broadcast first calls MessengerInternal.OnBroadcasting
 * with the event name and a mode. It then fetches the handlers as an array of the matching
 * delegate type and calls them in array order. Overloads taking a return callback work with Func
 * listeners and hand each result to that callback.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Messenging without arguments
/// </summary>
public static class Messenger {

	public static void Clear() {
		MessengerInternal.Clear();
	}

	/// <summary>
	/// Registers with priority false; only the one-argument Action overload in Messenger&lt;T&gt;
	/// lets callers choose the priority.
	/// </summary>
	public static void AddListener(string eventType, Action handler) {
		MessengerInternal.AddListener(eventType, handler, false);
	}

	public static void AddListener<TReturn>(string eventType, Func<TReturn> handler) {
		MessengerInternal.AddListener(eventType, handler, false);
	}

	/// <summary>
	/// Passes only the event name to MessengerInternal, with no handler to match against.
	/// </summary>
	public static void RemoveListener(string eventType){
		MessengerInternal.RemoveListener(eventType);
	}		

	public static void RemoveListener(string eventType, Action handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	/// <summary>
	/// Overloads without a mode pass MessengerInternal.DEFAULT_MODE, so callers that need another
	/// mode must call the overloads that take a MessengerMode.
	/// </summary>
	public static void Broadcast(string eventType) {
		Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
	}

	/// <summary>
	/// The return value of each Func&lt;TReturn&gt; listener is delivered through returnCall, one
	/// call per listener.
	/// </summary>
	public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall) {
		Broadcast<TReturn>(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast(string eventType, MessengerMode mode) {
        // OnBroadcasting runs before the handler lookup, so it is reached on every broadcast,
        // including those with no listeners.
        MessengerInternal.OnBroadcasting(eventType, mode);
        // Requests the handlers as Action, the delegate type registered through
        // AddListener(string, Action); the array is null-checked before the loop.
        Action[] handlers = MessengerInternal.GetInvocationList<Action>(eventType);
        if (handlers != null) {
            foreach (var handler in handlers) {
                handler();
            }
        }
	}

	public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Func<TReturn>[] handlers = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType);
        // Select is lazy, so each handler runs only when the loop asks for its value. With
        // handlers A and B the order is A(), returnCall(a), B(), returnCall(b). An exception from
        // a handler or from returnCall stops the remaining handlers.
        foreach (TReturn returnValue in handlers.Select(del => del()).Cast<TReturn>()) {
            returnCall(returnValue);
        }
	}
}

/// <summary>
/// Messenging with one argument
/// </summary>
public static class Messenger<T> {

	/// <summary>
	/// The only AddListener in these classes that forwards a caller-chosen priority; it defaults to
	/// false like the rest.
	/// </summary>
	public static void AddListener(string eventType, Action<T> handler, bool priority = false) {
		MessengerInternal.AddListener(eventType, handler, priority);
	}

	public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler) {
		MessengerInternal.AddListener(eventType, handler, false);
	}

	public static void RemoveListener(string eventType, Action<T> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1){
		Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall) {
		Broadcast<TReturn>(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast(string eventType, T arg1, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        // The same arg1 is passed unchanged to every handler in turn.
        Action<T>[] handlers = MessengerInternal.GetInvocationList<Action<T>>(eventType);
        if (handlers != null) {
            foreach (var handler in handlers) {
                handler(arg1);
            }
        }
	}

	public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Func<T, TReturn>[] handlers = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType);
        // Each Func<T, TReturn> is called with the same arg1, and its result goes straight to
        // returnCall before the next handler runs.
        foreach (TReturn returnValue in handlers.Select(del => del(arg1)).Cast<TReturn>()) {
            returnCall(returnValue);
        }
	}
}

/// <summary>
/// Messenging with two arguments
/// </summary>
public static class Messenger<T, U> {

	public static void AddListener(string eventType, Action<T, U> handler) {
		MessengerInternal.AddListener(eventType, handler, false);
	}

	public static void AddListener<TReturn>(string eventType, Func<T, U, TReturn> handler) {
		MessengerInternal.AddListener(eventType, handler, false);
	}
		
	public static void RemoveListener(string eventType, Action<T, U> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void RemoveListener<TReturn>(string eventType, Func<T, U, TReturn> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2){ 
		Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
	}	

	public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall) {
		Broadcast<TReturn>(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);
	}	

	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        // Handlers receive arg1 and arg2 in the order GetInvocationList returns them.
        Action<T, U>[] handlers = MessengerInternal.GetInvocationList<Action<T, U>>(eventType);
        foreach (var handler in handlers) {
            handler(arg1, arg2);
        }
	}

	public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Func<T, U, TReturn>[] handlers = MessengerInternal.GetInvocationList<Func<T, U, TReturn>>(eventType);
        // Results are passed to returnCall one at a time, interleaved with the handler calls as in
        // the other Func broadcasts.
        foreach (TReturn returnValue in handlers.Select(del => del(arg1, arg2)).Cast<TReturn>()) {
            returnCall(returnValue);
        }
	}
}

/// <summary>
/// Messenging with three arguments
/// </summary>
public static class Messenger<T, U, V> {

	public static void AddListener(string eventType, Action<T, U, V> handler) {
		MessengerInternal.AddListener(eventType, handler, false);
	}

	public static void AddListener<TReturn>(string eventType, Func<T, U, V, TReturn> handler) {
		MessengerInternal.AddListener(eventType, handler, false);
	}

	public static void RemoveListener(string eventType, Action<T, U, V> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void RemoveListener<TReturn>(string eventType, Func<T, U, V, TReturn> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, V arg3){ 
		Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall) {
		Broadcast<TReturn>(eventType, arg1, arg2, arg3, returnCall, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        // Same flow as the two-argument Broadcast, with arg1, arg2 and arg3 given to each handler
        // in array order.
        Action<T, U, V>[] handlers = MessengerInternal.GetInvocationList<Action<T, U, V>>(eventType);
        foreach (var handler in handlers) {
            handler(arg1, arg2, arg3);
        }
	}

	public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Func<T, U, V, TReturn>[] handlers = MessengerInternal.GetInvocationList<Func<T, U, V, TReturn>>(eventType);
        // As elsewhere, each handler's result reaches returnCall before the next handler is
        // called.
        foreach (TReturn returnValue in handlers.Select(del => del(arg1, arg2, arg3)).Cast<TReturn>()) {
            returnCall(returnValue);
        }
	}
}
