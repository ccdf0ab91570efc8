using UnityEngine;

public class SetNetworkOnlineState : MonoBehaviour 
{
	public bool OfflineEnabled = true;

	// Use this for initialization
	void Start () 
	{	
		// NetManager.Instance must already be set; Awake runs before this Start.
		NetManager.Instance.OfflineMode = OfflineEnabled;
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
}
