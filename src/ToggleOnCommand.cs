/*
 * Flips an on/off state each time a matching menu command arrives, copying the color and sprite of
 * either OnSprite or OffSprite onto TargetObject's SpriteRenderer. When EventName is non-empty the
 * new state is dispatched on this object as a bool, and the starting state is sent once on the
 * first Update.
 */
using UnityEngine;

public class ToggleOnCommand : MonoBehaviour 
{
	public string CommandName;
	public string EventName;
	public GameObject OffSprite;
	public GameObject OnSprite;
	public GameObject TargetObject;
	public bool IsOn = false;
	bool UpdateInit = true;

	void Start () 
	{
		EventSystem.Connect( gameObject, MenuEvents.MenuCommandIssued, this.OnMenuCommandIssued );

		if( IsOn )
		{
			TargetObject.GetComponent<SpriteRenderer>().color = OnSprite.GetComponent<SpriteRenderer>().color;
			TargetObject.GetComponent<SpriteRenderer>().sprite = OnSprite.GetComponent<SpriteRenderer>().sprite;
		}
		else
		{
			TargetObject.GetComponent<SpriteRenderer>().color = OffSprite.GetComponent<SpriteRenderer>().color;
			TargetObject.GetComponent<SpriteRenderer>().sprite = OffSprite.GetComponent<SpriteRenderer>().sprite;
		}

		UpdateInit = true;
	}
	

	/// <summary>
	/// Sending the initial state from Update rather than Start means every listener has connected
	/// in its own Start before the state arrives.
	/// </summary>
	void Update () 
	{
		if( UpdateInit )
		{
			if( EventName.Length != 0 )
			{
				EventSystem.DispatchEvent( gameObject, EventName, new EventData<bool>( IsOn ) );
			}
			UpdateInit = false;
		}
	}

	void OnMenuCommandIssued( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;

		// The comparison ignores case, so a command "Mute" matches a CommandName of "mute".
		if( formatted.Value.ToLower() == CommandName.ToLower() )
		{
			if( IsOn )
			{
				TargetObject.GetComponent<SpriteRenderer>().color = OffSprite.GetComponent<SpriteRenderer>().color;
				TargetObject.GetComponent<SpriteRenderer>().sprite = OffSprite.GetComponent<SpriteRenderer>().sprite;
				IsOn = false;
				
				if( EventName.Length != 0 )
				{
					EventSystem.DispatchEvent( gameObject, EventName, new EventData<bool>( false ) );
				}
			}
			else 
			{
				TargetObject.GetComponent<SpriteRenderer>().color = OnSprite.GetComponent<SpriteRenderer>().color;
				TargetObject.GetComponent<SpriteRenderer>().sprite = OnSprite.GetComponent<SpriteRenderer>().sprite;
				IsOn = true;
				
				if( EventName.Length != 0 )
				{
					EventSystem.DispatchEvent( gameObject, EventName, new EventData<bool>( true ) );
				}
			}
		}
	}
}
