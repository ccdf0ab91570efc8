/*
 * Starts an AI match when a menu command matches one of the configured difficulty strings,
 * ignoring case. It can reset the score, then turns the AI on, sends the paired difficulty to the
 * game session as AIInformation, and finally clears the menus, stops animations and loads
 * SceneToLoad half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[ System.Serializable ]
public class AIStringToDifficulty
{
	public string FullCommandString;
	public AIDifficulty AssociatedDifficulty;
}

//special case event dispatch system
public class MenuDispatchAIEvents : MonoBehaviour
{
	public AIStringToDifficulty[] DifficultyCommands;
	public string SceneToLoad;
	public bool ScoreHardReset;

	void Start()
	{
		EventSystem.Connect( gameObject, MenuEvents.MenuCommandIssued, this.OnMenuCommandIssued );
	}

	void OnMenuCommandIssued( EventData e )
	{
		EventData<string> formatted = e as EventData<string>;

		for( int i = 0; i < DifficultyCommands.Length; ++i )
		{
			if( formatted.Value.ToLower() == DifficultyCommands[ i ].FullCommandString.ToLower() )
			{
				if( ScoreHardReset )
				{
					ScoreManager.Instance.ResetScore();
				}
				PlayerManager.Instance.AIOn();
				AIDifficulty difficulty = DifficultyCommands[ i ].AssociatedDifficulty;
				EventSystem.DispatchEvent( Game.GameSession, MenuEvents.AIInformation, new EventData< AIDifficulty >( difficulty ) );
				StartCoroutine( DelayLoadScene() );
			}
		}
	}

	IEnumerator DelayLoadScene()
	{
		EventSystem.DispatchEvent( gameObject, MenuEvents.PopAllMenus, null );
		EventSystem.DispatchEvent( Game.GameSession, GameEvents.Animation.Kill, null );
		// WaitForSeconds counts scaled time, so a reduced Time.timeScale stretches this delay.
		yield return new WaitForSeconds( 0.5f );
		SceneManager.LoadScene( SceneToLoad );
	}
	
}
