/*
 * Test harness: pressing A sends two tagged InputObject events, and every frame the whole event
 * queue is drained and printed according to tags.
 */
using UnityEngine;

public class NetTest : MonoBehaviour 
{
	private static NetTest Instance;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{	
		KeyCode testKey = KeyCode.A;

		if(Input.GetKeyDown(testKey))
		{
			NetManager.Instance.SendEvent(new InputObject(testKey + " key pressed!", new Vector2(2, 2)), "InputObj anotherTag");
			NetManager.Instance.SendEvent(new InputObject("Second Input event", new Vector2(2, 2)), "ANOTHERtag");
		}


		WrappedEvent nextEvent = NetManager.Instance.GetNextEvent();
		while(nextEvent != null)
		{
			// Tag Functionality
			// Filter out types
			if(nextEvent.HasTag("InputObj"))
			{
				print(((InputObject)(nextEvent.GamestateEvent)).StrData);
			}

			// Case-insensitive match: both "anotherTag" from the first event and "ANOTHERtag" from
			// the second pass, so each event prints here.
			if(nextEvent.HasTag("anotherTag"))
			{
				print("Not the case sensitive tag condition for event: " + ((InputObject)(nextEvent.GamestateEvent)).StrData);
			}

			// Case-sensitive match: only the first event's "anotherTag" passes; "ANOTHERtag" does
			// not.
			if(nextEvent.HasTag("anotherTag", true))
			{
				print("Case sensitive this time! For event: " + ((InputObject)(nextEvent.GamestateEvent)).StrData);
			}

			nextEvent = NetManager.Instance.GetNextEvent();
		}
	}

	void Awake()
	{
		GGUtils.SetInstance<NetTest>(ref Instance, this);
	}
}
