/*
 * Drives one meter tick's sprite through two independent flags: BreakActiveAnim gates a pulsing
 * colour loop started by Activate and stopped by Deactivate, and Active gates a one-off fade to an
 * inactive colour used by the timer.
 */
using UnityEngine;
using System.Collections;
using Brasaza;

public class PowerMeterTick : MonoBehaviour
{
	public SpriteRenderer Sprite;
	private bool BreakActiveAnim = true;
	private bool Active = true;

	void Start ()
	{

	}

	void Update ()
	{

	}

	public bool IsActive(){ return !BreakActiveAnim; }

	public void Activate( Color activeColor, Color inactiveColor )
	{
		if ( !BreakActiveAnim ) return;
		BreakActiveAnim = false;
		StartCoroutine( ActiveAnim( activeColor, inactiveColor  ) );
	}

	public void Deactivate()
	{
		BreakActiveAnim = true;
	}
	
	public void DeactivateTimerTick( Color inactiveColor, float tickDur )
	{
		// Repeated calls while already inactive start no further fade.
		if ( !Active ) return;
		Active = false;
		StartCoroutine( RemoveTickAnim( inactiveColor, tickDur ) );
	}

	public void ActivateTimerTick( Color activeColor ) 
	{ 
		Sprite.color = activeColor;
		Active = true;
	}

	IEnumerator RemoveTickAnim( Color inactiveColor, float tickDur )
	{
		var start = Sprite.color;
		var end = inactiveColor;
		var time = new Brasaza.Timer( tickDur, true );

		while ( !Active && time.Update( Time.deltaTime ) > 0 )
		{
			var t = time.TimeLeft() / tickDur;
			t = 1 - t;
			Sprite.color = start + ( end - start ) * t;
			yield return null;
		}
		Sprite.color = end;

		// If the tick was re-lit mid-fade, the colour from before the fade is put back.
		if ( Active )
		{
			Sprite.color = start;
		}
	}

	IEnumerator ActiveAnim( Color activeColor, Color inactiveColor )
	{
		var dur = 0.6f;
		var start = inactiveColor;
		var end = activeColor;

		while(!BreakActiveAnim){
			yield return StartCoroutine(Tween.Color(Sprite, end, dur, Easing.QuadOut));
			yield return StartCoroutine(Tween.Color(Sprite, start, dur, Easing.Linear));
		}

		// The pulse loop exits only after a full up-and-down cycle, then leaves the sprite black.
		Sprite.color = Color.black;
	}
}
