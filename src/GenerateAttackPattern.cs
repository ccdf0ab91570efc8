/*
 * Builds an attack pattern as a grid of AttackTile instances laid out from a PieceKind shape
 * chosen by tray and power, tinted in the player's cursor color. Create returns the rotatable
 * inner transform and keeps the tiles both in TileRef, indexed by shape coordinates, and in a
 * list. UpdateState flips the listed cells to their destroy image, and DestroyPattern tears the
 * pattern down.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateAttackPattern : MonoBehaviour {
	public PieceKind[] AttackPatternTray1;
	public PieceKind[] AttackPatternTray2;
	public PieceKind[] AttackPatternTray3;

	public GameObject AttackPrefab;
	GameObject ParentObj;

	/// <summary>
	/// Indexed by the shape's (i,j); cells with no tile stay null.
	/// </summary>
	AttackTile[,] TileRef = new AttackTile[8, 8];

	List<AttackTile> children = new List<AttackTile>();

	void Start() {
	}

	//The player has just selected the special power
	//and now must we instantiate an attack pattern prefab for him
	//originating at an OnPlayerTrigger or code that the player selects the special
	public Transform Create(int playerIndex, int power, int tray) {
		var player = PlayerManager.Instance.GetPlayerData(playerIndex);
		Color color = player.Colors.Cursor;

		PieceKind kind;
		// Trays 0 and 1 use their own lists and any other tray uses AttackPatternTray3; power
		// indexes into the chosen list.
		if(tray == 0) kind = AttackPatternTray1[power];
		else if(tray == 1) kind = AttackPatternTray2[power];
		else kind = AttackPatternTray3[power];

		//Bit of a hack, GetComponent wants a Gameobject so lets make 2 for rotation stuff
		//Both children of this transform
		var parent = new GameObject();
		parent.transform.parent = transform;

		var child = new GameObject();
		child.transform.parent = parent.transform;

		// The PieceRep lives on the parent, where FreeCursor reads the shape, while the returned
		// child is the transform that gets rotated.
		parent.AddComponent<GamePiece>();
		PieceRep pr = parent.AddComponent<PieceRep>();
		pr.shape = kind;
		pr.Reset();
		
		Vector3 offset = new Vector3(0,0,0);
		if(pr.width%2 ==0) offset -= new Vector3(.5f,.5f,0);

		child.transform.localScale = new Vector3(1f,1f,1f);
		child.transform.localPosition -= offset;

		parent.transform.localScale = new Vector3(1f,1f,1f);
		parent.transform.localPosition = Vector3.zero;


		int middle = pr.width/2;
		// Width 3 gives middle 1 and offset (1,1), with tiles at -1..1, so the parent sits on tile
		// (1,1). Width 4 shifts the child by +0.5 and gives offset (1.5,1.5), with tiles at -1..2
		// relative to the parent, which then sits on tile (2,2).
		offset += new Vector3(middle, middle, 0);
	
		child.transform.rotation = new Quaternion();
		parent.transform.rotation = new Quaternion();
		for (int i = 0; i < pr.width; ++i) {
			for (int j = 0; j < pr.height; ++j) {
					if(pr.GetRaw(i,j) == 0) continue;

					GameObject go = Instantiate(AttackPrefab);
					go.transform.parent = child.transform;
					go.transform.localPosition = new Vector3(i,j,0) - offset;
					go.transform.localScale = new Vector3(.8f,.8f,.8f);

					TileRef[i,j] = go.GetComponent<AttackTile>();
					TileRef[i,j].AttackImage.color = color;
					TileRef[i,j].DestroyImage.color = color;
					var main = TileRef[i,j].Particles.main;
					main.startColor = color;

					children.Add(TileRef[i,j]);
					TileRef[i,j].Index = new Integer2(i,j);
					go.transform.rotation = new Quaternion();
			}
		}

		ParentObj = parent;
		return child.transform;
	}

	public void UpdateState(List<Integer2> destructive) {
		//Assume everything valid
		foreach (AttackTile at in children) {
			at.AttackImage.enabled = true;
			at.DestroyImage.enabled = false;
		}

		foreach (Integer2 pos in destructive) {
			// Cells without a tile are skipped.
			if(TileRef[pos.x, pos.y] == null) continue;

			TileRef[pos.x, pos.y].AttackImage.enabled = false;
			TileRef[pos.x, pos.y].DestroyImage.enabled = true;
		}
	}

	public void DestroyPattern() {
		// Destroying the parent removes the child and all tiles with it.
		Destroy(ParentObj);
		children.Clear();
	}

	public Vector2[] GetPositions() {
		var poses = new Vector2[children.Count];
		int i = 0;
		foreach (AttackTile child in children) {
			// The Vector3 world position converts to a Vector2, dropping z.
			poses[i++] = child.transform.position;
		}

		return poses;
	}
}
