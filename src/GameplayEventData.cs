/*
 * Payload classes that travel with dispatched events. Each derives from EventData, or from
 * GamestateEvent for InputEvent. Their constructors simply store their arguments, except
 * LineClearEvent, which also reads game state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

#region Attack

public class AttackEvent : EventData
{
	public int Player;
	public int DestroyedCount;
	public int TargetedCount;

	public AttackEvent(int player, int targetedCount, int destroyedCount)
	{
		Player = player;
		TargetedCount = targetedCount;
		DestroyedCount = destroyedCount;
	}
}
#endregion

#region LineClear

public class LineClearEvent : EventData
{
	public int Player;
	public int Lines;
	public int Bonus;
	public int Total;
	public bool WastedPower;
	
	public LineClearEvent(int player, int lines, int bonus)
	{
		// Captures whether the player's meter is maxed at the moment the event is built, not when
		// a listener handles it. The PlayerManager entry for that index must already exist.
		WastedPower = PlayerManager.Instance.GetPlayerData(player).Meter.IsMaxed();

		Player = player;
		Lines = lines;
		Bonus = bonus;
		// For example, 3 lines with a bonus of 2 gives a Total of 5.
		Total = lines + bonus;
	}
}

#endregion

#region Input Events

/// <summary>
/// Marked serializable, so Vector2 and string are its only instance fields of its own.
/// </summary>
[Serializable]
public class InputEvent : GamestateEvent
{
	public Vector2 V2Data;  
    public string StrData;

    public InputEvent(string strData, Vector2 v2Data = default(Vector2))
   	{
   		StrData = strData;
   		V2Data = v2Data;
   	}
}

#endregion

#region Player Events

public class PlayerEvent : EventData
{
	public int playerIndex;

	public PlayerEvent(int playerIndex)
	{
		this.playerIndex = playerIndex;
	}
}
#endregion

#region Player Update Events

public class PlayerInertUpdateEvent : PlayerEvent
{
	public int inert;
	public int hurt;
	public int tray;

	/// <summary>
	/// HealthBoardVisual reads inert as the empty count and hurt as the low count. It does not read
	/// tray.
	/// </summary>
	public PlayerInertUpdateEvent(int playerIndex, int inert, int hurt, int tray) : base(playerIndex)
	{
		this.inert = inert;
		this.hurt = hurt;
		this.tray = tray;
	}
}

public class PlayerRowsClearedEvent : PlayerEvent
{
	public List<int> rows;
	public List<int> cols;
	public bool wastedPower;

	public PlayerRowsClearedEvent(int playerIndex, List<int> rows, List<int> cols, bool wastedPower) : base(playerIndex)
	{
		// Keeps references to the caller's lists, so later changes to those lists show through
		// this event.
		this.rows = rows;
		this.cols = cols;
		this.wastedPower = wastedPower;
	}
}

#endregion

#region Player Action Events

public class SelectActionEvent : EventData
{
	public PlayerController player;
	public Int2 pos;

	public SelectActionEvent(PlayerController player, Int2 pos)
	{
		this.player = player;
		this.pos = pos;
	}

}
#endregion
