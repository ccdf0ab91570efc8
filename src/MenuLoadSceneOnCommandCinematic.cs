/*
 * Works like a command-triggered scene load, except it first stops animations, waits Delay
 * seconds, and tells the game session's camera which CinematicCamera state to move to before
 * loading SceneToLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuLoadSceneOnCommandCinematic : MonoBehaviour
{
	public string SceneLoadCommand;
	public string SceneToLoad;
	public CinematicCamera.State NextState;
	public bool ScoreHardReset;
	public bool DispatchSelectionEvent;
	public float Delay = 0.7f;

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
			
			StartCoroutine( DelayLoadScene() );
		}
	}

	IEnumerator DelayLoadScene()
	{
		EventSystem.DispatchEvent( Game.GameSession, GameEvents.Animation.Kill, null );
		yield return new WaitForSeconds( Delay );

		//trigger event with scene info
		CameraTriggerData triggerData = new CameraTriggerData( NextState, true );
		// Read before LoadScene is called, so it names the scene showing this menu, stored as the
		// one to unload first.
		triggerData.ToUnloadFirst = SceneManager.GetActiveScene();
		EventSystem.DispatchEvent( Game.GameSession, GameEvents.Camera.Trigger, triggerData );


		SceneManager.LoadScene( SceneToLoad );
	}
}
