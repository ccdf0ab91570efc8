/*
 * On Start, copies the inspector's Mode into GameModeManager and calls UpdateAIProxy(1).
 */
using UnityEngine;

public class SetGameMode : MonoBehaviour {
	public GameModeManager.GameMode Mode;

	void Start () {
		GameModeManager.Instance.Mode = this.Mode;
		GameModeManager.Instance.UpdateAIProxy(1);
	}
}
