/*
 * Moves and scales one player's board when a TrayIsSet event names that player.
 */
using UnityEngine;

public class PlayerBoardOffset : MonoBehaviour
{
	public int playerIndex;
	public Vector3[] offset;
	public Vector3[] scale;

	private Vector3 defaultPos;
	private Vector3 defaultScale;
	
	private void Awake()
	{
		EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayIsSet,
			this.OnSetTray);
		
		this.defaultPos = transform.localPosition;
		this.defaultScale = transform.localScale;
	}

	private void OnSetTray(EventData evt)
	{
		// The event carries (player, mode). Mode 3 and above leave the board unchanged. Otherwise
		// offset[mode] and scale[mode] are added to the values captured in Awake. Because of that,
		// repeated events replace the earlier adjustment rather than stacking on it.
		var data = (EventData<int, int>) evt;
		int player = data.Value;
		int mode = data.Value2;
		if (mode >= 3)
		{
			return;
		}

		if (this.playerIndex == player)
		{
			this.transform.localPosition = this.defaultPos + this.offset[mode];
			this.transform.localScale = this.defaultScale + this.scale[mode];
		}
	}
}
