/*
 * Turns five named events on this grid anchor into delayed color changes across the grid. Start
 * subscribes one handler per event. Each handler gets a different delay function from
 * TileDelayFuncFactory and passes it to SendColorEvent. SendColorEvent wraps one random color and
 * the event name "ChangeColor" with that function and dispatches the result as
 * "DelayedEventToForward" on this same object.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(WorldGrids.WorldGridAnchor))]
public class DEMO_GridDelayedChangeColor : MonoBehaviour
{
	public float Delay = 0.03f;

	private WorldGrids.WorldGridAnchor anchor;
	
	private void Start()
	{
		anchor = GetComponent<WorldGrids.WorldGridAnchor>();
		EventSystem.Connect(gameObject, "DoIterate", this.OnDoIterate);
		EventSystem.Connect(gameObject, "DoFill", this.OnDoFill);
		EventSystem.Connect(gameObject, "DoRandom", this.OnDoRandom);
		EventSystem.Connect(gameObject, "DoLookup", this.OnDoLookup);
		EventSystem.Connect(gameObject, "DoPosition", this.OnDoPosition);
	}
	
	private void SendColorEvent(WorldGrids.TileDelayFunc delayFunc)
	{
		string eventName = "ChangeColor";
		// One color per dispatch, so every tile gets the same value: any hue, saturation 0.3 to
		// 0.7, brightness 0.5 to 1.
		Color color = UnityEngine.Random.ColorHSV(0f, 1f, 0.3f, 0.7f, 0.5f, 1f);
		EventData<Color> evtParms = new EventData<Color>(color);
		
		WorldGrids.TileDelayEventForward evt = new WorldGrids.TileDelayEventForward(delayFunc, eventName, evtParms);
		// Tile forwarders listen for this event name on their grid's anchor object, which is why
		// it is sent on this object.
		EventSystem.DispatchEvent(gameObject, "DelayedEventToForward", evt);
	}
	
	private void OnDoIterate(EventData evt)
	{	
		WorldGrids.TileDelayFunc delayFuncIterate = WorldGrids.TileDelayFuncFactory.Iterate(anchor, Delay, WorldGrids.DelayDir.RIGHT, WorldGrids.DelayDir.UP);
		SendColorEvent(delayFuncIterate);
	}
	private void OnDoFill(EventData evt)
	{	
		WorldGrids.TileDelayFunc delayFuncFill = WorldGrids.TileDelayFuncFactory.Fill(anchor, Delay * 3, -1f, -3f);
		SendColorEvent(delayFuncFill);
	}
	private void OnDoRandom(EventData evt)
	{	
		WorldGrids.TileDelayFunc delayFuncRandom = WorldGrids.TileDelayFuncFactory.AddRandomDelay(null, 0f, Delay * 10f);
		SendColorEvent(delayFuncRandom);
	}
	private void OnDoLookup(EventData evt)
	{	
		// 8x8 square coordinates
		int[,] delayCoords = {
                 {  1,  2,  3,  4,  5,  6,  7,  8},
                 { 28, 29, 30, 31, 32, 33, 34,  9},
                 { 27, 48, 49, 50, 51, 52, 35, 10},
                 { 26, 47, 60, 61, 62, 53, 36, 11},
                 { 25, 46, 59, 64, 63, 54, 37, 12},
                 { 24, 45, 58, 57, 56, 55, 38, 13},
                 { 23, 44, 43, 42, 41, 40, 39, 14},
                 { 22, 21, 20, 19, 18, 17, 16, 15}
            };
		// The per-step delay is a third of Delay, 0.01 at the default 0.03; the table holds each
		// of 1 to 64 once.
		WorldGrids.TileDelayFunc delayFuncLookup = WorldGrids.TileDelayFuncFactory.Lookup(delayCoords, Delay / 3f);
		SendColorEvent(delayFuncLookup);
	}
	private void OnDoPosition(EventData evt)
	{	
		// Grid point at half the width on row 2, e.g. (4, 2) for an 8-wide grid; GridToWorld turns
		// it into the world position handed to DistanceAbsolute.
		Vector2 gridCenterBottom = new Vector2(anchor.Width / 2f, 2f);
		Vector3 worldCenterBottom = anchor.Handle.GridToWorld(gridCenterBottom);
		WorldGrids.TileDelayFunc delayFuncPosition = WorldGrids.TileDelayFuncFactory.DistanceAbsolute(anchor, Delay, worldCenterBottom);
		SendColorEvent(delayFuncPosition);
	}
}
