using UnityEngine;
using System.Collections.Generic;

//Acts as an event bus.

public class EventHandler : MonoBehaviour
{
    private const bool IsVisibleInInspector = false;
    //This defines a pair, with functions and also a strange List -> simply performance optimizing by creating the List first.
    Dictionary<string, List<System.Action<EventData>>> EventList = new Dictionary<string, List<System.Action<EventData>>>();

    private void Awake()
    {
        Hide();
    }

    public void Hide()
    {
        // Hidden on Awake, so the component does not show up in the inspector.
        this.hideFlags = HideFlags.HideInInspector;
    }

	//Connects a function to an event.
	public void EventConnect(string eventName, System.Action<EventData> func)
    {
        // Nothing checks for duplicates; a handler connected twice is called twice per send.
        if (!EventList.ContainsKey(eventName))
            EventList.Add(eventName, new List<System.Action<EventData>>());
        EventList[eventName].Add(func);
    }
    
	//Disconnects all functions from a specified object
    public void EventDisconnect(string eventName, object thisPointer = null)
    {
        // Removes every handler whose Target equals thisPointer. Static handlers have a null
        // Target, so this overload never removes them.
        if (!EventList.ContainsKey(eventName) )
            return;

        List<System.Action<EventData>> Funcs = EventList[eventName];

        for (int i = 0; i < Funcs.Count; i++)
        {
            if (Funcs[i].Target != null && Funcs[i].Target.Equals(thisPointer) )
            {
                Funcs.RemoveAt(i);
                // Step back because RemoveAt shifts the next handler into this index.
                i--;
            }
        }

        // Empty lists are dropped, so EventSend returns early for names with no handlers.
        if (Funcs.Count == 0)
            EventList.Remove(eventName);
    }
    public void EventDisconnect(string eventName, System.Action<EventData> function)
    {
        if (!EventList.ContainsKey(eventName))
            return;

        List<System.Action<EventData>> Funcs = EventList[eventName];

        for (int i = 0; i < Funcs.Count; i++)
        {
            // Only the first equal delegate is removed, leaving any duplicates connected.
            if (Funcs[i] == function)
            {
                Funcs.RemoveAt(i);
                break;
            }
        }

        if (Funcs.Count == 0)
            EventList.Remove(eventName);
    }
    
    //Sends out an event.
    public void EventSend(string eventName,  EventData eventData = null)
    {
        if( !EventList.ContainsKey(eventName) )
            return;

        // Handlers receive the default event instead of null when no data is given.
        if (eventData == null)
            eventData = EventSystem.DefaultEvent;

        List<System.Action<EventData>> Funcs = EventList[eventName];

        for (int i = 0; i < Funcs.Count; i++)
        {
            System.Action<EventData> function = Funcs[i];
            // The Equals call goes through UnityEngine.Object's override for destroyed objects, so
            // handlers of destroyed hosts are skipped and pruned.
            if (function.Method.IsStatic || !function.Target.Equals(null) )     //Checks if the function is static OR it's host is still alive
                function(eventData);
            else                                                                //Fast remove
            {
                // The last handler is moved into this slot, which changes call order; i-- makes
                // sure the moved handler is still called in this send.
                Funcs[i] = Funcs[Funcs.Count - 1];
                Funcs.RemoveAt(Funcs.Count - 1);
                i--;
            }
        }
    }

	public void DisconnectAll()
	{
		EventList.Clear();	
	}
}
