/*
 * Toggles the selection slide and its button visuals on each ToggleKeyboard cheat event.
 */
using UnityEngine;

public class ToggleKeyboardCheat : MonoBehaviour {

	public SelectionSlide slideLogic;
	public Canvas buttonCanvas;
	public SpriteRenderer buttonBGSprite;
	public SpriteRenderer buttonBGSpriteShadow;

	void Start() {
		EventSystem.Connect(Game.GameSession, GameEvents.Cheats.ToggleKeyboard, OnToggleKeyboard);

		return;
	}

	void OnToggleKeyboard(EventData evt) {
		// The slide logic's enabled state decides the new state. The canvas and both sprites are
		// then set to match it, so they stay in step with the slide.
		if (this.slideLogic.enabled) {
			this.slideLogic.enabled = false;
			this.buttonCanvas.enabled = false;
			this.buttonBGSprite.enabled = false;
			this.buttonBGSpriteShadow.enabled = false;
		} else {
			this.slideLogic.enabled = true;
			this.buttonCanvas.enabled = true;
			this.buttonBGSprite.enabled = true;
			this.buttonBGSpriteShadow.enabled = true;
		}

		return;
	}
}
