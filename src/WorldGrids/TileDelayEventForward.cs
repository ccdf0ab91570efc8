using System.Collections;
using UnityEngine;

namespace WorldGrids
{
	/// <summary>
	/// Seconds a tile at (x, y) waits before it acts; below 0 leaves the tile out.
	/// </summary>
	public delegate float TileDelayFunc(int x, int y);

	/// <summary>
	/// Event sent to a grid's anchor object and handed on by each tile (TileDelayedEventForwarder):
	/// every tile waits its own delay and then sends EventName with Payload to its target.
	/// </summary>
	public class TileDelayEventForward : EventData
	{
		public TileDelayFunc DelayFunc;
		public string EventName;
		public EventData Payload;

		public TileDelayEventForward(TileDelayFunc delayFunc, string eventName, EventData payload)
		{
			DelayFunc = delayFunc;
			EventName = eventName;
			Payload = payload;
		}

		public IEnumerator CreateSenderCoroutine(Vector2 gridCoord, GameObject target)
		{
			float delay = DelayFunc((int)gridCoord.x, (int)gridCoord.y);
			if (delay < 0f)
				yield break;
			if (delay > 0f)
				yield return new WaitForSeconds(delay);

			EventSystem.DispatchEvent(target, EventName, Payload);
		}
	}
}
