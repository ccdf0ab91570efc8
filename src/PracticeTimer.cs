/*
 * Runs a practice countdown that starts at StartTime and ticks only after GameStart. Line clears
 * by the player PlayerScore belongs to add TimeAddedPerLine seconds per line. Each BlockDropped
 * event takes TimePenalty off. When time reaches zero it clamps to 0, sends PracticeTimeUp with
 * the player's line count, and stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class PracticeTimer : MonoBehaviour
{
	public float StartTime = 30;
	public float TimeAddedPerLine = 1;
	public float TimePenalty = 2;
	public Text TimerText;
	public Score PlayerScore;
	
	private float TimeLeft;
	private bool Active;
	
	// Use this for initialization
	void Start () {
		this.TimeLeft = StartTime;
	}
	
	// Update is called once per frame
	void Update () {
		// The display updates every frame, even before start or after time is up, and rounds up.
		// For example, 2.1 s left shows "3".
		this.TimerText.text = Mathf.CeilToInt(this.TimeLeft).ToString("0");
		if (Active == false) {
			return;
		}
		this.TimeLeft -= Time.deltaTime;
		// The penalty can push TimeLeft below zero between frames. This check clamps it and fires
		// PracticeTimeUp once, because Active is then cleared.
		if (this.TimeLeft <= 0) {
			this.TimeLeft = 0;
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.GameState.PracticeTimeUp,
				new EventData<int>(PlayerScore.Lines) );
			Active = false;
		}
	}

	private void OnStartGame(EventData evt)
	{
		this.Active = true;
	}

	private void OnLineClear(EventData evt)
	{
		// Only the lines of the player this timer runs for add time.
		LineClearEvent clear = (LineClearEvent)evt;
		if (clear.Player == PlayerScore.PlayerIndex)
			this.OnLinesCleared(clear.Lines, clear.Player);
	}

	private void OnLinesCleared(int lines, int playerIndex)
	{
		// For example, with 30 s left, a 3-line clear gives 30 + 1 × 3 = 33 s.
		this.TimeLeft += this.TimeAddedPerLine*lines;
	}

	private void OnBlockDropped(EventData evt)
	{
		this.TimeLeft -= this.TimePenalty;
	}

	private void OnLineClearCheat(int playerIndex)
	{
		this.OnLinesCleared(1, playerIndex);
	}

	private void OnEnable()
	{
		EventSystem.Connect(Game.GameSession, GameEvents.Board.BlockDropped, OnBlockDropped);
		EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameStart, this.OnStartGame);
		EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClear, OnLineClear);
	}

	private void OnDisable()
	{
		EventSystem.Disconnect(Game.GameSession, GameEvents.Board.BlockDropped, OnBlockDropped);
		EventSystem.Disconnect(Game.GameSession, GameEvents.GameState.GameStart, this.OnStartGame);
		EventSystem.Disconnect(Game.GameSession, GameEvents.Board.LineClear, OnLineClear);
	}
}
