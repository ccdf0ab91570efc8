/*
 * Checks that EventSystem delivers an event only to the object and name it was connected with,
 * that disconnecting works both by handler and by owner, that a handler whose owner has been
 * destroyed is skipped, and that next-frame dispatch fires once. Timer is checked at the end. The
 * assembly attribute turns off xUnit's parallel runs for every test class, since all of them share
 * the static event system and one Unity world.
 */
using System.Collections.Generic;
using Brasaza;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A listener whose handler lives on a component, as the game's listeners do.</summary>
public class Listener : MonoBehaviour
{
    public readonly List<string> Heard = new List<string>();
    /// <summary>
    /// An event with no payload, or with a non-string payload, is recorded as "default".
    /// </summary>
    public void OnEvent(EventData e) { Heard.Add((e as EventData<string>)?.Value ?? "default"); }
}

public class EventSystemTests
{
    [Fact]
    public void DispatchReachesOnlyItsTargetAndName()
    {
        GameObject a = new GameObject("a"), b = new GameObject("b");
        Listener listener = a.AddComponent<Listener>();
        EventSystem.Connect(a, "Ping", listener.OnEvent);
        EventSystem.DispatchEvent(b, "Ping", new EventData<string>("wrong target"));
        EventSystem.DispatchEvent(a, "Pong", new EventData<string>("wrong name"));
        EventSystem.DispatchEvent(a, "Ping", new EventData<string>("hit"));
        EventSystem.DispatchEvent(a, "Ping");
        Assert.Equal(new[] { "hit", "default" }, listener.Heard);
    }

    [Fact]
    public void DisconnectByHandlerAndByOwner()
    {
        GameObject a = new GameObject("a");
        Listener first = a.AddComponent<Listener>(), second = a.AddComponent<Listener>();
        EventSystem.Connect(a, "Ping", first.OnEvent);
        EventSystem.Connect(a, "Ping", second.OnEvent);
        EventSystem.Disconnect(a, "Ping", first.OnEvent);
        // Connect leaves an EventHandler component on the target, and disconnecting there by owner
        // removes second's handler.
        a.GetComponent<EventHandler>().EventDisconnect("Ping", (object)second);
        EventSystem.DispatchEvent(a, "Ping");
        Assert.Empty(first.Heard);
        Assert.Empty(second.Heard);
    }

    [Fact]
    public void DestroyedOwnersHandlerIsPruned()
    {
        GameObject a = new GameObject("a"), owner = new GameObject("owner");
        Listener dead = owner.AddComponent<Listener>(), alive = a.AddComponent<Listener>();
        EventSystem.Connect(a, "Ping", dead.OnEvent);
        EventSystem.Connect(a, "Ping", alive.OnEvent);
        // Unity destroys the object at the end of the frame, so the frame must run before the
        // check. The C# object stays readable, which lets Heard be inspected.
        Object.Destroy(owner);
        Engine.Frame();
        Assert.True(dead == null);
        EventSystem.DispatchEvent(a, "Ping");
        Assert.Empty(dead.Heard);
        Assert.Single(alive.Heard);
    }

    [Fact]
    public void NextFrameDispatchArrivesOnceOnTheNextFrame()
    {
        GameObject a = new GameObject("a");
        Listener listener = a.AddComponent<Listener>();
        EventSystem.Connect(a, "Ping", listener.OnEvent);
        a.DispatchEventNextFrame("Ping", new EventData<string>("later"));
        Assert.Empty(listener.Heard);
        Engine.Frame();
        Assert.Equal(new[] { "later" }, listener.Heard);
        Engine.Frame();
        // The next frame does not repeat the delivery.
        Assert.Single(listener.Heard);
    }

    [Fact]
    public void TimerCountsDownToExactlyZeroAndRestarts()
    {
        Timer timer = new Timer(1f);
        // From 1 s, an update of 0.25 leaves 0.75. An overshoot stops at 0, and a later update
        // stays at 0 until Set and Start restart the timer, after which 2 - 0.5 = 1.5.
        Assert.Equal(0.75f, timer.Update(0.25f));
        Assert.Equal(0f, timer.Update(5f));
        Assert.Equal(0f, timer.Update(0.1f));
        timer.Set(2f);
        timer.Start();
        Assert.Equal(1.5f, timer.Update(0.5f));
    }
}
