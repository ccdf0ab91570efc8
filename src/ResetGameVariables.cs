/*
 * On scene start, unpauses sound, turns the tutorial off and sets its Step to 0, starts menu audio
 * and disables AI autoplay.
 */
using UnityEngine;

public class ResetGameVariables : MonoBehaviour {

	void Start () {
		SoundManager.Instance.Paused = false;

		EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TutorialOff, new EventData());
		TutorialLogic.Step = 0;
		SoundManager.Instance.TriggerMenuStart();
		EventSystem.DispatchEvent(Game.GameSession, GameEvents.AI.SetAutoplay, new EventData<bool>(false));

	}
	
	void Update () {
	
	}
}
