using UnityEngine;
using UnityEngine.UI;

public class HandleSessionText : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		EventSystem.EventConnect(gameObject, "SessionRemoteInput", UpdateText);

	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	/// <summary>
	/// Casts without a check, so a "SessionRemoteInput" event carrying another EventData type
	/// throws here.
	/// </summary>
	void UpdateText(EventData data)
	{
		SessionIDEventData idData = (SessionIDEventData)(data);

		GetComponent<InputField>().text = idData.ID;
	}
}
