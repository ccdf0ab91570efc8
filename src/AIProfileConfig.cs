/*
 * Picks an AI profile by difficulty and broadcasts it as an AI LoadProfile event. Start sends the
 * current difficulty. Later AIInformation events and the tutorial switch (which forces Vanilla)
 * resend it.
 */
using UnityEngine;

public class AIProfileConfig : MonoBehaviour {
	public ShapeAIProfile[] Profiles;

	void Awake() {
		EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TutorialOn, this.OnTutorial);
		EventSystem.Connect(Game.GameSession, MenuEvents.AIInformation, this.NewDifficulty);
		return;
	}

	// Use this for initialization
	void Start () {
		this.LoadFirst(GameModeManager.Instance.GetDifficulty());
	}

	void NewDifficulty(EventData evt) {
		var diffData = (EventData<AIDifficulty>)evt;
		AIDifficulty diff = diffData.Value;

		this.LoadFirst(diff);
	}
	
	void OnTutorial(EventData evt) {
		this.LoadFirst(AIDifficulty.Vanilla);
	}

	/// <summary>
	/// Dispatches only the first entry whose Label matches and then stops. If no profile matches,
	/// nothing is sent.
	/// </summary>
	void LoadFirst(AIDifficulty difficulty) {
		foreach (var profile in Profiles) {
			if (profile.Label == difficulty) {
				EventData<ShapeAIProfile> data = new EventData<ShapeAIProfile>(profile);
				EventSystem.DispatchEvent(Game.GameSession, GameEvents.AI.LoadProfile, data);
				break;
			}
		}

		return;
	}
}
