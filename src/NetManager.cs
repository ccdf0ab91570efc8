/*
 * Front end for sending and polling game events. Each frame, Update pushes OfflineMode into
 * NetChannelInterface and then pumps it. SendEvent wraps an event with an empty Context, a zero
 * timestamp and no sender.
 */
using UnityEngine;

public class NetManager : MonoBehaviour 
{
	public static NetManager Instance;
	public bool OfflineMode = true;

	public void SendEvent(GamestateEvent gse, string tags = "")
	{
		NetBackend.NetChannelInterface.SendData(new WrappedEvent(gse, new Context(), 0, string.Empty, tags));
	}

	public WrappedEvent GetNextEvent()
	{
		return NetBackend.NetChannelInterface.GetNextEvent();
	}

	// Update is called once per frame
	void Update () 
	{	
		NetBackend.NetChannelInterface.SetActive(!OfflineMode);
		NetBackend.NetChannelInterface.Update();
	}

	void Awake()
	{
		GGUtils.SetInstance<NetManager>(ref Instance, this);
	}
}
