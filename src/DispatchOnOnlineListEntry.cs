using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carries a client ID from an online-list entry to whatever listens for "SessionRemoteInput".
/// </summary>
public class SessionIDEventData : EventData
{
	public string ID;
	public SessionIDEventData(string id)
	{
		ID = id;
	}
}

public class DispatchOnOnlineListEntry : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	/// <summary>
	/// The entry's child Text holds the peer ID, so clicking an entry copies it into the
	/// "SessionIdentifier" field.
	/// </summary>
	public void DispatchOnOnlineClicked()
	{	
		EventSystem.DispatchEvent(GameObject.Find("SessionIdentifier"), "SessionRemoteInput", new SessionIDEventData(GetComponentInChildren<Text>().text));
	}
}
