/*
 * Starts a player-versus-player match on a matching menu command, but only when SelectionSystem
 * reports both a left and a right choice; otherwise the command is ignored. The score is reset
 * unconditionally, the AI turned off and the selections sent to the session before the delayed
 * scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuDispatchPVPEvents : MonoBehaviour
{
	public string SceneLoadCommand;
	public string SceneToLoad;

	void Start()
	{
		EventSystem.Connect( gameObject, MenuEvents.MenuCommandIssued, this.OnMenuCommandIssued );
	}

	void OnMenuCommandIssued( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;
		if( formatted.Value.ToLower() == SceneLoadCommand.ToLower() )
		{
			if( !SelectionSystem.HasLeftAndRight() )
			{
				return;
			}
			ScoreManager.Instance.ResetScore();
			PlayerManager.Instance.AIOff();
			SelectionSystem.DispatchInfoOnSession();
			StartCoroutine( DelayLoadScene() );
		}
	}

	IEnumerator DelayLoadScene()
	{
		EventSystem.DispatchEvent( gameObject, MenuEvents.PopAllMenus, null );
		EventSystem.DispatchEvent( Game.GameSession, GameEvents.Animation.Kill, null );
		yield return new WaitForSeconds( 0.5f );
		SceneManager.LoadScene( SceneToLoad );
	}
	
}
