/*
 * On a menu command matching SceneLoadCommand, ignoring case, can reset the score and send the
 * current selections to the session, then loads SceneToLoad immediately.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuLoadSceneOnCommand : MonoBehaviour
{
	public string SceneLoadCommand;
	public string SceneToLoad;
	public bool ScoreHardReset;
	public bool DispatchSelectionEvent;

	void Start()
	{
		EventSystem.Connect( gameObject, MenuEvents.MenuCommandIssued, this.OnMenuCommandIssued );
	}

	void OnMenuCommandIssued( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;
		if( formatted.Value.ToLower() == SceneLoadCommand.ToLower() )
		{
			if( ScoreHardReset )
			{
				ScoreManager.Instance.ResetScore();
			}
			if( DispatchSelectionEvent )
			{
				SelectionSystem.DispatchInfoOnSession();
			}
			
			SceneManager.LoadScene( SceneToLoad );
		}
	}
}
