/*
 * Names the string events that menus, the game session and their handlers exchange through
 * EventSystem; dispatching and connecting match on the string value, not on the field name.
 */
using UnityEngine;

public static class MenuEvents
{
	public static readonly string GameQuitEvent = "GameQuitEvent";
	public static readonly string MenuIndicateGameAdvance = "MenuIndicateGameAdvance";
	public static readonly string SelectionInformation = "SelectionInformation";
	public static readonly string AIInformation = "AIInformation";
	public static readonly string MenuIsPausable = "MenuIsPausable";
	public static readonly string MenuFinishedMovement = "MenuFinishedMovement";
	public static readonly string BackgroundTransition = "BackgroundTransition";
	public static readonly string RegisterNewMenu = "RegisterNewMenu";
	public static readonly string RegisterMenuEdge = "RegisterMenuEdge";
	/// <summary>
	/// The field is spelled UpdateMenuPositon while its value is "UpdateMenuPosition"; code refers
	/// to the field, and anything matching by text must use the value.
	/// </summary>
	public static readonly string UpdateMenuPositon = "UpdateMenuPosition";
	public static readonly string JumpToMenuEvent = "JumpToMenuEvent";
	public static readonly string MenuCommandIssued = "MenuCommandIssued";
	public static readonly string PushMenu = "PushMenu";
	/// <summary>
	/// MenuStackSystem sends this to every menu already on its stack when another menu is pushed
	/// above them.
	/// </summary>
	public static readonly string PushedDown = "PushedDown";
	public static readonly string PopMenu = "PopMenu";
	/// <summary>
	/// The field PoppoedUp carries the value "PoppedUp", which MenuStackSystem sends to the menus
	/// left after a pop.
	/// </summary>
	public static readonly string PoppoedUp = "PoppedUp";
	public static readonly string PopAllMenus = "PopAllMenus";
	public static readonly string SelectableInteraction = "SelectableInteraction";
	public static readonly string SelectionChanged = "SelectionChanged";
	public static readonly string SelectableOnHoverStart = "SelectableOnHoverStart";
	public static readonly string SelectableOnHoverStop = "SelectableOnHoverStop";
	public static readonly string SelectableHoverVisual = "SelectableHoverVisual";
	public static readonly string StartInterlude = "StartInterlude";
	public static readonly string SliderSetValue = "SliderSetValue";
	public static readonly string SliderDecrease = "SliderDecrease";
	public static readonly string SliderIncrease = "SliderIncrease";
	public static readonly string SliderProcessedValue = "SliderProcessedValue";
	public static readonly string ToggleProceesedValue = "ToggleProceesedValue";
	public static readonly string IssueLeftRightCommand = "IssueLeftRightCommand";
}
