/*
 * Shows a row's power state with its child light nodes and a flicker effect. Start colors them and
 * powers the row on, and the two toggles start or stop the flicker loop only when the active state
 * changes.
 */
using UnityEngine;

public class RowPower : MonoBehaviour {
	private LightNode[]	Nodes;
	public LightningEffect_Sprite	Flicker;

	private bool		Active = true;
	public int			PlayerIndex;


	// Use this for initialization
	void Start () {
		this.Nodes = GetComponentsInChildren<LightNode>();
		Color col = PlayerManager.Instance.GetOpponentData(PlayerIndex).Colors.Cursor;
		col.a = 0.7f;
		this.Flicker.SetColor(col);

		col = PlayerManager.Instance.GetPlayerData(PlayerIndex).Colors.Cursor;
		foreach (LightNode n in this.Nodes) {
			n.SetColor(col);
		}

		// Active starts true, so this first call skips LoopOff and just lights every node fully.
		Activate();
	}

	public void Deactivate(bool hurt, bool forceFlicker = false) {
		// forceFlicker restarts the loop even when the row was already inactive.
		if (Active || forceFlicker) {
			this.Flicker.LoopOn();
		}
		this.Active = false;
		// A hurt row keeps its nodes at half instead of turning them off.
		if (hurt) {
			foreach (LightNode n in Nodes) {
				n.Half();
			}
		} else {
			foreach (LightNode n in Nodes) {
				n.Off();
			}
		}
	}
	public void Activate() {
		if (!Active) {
			this.Flicker.LoopOff();
		}
		
		this.Active = true;
		foreach (LightNode n in Nodes) {
			n.Full();
		}
	}

	public bool IsActive() {
		return this.Active;
	}

	public void Alert() {

	}
}
