/*
 * Counts down one player's placement time, shows it as a row of tick sprites and dispatches a
 * timeout event when it runs out. Start registers with the player data and builds the ticks;
 * Update drains the countdown, shortens the full time as the acceleration timer expires and
 * flashes an alert sprite near the end. Game events start the countdown, refill it when this
 * player places a block, toggle a skip flag and stop it on losing.
 */
using UnityEngine;
using System.Collections;
using Brasaza;

public class PlayerTimer : MonoBehaviour
{
	public int PlayerIndex;
	public GameObject MeterTickPrefab;
	public Vector3 TickSize;
	public float AlertValue = 0.35f;
	public float AlertStartFreq = 0.21f;
	public float AlertEndFreq = 0.04f;
	public float AlertAlpha = 0.4f;
	public SpriteRenderer AlertSprite;
	public float MaxTime = 10f;
	public float MinTime = 3f;
	public float AccelerationValue = 0.5f;
	public float AccelerationFreq = 12f;
	public float TickSpacing = 0.25f;
	public int TickCount = 20;

	private Color ActiveColor;
	private Color InactiveColor;
	private float FullTime;
	private Timer AccelerationTimer;
	private Timer TimeLeft;
	private float TimePerTick;
	private PowerMeterTick[] Ticks;

	/// <summary>
	/// Starts true, so nothing counts down until GameStart, Resume or ResetTime clears it.
	/// </summary>
	private bool DisableTimer = true;
	
	bool TimeOffCheat = false;

	bool AlertAnimOn = false;

	// References
	PlayerManager.PlayerData Data;

	void Start ()
	{
		// Init data
		Data = PlayerManager.Instance.RegisterWithPlayer(this, PlayerIndex);
		ActiveColor = Data.Colors.TimerTick;
		InactiveColor = ActiveColor;
		InactiveColor.a = 0;

		AccelerationTimer = new Timer(AccelerationFreq, true);

		FullTime = MaxTime;
		TimeLeft = new Timer(FullTime, true);
		// With the defaults, 10 s over 20 ticks makes each tick 0.5 s; ResetTime later recomputes
		// this from the shortened FullTime.
		TimePerTick = MaxTime / TickCount;

		Ticks = new PowerMeterTick[TickCount];

		Vector3 pos = this.transform.position;
		for ( int i = 0; i < TickCount; ++i )
		{
			Ticks[i] = Instantiate( MeterTickPrefab ).GetComponent< PowerMeterTick >();
			Ticks[i].transform.SetParent( this.transform );
			Ticks[i].transform.position = pos;
			Ticks[i].Sprite.color = ActiveColor;
			Ticks[i].transform.localScale = TickSize;

			pos.x += TickSpacing;
		}
	}

	void Update ()
	{
		if (TimeOffCheat)
			return;

		if ( DisableTimer ) return;

		// Every AccelerationFreq seconds the full time drops by AccelerationValue, floored at
		// MinTime: 10 s becomes 9.5 s after 12 s. The countdown length changes only on the next
		// ResetTime, but the alert ratio uses it at once.
		if ( AccelerationTimer.Update( Time.deltaTime ) == 0 )
		{
			FullTime -= AccelerationValue;
			FullTime = Mathf.Max( FullTime, MinTime );
			AccelerationTimer.Start();
		}

		float time = TimeLeft.Update( Time.deltaTime );

		// A timeout stops counting until the next reset; otherwise the alert starts once the
		// remaining share falls to AlertValue, 3.5 s of 10 s, and AlertAnimOn keeps it to one
		// coroutine.
		if ( time == 0 )
		{
			DisableTimer = true;
			EventSystem.DispatchEvent( Game.GameSession, GameEvents.Player.PlacementTimeOut, new EventData<int>( PlayerIndex ) );
		}
		else if ( !AlertAnimOn && AlertValue >= time / FullTime)
			StartCoroutine (AlertAnim ());

		RefreshTickSprites();
	}

	public bool ActiveAlert()
	{
		return AlertValue >= TimeLeft.TimeLeft() / FullTime;
	}

	public float GetAlertFreq()
	{
		// value runs from 1 at alert onset to 0 at timeout, so the period slides from
		// AlertStartFreq to AlertEndFreq; 1.75 s left of 10 gives 0.5 and 0.04 + 0.17 × 0.5 =
		// 0.125 s.
		float value = TimeLeft.TimeLeft () / FullTime / AlertValue;
		return AlertEndFreq + (AlertStartFreq - AlertEndFreq) * value;
	}

