/*
 * On a menu command matching LoadCommand, ignoring case, can reset the score, then tells the game
 * session to turn the tutorial on and loads SceneToLoad at once, without a delay or clearing the
 * menus.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuDispatchTutorialEvent : MonoBehaviour
{
	public string LoadCommand = string.Empty;
	public string SceneToLoad = string.Empty;
	public bool ScoreHardReset;

	void Start()
	{
		EventSystem.Connect( gameObject, MenuEvents.MenuCommandIssued, this.OnMenuCommandIssued );
	}

	void OnMenuCommandIssued( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;
		if( formatted.Value.ToLower() == LoadCommand.ToLower() )
		{
			if( ScoreHardReset )
			{
				ScoreManager.Instance.ResetScore();
			}
			EventSystem.DispatchEvent( Game.GameSession, GameEvents.Tutorial.TutorialOn, new EventData() );
			SceneManager.LoadScene( SceneToLoad );
		}
	}
}
