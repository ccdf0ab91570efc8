/*
 * Each time PopMenu reaches this object, dispatches EventName on the game session with no data.
 */
using UnityEngine;

//Menu event dispatching to game session

public class MenuDispatchToGameSessionOnPop : MonoBehaviour
{
	public string EventName = string.Empty;

	void Start()
	{
		EventSystem.Connect( gameObject, MenuEvents.PopMenu, this.OnPop );
	}

	void OnPop( EventData e )
	{
		EventSystem.DispatchEvent( Game.GameSession, EventName, null );
	}
}