	IEnumerator AlertAnim ()
	{
		AlertAnimOn = true;
	
		float alpha = 0f;
		// Repeats fade-up and fade-down cycles, re-reading the period each cycle, until the timer
		// stops, runs out or is refilled above the threshold.
		while (!DisableTimer && TimeLeft.TimeLeft () > 0 && AlertValue >= TimeLeft.TimeLeft () / FullTime) {
			var freq = GetAlertFreq();

			while (AlertSprite.color.a < AlertAlpha) {
				// The sprite alpha peaks near AlertAlpha, and each half-fade takes about freq
				// seconds.
				alpha = AlertAlpha / freq * Time.deltaTime;

				AlertSprite.color += new Color (0, 0, 0, alpha);

				yield return null;
			}

			while (AlertSprite.color.a > 0) {
				alpha = AlertAlpha / freq * Time.deltaTime;
				
				AlertSprite.color -= new Color (0, 0, 0, alpha);

				yield return null;
			}
		}

		AlertAnimOn = false;
	}

	void RefreshTickSprites()
	{
		int activeTicks = 0;
		// Ticks below the floor stay lit and the rest fade out; 3.4 s left at 0.35 s per tick
		// lights 9.
		int newActiveTicks = Mathf.FloorToInt( TimeLeft.TimeLeft() / TimePerTick );

		for ( activeTicks = 0; activeTicks != newActiveTicks; ++activeTicks )
		{
			Ticks[ activeTicks ].ActivateTimerTick( ActiveColor );
		}
		for ( ; activeTicks < TickCount; ++activeTicks )
		{
			Ticks[ activeTicks ].DeactivateTimerTick( InactiveColor, TimePerTick );
		}
	}

	void FillTickSprites()
	{
		for ( int i = 0; i < TickCount; ++i )
		{
			Ticks[ i ].ActivateTimerTick( ActiveColor );
		}
	}

	public void GameOver() { this.enabled = false; }

	public void ResetTime()
	{
		DisableTimer = false;
		
		TimePerTick = FullTime / TickCount;
		TimeLeft.Set( FullTime );
		TimeLeft.Start();
		FillTickSprites();
	}
	#region GameEventHandling

	void OnEnable()
	{
		EventSystem.Connect( Game.GameSession, GameEvents.Board.BlockPlaced, OnBlockPlaced );
		EventSystem.Connect( Game.GameSession, GameEvents.GameState.ToggleTimers, OnToggleTimers);
		EventSystem.Connect( Game.GameSession, GameEvents.GameState.GameStart, OnStartGame);
		EventSystem.Connect( Game.GameSession, GameEvents.Player.EnterLoseState, OnEnterLoseState);
	}

	void OnDisable()
	{
		EventSystem.Disconnect( Game.GameSession, GameEvents.Board.BlockPlaced, OnBlockPlaced );
		EventSystem.Disconnect( Game.GameSession, GameEvents.GameState.ToggleTimers, OnToggleTimers);
		EventSystem.Disconnect( Game.GameSession, GameEvents.GameState.GameStart, OnStartGame);
		EventSystem.Disconnect( Game.GameSession, GameEvents.Player.EnterLoseState, OnEnterLoseState);
	}

	void OnStartGame( EventData evt ) { DisableTimer = false; }

	void OnBlockPlaced( EventData evt )
	{
		int index = ( ( PlayerEvent ) evt ).playerIndex;
		if ( index != PlayerIndex ) return;

		ResetTime();
	}

	void OnToggleTimers( EventData evt )
	{
		if (TimeOffCheat) 
		{
			TimeOffCheat = false;
		} 
		else 
		{
			TimeOffCheat = true;
		}
	}

	public void AttackStart()
	{
		Pause();
	}

	public void AttackEnd()
	{
		Resume();
		ResetTime();
	}

	public void Pause()
	{
		DisableTimer = true;
	}
	
	public void Resume()
	{
		DisableTimer = false;
	}

	void OnEnterLoseState( EventData data )
	{
		StartCoroutine( EnterLoseState() );
	}

	/// <summary>
	/// Waiting for the frame end lets the rest of this frame run first, and disabling also
	/// disconnects the handlers through OnDisable.
	/// </summary>
	IEnumerator EnterLoseState()
	{
		yield return new WaitForEndOfFrame();
		Pause();
		enabled = false;
	}
	#endregion
}
