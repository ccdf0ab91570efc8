/*
 * Turns hover start and stop events on this object into one SelectableHoverVisual event that
 * carries the transition length to use, so listeners can animate in or out over that time.
 */
using UnityEngine;

public class MenuItemTransition : EventData
{
    public float Time;
    public MenuItemTransition(float time)
    {
        Time = time;
    }
}

public class MenuDispatchTimeOnHover : MonoBehaviour
{
    public float TransitionInLength;
    public float TransitionOutLength;
	void Start ()
    {
        EventSystem.Connect(gameObject, MenuEvents.SelectableOnHoverStart, OnHoverStart);
        EventSystem.Connect(gameObject, MenuEvents.SelectableOnHoverStop, OnHoverStop);
    }

    void OnHoverStart(EventData e)
    {
        // The event name is the same for both directions, so listeners tell hover in from hover
        // out only by the carried time.
        EventSystem.DispatchEvent(gameObject, MenuEvents.SelectableHoverVisual, new MenuItemTransition(TransitionInLength));
    }

    void OnHoverStop(EventData e)
    {
        EventSystem.DispatchEvent(gameObject, MenuEvents.SelectableHoverVisual, new MenuItemTransition(TransitionOutLength));
    }
}
