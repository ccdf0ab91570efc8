/*
 * Relays the push, pop, pushed-down and popped-up stack events that this container receives to
 * every selectable in its MenuItems list. Each item gets the same event name with no payload, so
 * it can react to stack changes on its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuForwardStackEvents : MonoBehaviour
{
    MenuContainer container_;

	void Start ()
    {
        container_ = GetComponent<MenuContainer>();

	    EventSystem.Connect(gameObject, MenuEvents.PopMenu, OnPop);
        EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnPush);
        EventSystem.Connect(gameObject, MenuEvents.PushedDown, OnPushedDown);
        EventSystem.Connect(gameObject, MenuEvents.PoppoedUp, OnPoppedUp);

        // The handlers are connected before this check runs, so they stay registered even when the
        // exception ends Start.
        if (container_ == null)
            throw new System.Exception("This must be attached to an object with a menu container!");
    }

    void OnPop(EventData e)
    {
        PushEventToSelectables(MenuEvents.PopMenu);
    }

    void OnPush(EventData e)
    {
        PushEventToSelectables(MenuEvents.PushMenu);
    }

    void OnPushedDown(EventData e)
    {
        PushEventToSelectables(MenuEvents.PushedDown);
    }

    void OnPoppedUp(EventData e)
    {
        PushEventToSelectables(MenuEvents.PoppoedUp);
    }

    void PushEventToSelectables(string e)
    {
        // The list is read at dispatch time, so items added to the container later also receive
        // events.
        List<MenuSelectable> selectables = container_.MenuItems;
        for (int i = 0; i < selectables.Count; ++i)
        {
            EventSystem.DispatchEvent(selectables[i].gameObject, e, null);
        }
    }

	void Update ()
    {
	
	}
}
