using System.Collections;
using UnityEngine;

/// <summary>
/// The project's event bus (not the engine's UI EventSystem). Events are strings keyed on a target
/// GameObject, almost always Game.GameSession. Every call gets or adds the target's EventHandler and
/// forwards to it, so dispatch is synchronous and runs listeners in the order they connected.
/// </summary>
public static class EventSystem
{
    // Handed to listeners in place of a null payload (read by EventHandler.EventSend).
    public static readonly EventData DefaultEvent = new EventData();

    /// <summary>
    /// Connects func to the named event on target. Connecting the same function twice makes it
    /// run twice per dispatch.
    /// </summary>
    public static void Connect(GameObject target, string name, System.Action<EventData> func)
    {
        GetHandler(target).EventConnect(name, func);
    }

    /// <summary>
    /// Removes one connection of func from the named event on target.
    /// </summary>
    public static void Disconnect(GameObject target, string name, System.Action<EventData> func)
    {
        GetHandler(target).EventDisconnect(name, func);
    }

    /// <summary>
    /// Sends the named event to every function connected on target before this call returns. A null
    /// target throws; callers check their targets themselves.
    /// </summary>
    public static void DispatchEvent(GameObject target, string name, EventData data = null)
    {
        GetHandler(target).EventSend(name, data);
    }

    // Older name of Connect, still used by the lobby scripts.
    public static void EventConnect(GameObject target, string name, System.Action<EventData> func)
    {
        Connect(target, name, func);
    }

    // Older name of DispatchEvent, still used by the lobby scripts.
    public static void EventSend(GameObject target, string name, EventData data = null)
    {
        DispatchEvent(target, name, data);
    }

    /// <summary>
    /// Dispatches the named event on target one frame later, so listeners connected in Start are in
    /// place. The wait runs as a coroutine on the session's EventHandler, so it works from inactive
    /// objects and survives scene loads.
    /// </summary>
    public static void DispatchEventNextFrame(this GameObject target, string name, EventData data = null)
    {
        GetHandler(Game.GameSession).StartCoroutine(DispatchNextFrame(target, name, data));
    }

    private static IEnumerator DispatchNextFrame(GameObject target, string name, EventData data)
    {
        yield return null;

        // A coroutine on the target itself would have died with it, so a target destroyed during
        // the wait gets nothing.
        if (target == null)
            yield break;

        DispatchEvent(target, name, data);
    }

    private static EventHandler GetHandler(GameObject target)
    {
        EventHandler handler = target.GetComponent<EventHandler>();
        if (handler == null)
            handler = target.AddComponent<EventHandler>();
        return handler;
    }
}
