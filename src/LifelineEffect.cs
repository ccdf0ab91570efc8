/*
 * Pulses one player's lifeline while IsActive is set: a looping coroutine scales this transform
 * and the background and tints the sprite, then eases them back. OnUpdateInertState turns
 * remaining rows into an alert level that sets the pulse size and speed, and OnSetThrob switches
 * IsActive directly; both ignore other players. StopThrob and StartThrob hide or show the sprites
 * and restore the values captured in Start.
 */
using System.Collections;
using UnityEngine;

enum AlertLevel {
	DEFAULT = -1,
	ONE = 0,
	TWO = 1,
	THREE = 2,
	FOUR = 3
}

public class LifelineEffect : MonoBehaviour {
	public int PlayerIndex = 1;
	public SpriteRenderer ThrobSprite;
	public Transform BGSprite;
	public Vector3 ScaleMultiplier = new Vector3(3f,3f,1f);
	public Color ColorChange = Color.white;
	Color DefaultColor;
	Vector3 DefaultScale;
	Vector3 DefaultBGScale;
	Vector3 AdjMultiplier;
	/// <summary>
	/// Multiplies tween and wait durations, so a smaller value pulses faster.
	/// </summary>
	float Freq = 1f;

	public bool IsActive = false;
	public bool Halt = false;


	void Awake() {
		EventSystem.Connect(Game.GameSession, GameEvents.Board.UpdateInertState, OnUpdateInertState);
		EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.SetLifelineThrob, OnSetThrob);
	}

	void Start () {
		// The defaults are read before the coroutine starts because StartThrob, which runs
		// synchronously inside it, writes them back.
		AdjMultiplier = ScaleMultiplier;
		DefaultColor = ThrobSprite.color;
		DefaultScale = transform.localScale;
		DefaultBGScale = BGSprite.localScale;
		StartCoroutine(ThrobAnim());
	}

	void OnUpdateInertState(EventData evt) {
		var inertEvent = evt as PlayerInertUpdateEvent;
		if (inertEvent.playerIndex != PlayerIndex) {
			return;
		}
		// For example, 16 - 6 inert - 4 hurt = 6 rows remaining, which gives level THREE.
		int alert = CalculateAlertLevel(16 - inertEvent.inert - inertEvent.hurt);
		if (alert == (int)AlertLevel.DEFAULT) {
			IsActive = false;
			return;
		}
		if (alert == (int)AlertLevel.ONE) {
			AdjMultiplier = ScaleMultiplier;
			Freq = 0.55f;
		} else if (alert == (int)AlertLevel.TWO) {
			AdjMultiplier = ScaleMultiplier * 0.67f;
			Freq = 0.7f;
		} else if (alert == (int)AlertLevel.THREE) {
			AdjMultiplier = ScaleMultiplier * 0.33f;
			Freq = 0.85f;
		} else if (alert == (int)AlertLevel.FOUR) {
			AdjMultiplier = ScaleMultiplier * 0.1f;
			Freq = 1f;
		}
		if (IsActive)
			return;

		IsActive = true;
	}

	int CalculateAlertLevel(int rowsRemaining) {
		// Counts how many of the thresholds 8, 6, 4, 2 the value is at or below and subtracts that
		// from 4: 9 or more rows gives DEFAULT, 7-8 gives FOUR, 5-6 THREE, 3-4 TWO, and 2 or fewer
		// ONE.
		int maxLevels = (int)AlertLevel.FOUR+1;
		int curLevel = maxLevels;

		for(int i=0; i<maxLevels; ++i) {
			if(rowsRemaining <= (maxLevels - i) * 2) {
				curLevel--;
			}
		}
		if(curLevel == maxLevels)
			return (int)AlertLevel.DEFAULT;
		else
			return curLevel;
	}

	IEnumerator ThrobAnim()
	{
		//move out
		float outRate = 0.3f;//in secs

		//wait a little
		float outWait = 0f;

		//move in
		float inRate = 0.3f;//in secs

		//wait a little
		float inWait = 0.2f; //in secs

		//loop duration
		float loopDur = outRate + outWait + inRate + inWait;

		float currMod = 0f;
		float prevMod = 0f;

		StartThrob();

		yield return new WaitForSeconds(0.4f);

		var startScale = DefaultScale;
		var startColor = DefaultColor;

		transform.localScale = DefaultScale;

		while (true) {
			// loopDur is 0.8 s; when Time.time modulo it drops below the previous value the clock
			// has wrapped, which starts one pulse cycle, and between wraps the loop waits one
			// frame at a time.
			currMod = Time.time % loopDur;

			if (currMod < prevMod) {
				prevMod = currMod;

				// Only the scale-out is skipped when inactive; the ease back to defaults still
				// runs unless Halt is set.
				if (IsActive && !Halt) {
					var endScale = startScale + AdjMultiplier;
					var endBGScale = DefaultBGScale + AdjMultiplier;

					//ease out
					StartCoroutine(ThrobSprite.Color(ColorChange, outRate * Freq, Easing.QuadIn));
					StartCoroutine(BGSprite.Scale(endBGScale, outRate * Freq, Easing.QuadIn));
					yield return StartCoroutine(transform.Scale(endScale, outRate * Freq, Easing.QuadIn));

				}
				if (!Halt) {

					//yield to wait
					yield return new WaitForSeconds(inWait * Freq);

					//move back in
					StartCoroutine(ThrobSprite.Color(startColor, inRate * Freq, Easing.QuadIn));
					StartCoroutine(BGSprite.Scale(DefaultBGScale, outRate * Freq, Easing.QuadIn));
					StartCoroutine(transform.Scale(DefaultScale, inRate * Freq, Easing.Linear));
				}
			} else {
				yield return null;
				prevMod = currMod;
			}
		}
	}

	public void StopThrob() {
		Halt = true;
		enabled = false;
		ThrobSprite.color = DefaultColor;
		transform.localScale = DefaultScale;
		ThrobSprite.enabled = false;
		BGSprite.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
	}

	public void StartThrob() {
		Halt = false;
		ThrobSprite.color = DefaultColor;
		ThrobSprite.enabled = true;
		BGSprite.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
		transform.localScale = DefaultScale;
	}

	void OnSetThrob(EventData evt) {
		ThrobEffectEventData throbData = (ThrobEffectEventData) evt;
		if (throbData.Player != PlayerIndex) 
			return;

		IsActive = throbData.On;
	}

}
