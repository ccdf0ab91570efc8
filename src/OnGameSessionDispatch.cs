/*
 * Listens for GlobalName on either the game session or its own object. When that event fires, it
 * dispatches Rebroadcast to Target with EventContent as a string payload, ignoring the data of the
 * incoming event.
 */
using UnityEngine;

public class OnGameSessionDispatch : MonoBehaviour {

    public string GlobalName;
    public bool ListenLocally;
    public string Rebroadcast;
    public GameObject Target;
    public string EventContent; 

	// Use this for initialization
	void Start () 
    {
	    
        if(!ListenLocally)
        {
            EventSystem.Connect(Game.GameSession,GlobalName,OnGlobal);

        }
        else
        {
            EventSystem.Connect(gameObject,GlobalName,OnGlobal);


        }

	}

    private void OnGlobal(EventData e)
    {
        EventSystem.DispatchEvent(Target, Rebroadcast, new EventData<string>(EventContent));
    }

}
