/*
 * Event payload telling the LifelineEffect with matching PlayerIndex whether to throb.
 */
using UnityEngine;

public class ThrobEffectEventData : EventData {
	public int Player;
	public bool On;

	public ThrobEffectEventData(int player, bool on) {
		Player = player;
		On = on;
	}
}
