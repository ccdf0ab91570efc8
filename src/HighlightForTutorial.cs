/*
 * Listens for the tutorial highlight event and, when its string matches Name, scales this object
 * up by GrowScale and shifts it by PosOffset, or tweens both back.
 */
using UnityEngine;

public class HighlightForTutorial : MonoBehaviour
{
	public string Name = string.Empty;

	private Vector3 LastPos;
	private Vector3 DefaultSize;
	public float GrowScale = 1.5f;
	private Vector3 FocusSize;
	public Vector3 PosOffset = Vector3.zero;
	private float FocusDuration = .2f;

	void Awake()
	{
		DefaultSize = transform.localScale;
		FocusSize = DefaultSize * GrowScale;

		EventSystem.Connect( Game.GameSession, GameEvents.Tutorial.HighlightForTutorial, SetFocus );

		if ( Name == string.Empty ) throw new System.Exception( "Unnamed tutorial focus component" );
	}

	private void SetFocus( EventData evt )
	{
		var eventData = evt as EventData< string, bool >;
		if ( eventData.Value != Name ) return;
		if ( eventData.Value2 )
			FocusOn();
		else
			FocusOff();
	}

	private void FocusOn()
	{
		// Every child transform, this one included, moves to layer 8 while focused and back to
		// layer 0 afterwards.
		foreach ( Transform t in GetComponentsInChildren< Transform >() ) t.gameObject.layer = 8;

		StartCoroutine(Tween.Scale(transform, FocusSize, FocusDuration, Easing.QuadOut));
		// The pre-focus position is remembered so FocusOff can return to it; with GrowScale 1.5 a
		// unit-scale object tweens to 1.5 over 0.2 s.
		LastPos = transform.localPosition;
		StartCoroutine( Tween.LocalPos( transform, LastPos + PosOffset, FocusDuration, Easing.QuadOut ) );
	}

	private void FocusOff()
	{
		foreach ( Transform t in GetComponentsInChildren< Transform >() ) t.gameObject.layer = 0;

		StartCoroutine(Tween.Scale(transform, DefaultSize, FocusDuration, Easing.QuadOut));
		StartCoroutine( Tween.LocalPos( transform, LastPos, FocusDuration, Easing.QuadOut ) );
	}
}
