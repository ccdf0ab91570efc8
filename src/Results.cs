/*
 * Fills the results screen from the last match in ScoreManager. Result 0 shows a player-one win
 * and 1 a player-two win. For each, it plays the winner's win animation and hides the loser's grid
 * tiles. Any other value is a tie and animates both boards. Controls are re-enabled after one
 * second. Under autoplay the game scene reloads after five seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Results : MonoBehaviour
{
	public Text WinnerText;
	private PlayerGrid WinGrid;
	public Text[] LinesText = new Text[2];
	
	// Use this for initialization
	void Start () {
		ScoreManager.MatchStats lastMatch = ScoreManager.Instance.GetLastMatch();
		int resultIndex = (int)lastMatch.Result;

		this.StartCoroutine(this.EnableControls(1f));

		if (GameModeManager.Instance.IsAutoplayOn()) {
			this.StartCoroutine(this.AutoRestart());
		}

		if (resultIndex == 0)
		{
			if (this.WinnerText != null)
			{
				this.WinnerText.text = "Player One Wins!";
			}
			
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.WinAnimation,
				new EventData<int>(0));
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.HidePlayerGridTiles,
				new EventData<int>(1));
		}
		else if (resultIndex == 1)
		{
			if (this.WinnerText != null)
			{
				this.WinnerText.text = "Player Two Wins!";
			}

			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.WinAnimation,
				new EventData<int>(1));
			
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.HidePlayerGridTiles,
				new EventData<int>(0));
		}
		else
		{
			if (this.WinnerText != null)
			{
				this.WinnerText.text = "Lovers Will Tie!";
			}

			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.WinAnimation,
				new EventData<int>(0));
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.WinAnimation,
				new EventData<int>(1));
		}

		// Writes one line-count label per entry in LinesText, reading lastMatch.Lines at the same
		// index.
		for (int i = 0; i < this.LinesText.Length; i++)
		{
			this.LinesText[i].text = "P" + (i + 1) + " Lines: " + lastMatch.Lines[i];
		}
	}
	
	IEnumerator EnableControls(float dur)
	{
		yield return new WaitForSeconds(dur);
		PlayerManager.Instance.EnablePlayers();
	}

	IEnumerator AutoRestart() {
		yield return new WaitForSeconds(5);
		//Restart Game
		SceneManager.LoadScene("Game_New");
		ScoreManager.Instance.ResetScore();
	}
}
