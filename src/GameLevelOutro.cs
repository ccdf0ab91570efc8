/*
 * Ends a round. A lose event starts a 15-second wait. Under autoplay it then sends
 * MenuIndicateGameAdvance, waits 1.7 s, resets the score and reloads "Game_New". The advance
 * event, from here or a menu, replaces every menu with ResultsMenu. That happens only after
 * GameOver has been received and outside the tutorial.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLevelOutro : MonoBehaviour
{
	public GameObject MenuStackObject;
	public string ResultsMenu;
	private bool GameOverFlag = false;

	public float OutroDuration = 4f;

	private void Awake()
	{
		EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameOver, OnGameOver);
		EventSystem.Connect(Game.GameSession, MenuEvents.MenuIndicateGameAdvance, OnMenuIndicateGameAdvance);
	}

	private void OnEnable()
	{
		EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState,
			OnEnterLoseState);
	}

	private void OnDisable()
	{
		EventSystem.Disconnect(Game.GameSession, GameEvents.Player.EnterLoseState,
			OnEnterLoseState);
	}

	void OnGameOver(EventData evt) {
		this.GameOverFlag = true;
	}

	void OnEnterLoseState(EventData evt)
	{
		StartCoroutine(EndGameSequence());
	}

	void OnMenuIndicateGameAdvance(EventData e) {
		if (!GameModeManager.Instance.InTutorial() && GameOverFlag) {
			GameOver();
		}
	}

	void GameOver() {
		MenuStackObject.GetComponent<MenuStackSystem>().PopAllMenus();
		MenuStackObject.GetComponent<MenuStackSystem>().PushCommand(ResultsMenu);
	}

	IEnumerator EndGameSequence()
	{
		yield return new WaitForSeconds(15);

		if (GameModeManager.Instance.IsAutoplayOn()) {
			EventSystem.DispatchEvent(Game.GameSession, MenuEvents.MenuIndicateGameAdvance, new EventData());
			yield return new WaitForSeconds(1.7f);
			//restart the game
			ScoreManager.Instance.ResetScore();
			//Restart Game
			SceneManager.LoadScene("Game_New");
		}
	}
}
