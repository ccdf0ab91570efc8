using UnityEngine;
using UnityEngine.UI;

public class DispatchNetworkMessage : MonoBehaviour 
{
	public GameObject InputObject;
	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	/// <summary>
	/// Takes the peer ID typed into InputObject and asks the server to create a session with that
	/// client.
	/// </summary>
	public void AttemptCreateSession()
	{
		NetBroker.Instance.SendCreateSession(InputObject.GetComponent<InputField>().text);
	}
}
