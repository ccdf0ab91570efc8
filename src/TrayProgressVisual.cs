/*
 * Shows each of two players' inert count as a dial, two tint sprites and a red flashing light.
 * Start freezes each dial animation so it can be scrubbed by hand, and fills dials and tints; the
 * intro event empties them and only then lets inert updates through. Board events report the inert
 * count, reset it to zero when a tray is set and change the divisor when a tray of six or more
 * arrives.
 */
using UnityEngine;
using System.Collections;

public class TrayProgressVisual : MonoBehaviour {
	[System.Serializable]
	public class TrayData
	{
		public int inert;

		public SpriteRenderer gtint;
		public SpriteRenderer ytint;

		public Animator animator;
		public Animation lightAnim;
		public Animation dialAnim;
		public string dialAnimName;

		/// <summary>
		/// Fill fraction from the previous update, used to flash only on a rise.
		/// </summary>
		public float t;

		[HideInInspector] public int size = 8;
	}

	public TrayData[] trayData = new TrayData[2];

	bool inIntro = true;

	void Awake()
	{
		EventSystem.Connect( Game.GameSession, GameEvents.Board.UpdateInertState, OnInertStateUpdate );
		EventSystem.Connect( Game.GameSession, GameEvents.Board.NextTray, OnNextTray );
		EventSystem.Connect( Game.GameSession, GameEvents.Board.TrayIsSet, OnTraySet );
		EventSystem.Connect( Game.GameSession, GameEvents.Animation.HealthMeterIntro, OnIntro );
	}

	void OnIntro(EventData evt)
	{
		StartCoroutine(IntroSeq());
	}

	IEnumerator IntroSeq()
	{
		// Wait for it to play
		yield return new WaitForSeconds(1.2f);

		// Fires 1.2 s after the intro event; dials start moving 0.5 s later and tints 0.4 s later,
		// and inert updates stay ignored for 0.5 s after this.
		SoundManager.Instance.PlayOnce(SoundManager.Instance.HealthFillIntroClip, "SFX");

		StartCoroutine( LerpDial(0, this.trayData[0].dialAnim[this.trayData[0].dialAnimName]) );
		StartCoroutine( LerpDial(0, this.trayData[1].dialAnim[this.trayData[1].dialAnimName]) );
		
		StartCoroutine( LerpTint( this.trayData[0].gtint, 0 ) );
		StartCoroutine( LerpTint( this.trayData[0].ytint, 0 ) );
		StartCoroutine( LerpTint( this.trayData[1].gtint, 0 ) );
		StartCoroutine( LerpTint( this.trayData[1].ytint, 0 ) );

		yield return new WaitForSeconds(0.5f);

		inIntro = false;
	}

	void Start()
	{
		for (var i = 0; i < 2; i++) {
			var tray = this.trayData[i];
			tray.dialAnim.Play(tray.dialAnimName);
			// Speed 0 stops the clip from advancing, so only LerpDial moves it.
			tray.dialAnim[tray.dialAnimName].speed = 0;
			tray.dialAnim[tray.dialAnimName].wrapMode = WrapMode.PingPong;
		}

		StartCoroutine( LerpDial(1, this.trayData[0].dialAnim[this.trayData[0].dialAnimName]) );
		StartCoroutine( LerpDial(1, this.trayData[1].dialAnim[this.trayData[1].dialAnimName]) );
		
		StartCoroutine( LerpTint( this.trayData[0].gtint, 0.85f ) );
		StartCoroutine( LerpTint( this.trayData[0].ytint, 0.7f ) );
		StartCoroutine( LerpTint( this.trayData[1].gtint, 0.85f ) );
		StartCoroutine( LerpTint( this.trayData[1].ytint, 0.7f ) );
	}

	void OnInertStateUpdate( EventData evt )
	{
		PlayerInertUpdateEvent inertEvent = evt as PlayerInertUpdateEvent;
		UpdateVisual( inertEvent.playerIndex, inertEvent.inert );
	}

