/*
 * Blurs and desaturates the camera image and fades a tint sprite in when the SetBlur event turns
 * it on, and reverses all three when it is turned off. SetBlur picks target values and an easing
 * curve, and CamFocus lerps depth-of-field aperture and colour-curve saturation from their current
 * values over 0.3 s.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(DepthOfField))]
[RequireComponent(typeof(ColorCorrectionCurves))]
public class InactiveCamEffect : MonoBehaviour {
	public DepthOfField BlurEffect;
	ColorCorrectionCurves ColorEffect;

	public SpriteRenderer TintEffect;
	public Color TintValue;
	
	void Awake () 
	{
		EventSystem.Connect( Game.GameSession, GameEvents.Camera.SetBlur, SetBlur);

		BlurEffect = GetComponent< DepthOfField >();
		ColorEffect = GetComponent< ColorCorrectionCurves >();
	}

	void Start()
	{
		if ( BlurEffect == null ) return;

		// Blur starts disabled until a CamFocus run turns it on.
		BlurEffect.enabled = false;
	}

	void SetBlur( EventData evt )
	{
		if ( BlurEffect == null ) return;

		const float cLerpDuration = .3f;

		var eventData = ( EventData< bool > ) evt;
		bool on = eventData.Value;
		if (on) {
			StartCoroutine(CamFocus(1, .5f, cLerpDuration, on, Easing.QuadIn));
		} else {
			StartCoroutine(CamFocus(0, 1, cLerpDuration, on));
		}
	}

	IEnumerator CamFocus( float blurEndValue, float colorEndValue, float duration, bool on, Easing.EaseFunc ease = null )
	{
		Color tint = on ? TintValue : Color.clear;
		StartCoroutine( Tween.Color( TintEffect, tint, duration, null ) );

		if (ease == null) ease = Easing.Linear;

		var startTime = Time.time;
		var endTime = startTime + duration;

		var blurStartValue = BlurEffect.aperture;
		var blurDiff = blurEndValue - blurStartValue;

		var colorStartValue = ColorEffect.saturation;
		var colorDiff = colorEndValue - colorStartValue;

		while (Time.time < endTime) {
			// On the linear off curve, 0.15 s into 0.3 s gives t = 0.5, so a saturation of 0.5 is
			// at 0.75.
			var t= (Time.time - startTime) / duration;
			
			if (t > 1) t = 1;
			t = ease(t);
			
			BlurEffect.aperture = blurStartValue + blurDiff * t;
			ColorEffect.saturation = colorStartValue + colorDiff * t;
			yield return null;
		}

		BlurEffect.aperture = blurEndValue;
		ColorEffect.saturation = colorEndValue;
		// Effects are enabled or disabled only after the lerp finishes.
		BlurEffect.enabled = on;
		ColorEffect.enabled = on;
	}
}
