using UnityEngine;

/// <summary>
/// Parameterless public methods that forward to the event system and the PlayerManager instance.
/// </summary>
public class ProxyCalls : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ActivateTutorial() {
		EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TutorialOn, new EventData());
	}

	public void SetAIOn() {
		PlayerManager.Instance.AIOn();
	}

	public void SetAIOff() {
		PlayerManager.Instance.AIOff();
	}
}
