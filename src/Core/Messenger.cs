using System;
using System.Collections.Generic;

/// <summary>
/// App-wide event bus: listeners register under an event name with a Callback of zero, one, two
/// or four arguments, and a broadcast calls those registered under its name. A broadcast that nobody
/// listens to does nothing; one whose argument types differ from its listeners' throws
/// InvalidCastException.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// The listeners by event name; a name is dropped when its last listener is removed.
    /// </summary>
    public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V, W>(string eventType, Callback<T, U, V, W> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d)) ((Callback)d)();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d)) ((Callback<T>)d)(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d)) ((Callback<T, U>)d)(arg1, arg2);
    }

    public static void Broadcast<T, U, V, W>(string eventType, T arg1, U arg2, V arg3, W arg4)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d)) ((Callback<T, U, V, W>)d)(arg1, arg2, arg3, arg4);
    }

    /// <summary>
    /// Delegate.Combine throws when the name already holds listeners of another signature.
    /// </summary>
    static void Add(string eventType, Delegate handler)
    {
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        eventTable[eventType] = Delegate.Combine(d, handler);
    }

    static void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d)) return;
        d = Delegate.Remove(d, handler);
        if (d == null) eventTable.Remove(eventType);
        else eventTable[eventType] = d;
    }
}
