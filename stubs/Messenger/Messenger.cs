// Stand-in for the Messenger event system (global namespace): listeners for Callback by event name.
// Broadcast calls them in the order they were added; an event with no listeners does nothing.
using System;
using System.Collections.Generic;

public static class Messenger
{
    private static readonly Dictionary<string, Delegate> Listeners = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler)
    {
        Delegate existing;
        Listeners.TryGetValue(eventType, out existing);
        Listeners[eventType] = Delegate.Combine(existing, handler);
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Delegate existing;
        if (!Listeners.TryGetValue(eventType, out existing))
        {
            return;
        }
        Delegate rest = Delegate.Remove(existing, handler);
        if (rest == null)
        {
            Listeners.Remove(eventType);
        }
        else
        {
            Listeners[eventType] = rest;
        }
    }

    /// <summary>The listeners are those present when the broadcast starts; one removed or added meanwhile changes the next broadcast.</summary>
    public static void Broadcast(string eventType)
    {
        Delegate listeners;
        if (Listeners.TryGetValue(eventType, out listeners))
        {
            ((Callback)listeners)();
        }
    }
}
