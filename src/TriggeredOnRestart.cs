/*
 * When a selectable interaction on this object carries a string equal to SuccessEvent, ignoring
 * case, unpauses sound and sets the tutorial back to step 0.
 */
using UnityEngine;

public class TriggeredOnRestart : MonoBehaviour {
	public string SuccessEvent;//type of EventData

	void Awake()
	{
		EventSystem.Connect(gameObject, MenuEvents.SelectableInteraction, OnSelect);
	}

	void OnSelect(EventData evt)
	{
		var data = evt as EventData<string>;
		if (data.Value.ToLower() == SuccessEvent.ToLower()) {
			SoundManager.Instance.Paused = false;
			TutorialLogic.Step = 0;
		}
	}
}