	void OnNextTray( EventData evt )
	{
		var data = ( EventData< int, int > ) evt;
		var player = data.Value;
		int count = data.Value2;
		// Tray counts below 6 leave the divisor as it is, 8 by default.
		if ( count >= 6 ) UpdateSize( player, count );
	}

	void OnTraySet( EventData evt )
	{
		var data = ( EventData< int, int > ) evt;
		int player = data.Value;
		UpdateVisual( player, 0 );
	}


	void UpdateSize( int player, int size )
	{
		TrayData data = trayData[ player ];
		data.size = size;
	}

	void UpdateVisual( int player, int inert)
	{
		if(inIntro)
			return;

		TrayData data = trayData[ player ];
		
		// The cast avoids integer division: 6 inert of size 8 gives 0.75, which takes the speed-1
		// flash branch.
		float t = (float)inert / data.size;

		// Dial
		StartCoroutine( LerpDial(t, data.dialAnim[ data.dialAnimName]) );

		// Red lights
		
		if (t > 0.82) {
			data.lightAnim [ "RedFlash" ].speed = 2;
			data.lightAnim [ "RedFlash" ].wrapMode = WrapMode.Loop;

			// Gold and yellow tints
			StartCoroutine( LerpTint( data.gtint, 0.85f ) );
			StartCoroutine( LerpTint( data.ytint, 0.7f ) );

			data.lightAnim.Play ("RedFlash");
		} else if (t > 0.67f) {
			StartCoroutine( LerpTint( data.gtint, 0.7f ) );
			data.lightAnim [ "RedFlash" ].speed = 1;
			data.lightAnim [ "RedFlash" ].wrapMode = WrapMode.Loop;
			data.lightAnim.Play ("RedFlash");
		} else if ( t < 0.1f) {
			// Below 0.1 the tints clear and the flash is stopped and rewound; between 0.1 and 0.67
			// the tints clear and the flash plays only when inert has risen.
			StartCoroutine( LerpTint( data.ytint, 0f ) );
			StartCoroutine( LerpTint( data.gtint, 0f ) );
			data.lightAnim [ "RedFlash" ].speed = 0;
			data.lightAnim [ "RedFlash" ].wrapMode = WrapMode.Once;
			data.lightAnim [ "RedFlash" ].normalizedTime = 0;
		} else if(data.inert < inert) {		
			StartCoroutine( LerpTint( data.ytint, 0f ) );
			StartCoroutine( LerpTint( data.gtint, 0f ) );
			data.lightAnim [ "RedFlash" ].speed = 1;
			data.lightAnim.Play ("RedFlash");
		}

		// Flash
		if (t > 0.1 && t > data.t) {
			// Fires only when the fill is above 0.1 and higher than at the previous update.
			data.animator.SetTrigger ("FlashOnce");
		}

		data.t = t;
		data.inert = inert;
	}



	IEnumerator LerpTint( SpriteRenderer sprite, float alpha){
		yield return new WaitForSeconds(.4f);

		var color = sprite.color;
		color.a = alpha;
		// Only alpha changes; each tint waits 0.4 s and then eases over 0.4 s.
		StartCoroutine(Tween.Color(sprite, color, 0.4f, Easing.QuadInOut));
	}

	IEnumerator LerpDial( float to, AnimationState anim)
	{
		to = Mathf.Clamp( to, 0f, 1f );

		yield return new WaitForSeconds(0.5f);

		// Starts from wherever the dial is once the 0.5 s delay has passed.
		float from = anim.normalizedTime;
		float duration = 0.8f;
		float time = 0f;
		var t = 0f;

		while ( t < 1 )
		{
			time += Time.deltaTime;
			anim.normalizedTime = Mathf.Lerp( from, to, t );
			// t is updated after the write, so the first frame writes from and the loop ends about
			// 0.8 s later, with to set exactly afterwards.
			t = time / duration;
			yield return null;
		}

		anim.normalizedTime = to;
	}
}
