using UnityEngine;

public class SetSocketAndInit : MonoBehaviour 
{
	public string CorrectedDomain = "ws://web1.example";

	// Use this for initialization
	void Start () 
	{
		// Reinit only when the domain differs, so the socket is not restarted needlessly.
		if(SocketIO.SocketInterface.instance.domain == CorrectedDomain)
		{
			return;
		}
		else
		{
			SocketIO.SocketInterface.instance.domain = CorrectedDomain;
			SocketIO.SocketInterface.instance.DANGEROUS_Reinit();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
}
