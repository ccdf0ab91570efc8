/*
 * Relays delayed events for one grid tile. At Start it requires a WorldGridTile on this object and
 * listens for "DelayedEventToForward" on that tile's grid anchor object. Each such event becomes a
 * coroutine, built from the tile's GridCoord, that sends to target.
 */
using System;
using System.Collections;
using UnityEngine;

public class TileDelayedEventForwarder : MonoBehaviour
{
	public GameObject target;
	public bool InteruptIncompleteDelays;
	
	private WorldGrids.WorldGridTile tile;
	private Coroutine curCoroutine;
	
	private void Start()
	{
		tile = GetComponent<WorldGrids.WorldGridTile>();
		if (tile == null)
			throw new Exception(this + "Expected to be on an object with a WorldGridTile");
		
		EventSystem.Connect(tile.GridAnchorObject, "DelayedEventToForward", this.OnStartEventDelay);
	}
	
	private void OnStartEventDelay(EventData evt)
	{
		// No target specified, skip sending event
		if (target == null)
			return;
		
		// If a coroutine is currently being run, pre-emptively stop it to start animation
		if (InteruptIncompleteDelays && curCoroutine != null)
			StopCoroutine(curCoroutine);
		
		WorldGrids.TileDelayEventForward realData = evt as WorldGrids.TileDelayEventForward;
		
		IEnumerator coroutine = realData.CreateSenderCoroutine(tile.GridCoord, target);
		// Only the newest coroutine is remembered, so with InteruptIncompleteDelays off, earlier
		// ones keep running beside it.
		curCoroutine = StartCoroutine(coroutine);
	}
}
