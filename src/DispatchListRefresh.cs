using UnityEngine;

public class DispatchListRefresh : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	/// <summary>
	/// Asks the "Online List/Viewport/Content" object to rebuild its entries; Find returns null if
	/// that path is missing from the scene.
	/// </summary>
	void DispatchConnectedListRefresh()
	{
		EventSystem.EventSend(GameObject.Find("Online List/Viewport/Content"), "ConnectedListRefresh");
	}
}
