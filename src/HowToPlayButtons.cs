/*
 * Shows one of four help images at a time. Each button first disables every assigned image,
 * skipping null fields, and then enables its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayButtons : MonoBehaviour {
	public Image InterfaceImage;
	public Image ControlsImage;
	public Image GoalsImage;
	public Image KeyboardImage;

	public void InterfaceButton() {
		this.ImagesOff();
		this.InterfaceImage.enabled = true;
	}

	public void ControlsButton() {
		this.ImagesOff();
		this.ControlsImage.enabled = true;
	}

	public void GoalsButton() {
		this.ImagesOff();
		this.GoalsImage.enabled = true;
	}

	public void KeyboardButton() {
		this.ImagesOff();
		this.KeyboardImage.enabled = true;
	}

	private void ImagesOff() {
		if (this.InterfaceImage != null) {
			this.InterfaceImage.enabled = false;
		}

		if (this.ControlsImage != null) {
			this.ControlsImage.enabled = false;
		}

		if (this.GoalsImage != null) {
			this.GoalsImage.enabled = false;
		}

		if (this.KeyboardImage != null) {
			this.KeyboardImage.enabled = false;
		}
	}
}
