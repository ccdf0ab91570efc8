/*
 * Each frame drains every pending network event from NetManager and passes its input payload to
 * the matching player's controller. In online play, packets from a remote sender go to player 2.
 * Local or offline input packets are routed by their p1 or p2 tag, and cursor packets are
 * forwarded only when they come from a remote sender. Player data is fetched once in Start.
 */
using UnityEngine;
/// <summary>
/// Singleton, routed, updatable class responsible for handling the result of an input event
/// </summary>

public class Resolver : MonoBehaviour
{
    PlayerManager.PlayerData p1Data; 
    PlayerManager.PlayerData p2Data; 

    public static Resolver Instance;
    void Awake()
    {
        GGUtils.SetInstance(ref Instance, this);
    }

	void Start () {
        // get player references
        p1Data      = PlayerManager.Instance.GetPlayerData(0);
        p2Data      = PlayerManager.Instance.GetPlayerData(1);
	}
	
	void Update()
    {
        RecieveAllEvents();
    }

    private void RecieveAllEvents()
    {
        WrappedEvent    packet;

        // Loops until GetNextEvent returns null, so every queued event is handled in the same
        // frame.
        while((packet = NetManager.Instance.GetNextEvent()) != null)
        {
            var eventData   = (InputEvent)packet.GamestateEvent;

            //Right lafter ping is handled, the event needs to be passed to the game logic
            if(packet.HasTag("cursor", false))
            {
                // Cursor packets from this client, or any cursor packet in offline mode, are
                // dropped.
                if(!NetManager.Instance.OfflineMode && packet.SenderID != NetBroker.Instance.ClientID)
                {
                    if(p2Data.Controller != null)
                    {
                        p2Data.Controller.HandleInputEvent(eventData);
                    }
                }
            }
            else if(packet.HasTag("input", false))
            {
                // The sender check comes first, so a remote packet reaches player 2 whatever its
                // p1 or p2 tag.
                if(!NetManager.Instance.OfflineMode && packet.SenderID != NetBroker.Instance.ClientID)
                {
                    if(p2Data.Controller != null)
                    {
                        p2Data.Controller.HandleInputEvent(eventData);
                    }
                }
                else if(packet.HasTag("p1", false))
                {
                    if(p1Data.Controller != null)
                    {
                        p1Data.Controller.HandleInputEvent(eventData);
                    }
                }
                else if(packet.HasTag("p2", false))
                {
                    if(p2Data.Controller != null)
                    {
                        p2Data.Controller.HandleInputEvent(eventData);
                    }  
                }
            }
        }
    }
}
