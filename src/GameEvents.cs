/*
 * Defines the string names that the game's events travel under, grouped by area in static nested
 * classes. Code elsewhere passes these values to EventSystem.Connect and EventSystem.DispatchEvent
 * together with Game.GameSession, and a listener hears a dispatch only when both sides use the
 * same string. Only the string value is passed, not the nested class, so names from different
 * groups share one key space. For that reason a value must not be reused under another group, or
 * unrelated listeners would receive each other's events.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The fields are static readonly rather than const, so they cannot be used as case labels in a
/// switch or as attribute arguments.
/// </summary>
public static class GameEvents
{
	#region Input

	public static class Cheats
	{
		/// <summary>
		/// Kept in the Input region, but it is a separate class from GameEvents.Input further down.
		/// </summary>
		public static readonly string ToggleKeyboard    = "ToggleKeyboard";
	}

	#endregion

	#region Game State

	public static class GameState
	{
		/// <summary>
		/// Every value in this class matches its field name, so the field name can be searched for
		/// to find the string's senders and listeners.
		/// </summary>
		public static readonly string GamePauseStatus   = "GamePauseStatus";
		public static readonly string GameStart         = "GameStart";
		public static readonly string GameOver          = "GameOver";
		public static readonly string RoundOver         = "RoundOver";
		public static readonly string PracticeTimeUp    = "PracticeTimeUp";
		public static readonly string ToggleTimers      = "ToggleTimers";
	}

	#endregion

	#region Player

	public static class Player
	{
 		/// <summary>
 		/// The string sent is "ScoringBonus", not the field name, so a listener written with the
 		/// literal "ScoreBonus" would never match.
 		/// </summary>
 		public static readonly string ScoreBonus        	= "ScoringBonus";
		public static readonly string PlacementTimeOut      = "PlacementTimeOut";

		public static readonly string EnterLoseState    	= "EnterLoseState";
		public static readonly string EnterAttackState  	= "EnterAttackState";
		public static readonly string EnterPlacingState 	= "EnterPlacingState";
		public static readonly string EnterSelectingState	= "EnterSelectingState";

		/// <summary>
		/// GameState listens for PowerMeterAdded and PowerMeterRemoved, casts their payload to
		/// PowerMeterEvent, and files the meter under its PlayerIndex.
		/// </summary>
		public static readonly string PowerMeterAdded     	= "PowerMeterAdded";
		public static readonly string PowerMeterUpdated     = "PowerMeterUpdated";
		public static readonly string PowerMeterRemoved  	= "PowerMeterRemoved";

		public static readonly string PowerMeterPowerDown 	= "PowerMeterPowerDown";
		public static readonly string PowerMeterWarning  	= "PowerMeterWarning";
		public static readonly string PowerMeterDepleted 	= "PowerMeterDepleted";
	}
	#endregion

	#region Cursor

	/// <summary>
	/// Inside GameEvents, the bare name Cursor refers to this class and hides UnityEngine.Cursor,
	/// so code in this scope must write UnityEngine.Cursor to reach Unity's type.
	/// </summary>
	public static class Cursor
	{
		public static readonly string SetTrail  = "SetTrail";
	}

	#endregion

	#region Animation

	/// <summary>
	/// Hides UnityEngine.Animation inside GameEvents in the same way.
	/// </summary>
	public static class Animation
	{
	    public static readonly string Kill                = "Kill";
		public static readonly string PowerMeterIntro     = "PowerMeterIntro";
		public static readonly string HealthMeterIntro    = "HealthMeterIntro";
	}

	#endregion

	#region Board

	/// <summary>
	/// Holds several separate groups: tray, actions, invalid input, piece store, board graphics,
	/// health and power meter registration.
	/// </summary>
	public static class Board
	{
		// Cheats
		public static readonly string FullBoardClear        = "FullBoardClear";

		public static readonly string ABCheat               = "ABCheat";
		public static readonly string RobotArmParticlesTrigger = "RobotArmParticlesTrigger";

		// Tray
		public static readonly string TrayContact           = "TrayContact";
		public static readonly string TrayIsSet             = "TrayIsSet";
		public static readonly string TrayUpdate            = "TrayUpdate";
		public static readonly string GrabTray              = "GrabTray";
		public static readonly string NextTray              = "NextTray";
		public static readonly string NextTrayCheat         = "NextTrayCheat";
		public static readonly string RegisterTrayProgressTile = "RegisterTrayProgressTile";
		public static readonly string SetButtonHints        = "SetButtonHints";

		/// <summary>
		/// HealthBoardVisual listens for this name and expects a PlayerInertUpdateEvent payload.
		/// </summary>
		public static readonly string UpdateInertState      = "UpdateInertState";

		// Actions
		public static readonly string LineClear             = "LineClear";
		public static readonly string RowsCleared           = "RowsCleared";
		public static readonly string BlockPlaced           = "BlockPlaced";
		public static readonly string BlockDropped          = "BlockDropped";
		public static readonly string BlockPickedUp         = "BlockPickedUp";
		/// <summary>
		/// The field names drop the trailing "d", but the values sent are "RowActivated" and
		/// "RowDeactivated".
		/// </summary>
		public static readonly string RowActivate           = "RowActivated";
		public static readonly string RowDeactivate         = "RowDeactivated";

		// Player Invalidation (invalid grid selection or block placement)
		public static readonly string InvalidSelection      = "InvalidSelection";
		public static readonly string InvalidPlacement      = "InvalidPlacement";
		public static readonly string Attacked              = "Attacked";

		// Piece Store
		public static readonly string PieceStoreAdded       = "PieceStoreAdded";
		/// <summary>
		/// GameState listens for PieceStoreAdded with a PieceStoreEvent payload. On
		/// PieceStoreRemoved it clears its store reference without reading the payload.
		/// </summary>
		public static readonly string PieceStoreRemoved     = "PieceStoreRemoved";

		// board graphics
		public static readonly string RegisterBoardVisual   = "RegisterBoardVisual";
		public static readonly string TileStateUpdate       = "TileStateUpdate";
		/// <summary>
		/// HealthTileVisual dispatches RegisterHealthTile from its Start, carrying the tile.
		/// HealthBoardVisual dispatches RegisterHealthVisual carrying itself. GameState keeps the
		/// latest board, health and meter visuals it receives.
		/// </summary>
		public static readonly string RegisterTile          = "RegisterTile";

		public static readonly string LineClearAnimation    = "LineClearAnimation";

        public static readonly string WinAnimation          = "WinAnimation";
        public static readonly string HidePlayerGridTiles   = "HidePlayerGridTiles";

		// health
		public static readonly string RegisterHealthVisual  = "RegisterHealthVisual";
		public static readonly string RegisterHealthTile    = "RegisterHealthTile";

		// power meter
		public static readonly string RegisterMeterVisual   = "RegisterMeterVisual";
		public static readonly string RegisterMeterTile     = "RegisterMeterTile";
	}

	#endregion

	#region Selection

	public static class Selection
	{
		public static readonly string SelectAction         = "SelectAction";        // Makes a selection
		public static readonly string SelectionGridAdded   = "SelectionGridAdded";  // Notifies when grid is active
		public static readonly string SelectionGridUpdated = "SelectionGridUpdated"; // Notifies on next/prev grid change
		public static readonly string SelectionGridRemoved = "SelectionGridRemoved";// Notifies when a grid is deactivated
		public static readonly string SelectionItemTimeOut = "SelectionItemTimeOut";// Notifies if player does not select an item in time
	}

	#endregion

	#region AI

	/// <summary>
	/// GameModeManager handles SetAutoplay, and its payload must be an EventData&lt;bool&gt;.
	/// </summary>
	public static class AI
	{
		public static readonly string LoadProfile = "LoadProfile";
		public static readonly string SetAutoplay = "SetAutoplay";
	}

	#endregion

	#region Input

	/// <summary>
	/// Hides UnityEngine.Input inside GameEvents, so a bare Input in this scope refers to this
	/// class. GameModeManager stores the EventData&lt;string&gt; value it receives on
	/// SetInputDevice.
	/// </summary>
	public static class Input
	{
		public static readonly string Rumble               = "Rumble";
		public static readonly string InputEvent 		   = "InputEvent";
		public static readonly string DirectionInput 	   = "DirectionInput";
		public static readonly string SetInputDevice 	   = "SetInputDevice";
	}

	#endregion

	#region Camera

	/// <summary>
	/// Hides UnityEngine.Camera inside GameEvents. The value "Trigger" is short and generic, so it
	/// must stay distinct from every other group's values.
	/// </summary>
	public static class Camera
	{
		public static readonly string Trigger               = "Trigger";
		public static readonly string SetBlur               = "SetBlur";
	}

	#endregion

	#region Tutorial

	public static class Tutorial
	{
		public static readonly string SetLimitPowerGain		= "SetLimitPowerGain";
		public static readonly string SetLifelineThrob 		= "SetLifelineThrob";
        /// <summary>
        /// GameModeManager switches its Mode on TutorialOn and TutorialOff without reading the
        /// payload, so any EventData can be sent with them.
        /// </summary>
        public static readonly string TutorialOn               = "TutorialOn";
        public static readonly string TutorialOff              = "TutorialOff";
        public static readonly string HighlightForTutorial     = "HighlightForTutorial";
        public static readonly string TurnOnPowerDrain         = "TurnOnPowerDrain";
        public static readonly string TurnOffPowerDrain        = "TurnOffPowerDrain";
		public static readonly string SetPieceRespawning		  = "SetPieceRespawning";
		public static readonly string SkillCheck				  = "SkillCheck";
		public static readonly string WastedPower				  = "WastedPower";
		public static readonly string ResetGame				  = "ResetGame";
	}

	#endregion
}
