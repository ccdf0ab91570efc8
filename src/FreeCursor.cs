/*
 * Drives a free-moving board cursor that glides in world x and z under player input, is clipped to
 * grid bounds, and drifts to a cell center in LateUpdate when no input arrived that frame. It can
 * hold a GamePiece parented under it. As an attack cursor it can instead hold a pattern built by
 * GenerateAttackPattern, whose destructive cells are recomputed every Update. Game events start
 * it, shrink its bounds when this board's player moves to a new tray, and disable it at round or
 * game end. Remote positions arrive through NetworkMove and are lerped, with snapping suspended
 * until they land.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WorldGrids;

public class FreeCursor : MonoBehaviour {
	public float MoveSpeed = 5f;
	public float AutoMoveSpeed = 25f;
	public float SelectionScale = 0.71f;
	public float cursorHeight = 0.3f;

	public int BoardIndex;
	public int PlayerIndex;
	public Transform Sprite;
	[HideInInspector]
	public GamePiece Selection;
    public WorldGridAnchor Grid;
	public bool IsAttackCursor;
	public Transform[] DefaultPos;

	Transform AttackTransform;
	Vector3[] StartPos;
	/// <summary>
	/// Set by MoveDirection when it runs and by TurnOffAutoMove, then read and cleared in
	/// LateUpdate; MovementGivenLast remembers whether the previous frame had input.
	/// </summary>
	bool MovementGiven;
	bool MovementGivenLast;
	Vector2 LastMoveDir;
    /// <summary>
    /// Cell the cursor was in when the current run of input began; AutoMove keeps following
    /// LastMoveDir while the cursor is still in it.
    /// </summary>
    Integer2 StartMovePosition;

	bool PowerWarningFlag;
	bool DisableInput;
	float TransitionDuration = 0.3f;

	BoardRep MyBoard;
	GenerateAttackPattern GenAttack;

	bool AttackRotating;
	Queue<int> AttackRotationQueue = new Queue<int>();

	/// <summary>
	/// While set, Update lerps toward NetworkMoveTarget and LateUpdate skips snapping.
	/// </summary>
	bool NetworkMoveFlag;
	Vector2 NetworkMoveStart;
	Vector2 NetworkMoveTarget;
	float NetworkMoveDuration;
	float NetworkMoveClock;
	float NetworkMoveRate = 20f;

	/// <summary>
	/// Clamp limits for world x and z, recomputed by InitGridBoundaries.
	/// </summary>
	float GridMaxX;
	float GridMaxZ;
	float GridMinX;
	float GridMinZ;

	int AttackSize;
	Color cursorColor;

	bool gameStartFlag;

	bool triggerNewBoundaries;
	int newSize = 8;
	/// <summary>
	/// Eight minus the tray size; it picks the StartPos entry and the attack pattern tray.
	/// </summary>
	int trayCount;

	void Awake() {
		EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameStart, OnGameStart);
		EventSystem.Connect(Game.GameSession, GameEvents.GameState.RoundOver, OnDisablingEvent);
		EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameOver, OnDisablingEvent);
		EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTray, OnNextTray);
	}

	void OnGameStart(EventData evt) {
		InitGridBoundaries();

		// StartPos is indexed by trayCount, so tray size 8 uses DefaultPos[0], size 7 uses [1] and
		// size 6 uses [2].
		StartPos = new Vector3[3];
		StartPos[0] = DefaultPos[0].position;
		StartPos[1] = DefaultPos[1].position;
		StartPos[2] = DefaultPos[2].position;

		gameStartFlag = true;
	}

	void OnNextTray(EventData evt) {
		EventData<int, int> ev = (EventData<int, int>)evt;
		int player = ev.Value;
		int size = ev.Value2;

		// Only the event for this board's player changes the bounds, and they are applied in
		// LateUpdate; triggerNewBoundaries stays set, so LateUpdate recomputes them from newSize
		// every later frame.
		if (MyBoard.PlayerIndex == player) {
			triggerNewBoundaries = true;
			newSize = size;
			trayCount = 8 - size;
		}
	}

	// Use this for initialization
	void Start () {
		MyBoard = GameState.Instance.GetBoard(BoardIndex);

		GenAttack = Sprite.GetComponent<GenerateAttackPattern>();

		cursorColor = PlayerManager.Instance.GetPlayerData(PlayerIndex).Colors.Cursor;
	}

	/// <summary>
	/// Bounds sit half of AnchorScale.x inside the edges, since offset is negative. Shrinking keeps
	/// the minimum edge and pulls the maximum in by one cell per size step. With WorldWidth 8,
	/// AnchorScale.x 1 and AnchorPos.x 0, size 8 gives -3.5..3.5, and size 6 gives xStart -1 and so
	/// -3.5..1.5. Z uses the same width, so the area stays square.
	/// </summary>
	void InitGridBoundaries(int size = 8) {
		float extentsX = (Grid.Handle.WorldWidth/2f)*(size/8f);

        float offset = Grid.Handle.AnchorScale.x/-2f;
        float xStart = Grid.Handle.AnchorPos.x + (8 - size)*offset;
        float zStart = Grid.Handle.AnchorPos.z + (8 - size)*offset;
        
		GridMaxX = xStart + extentsX + offset;
		GridMaxZ = zStart + extentsX + offset;
		GridMinX = xStart - extentsX - offset;
		GridMinZ = zStart - extentsX - offset;
	}

	// Update is called once per frame
    void Update () {
		// Nothing runs until GameStart has set StartPos and the bounds.
		if(!gameStartFlag) return;

		if(NetworkMoveFlag) {
			NetworkMoveClock += Time.deltaTime;

			float t = Mathf.Clamp(NetworkMoveClock/NetworkMoveDuration, 0, 1);
			// The lerp runs in world x and z, the plane MoveDirection moves in; the height stays.
			Vector2 pos = Vector2.Lerp(NetworkMoveStart, NetworkMoveTarget, t);
			transform.position = new Vector3(pos.x, transform.position.y, pos.y);

			// The clamp makes t exactly 1 on the frame the clock passes the duration, which ends
			// the move.
			if(t == 1f) NetworkMoveFlag = false;
		}

		if(HasSelection()) {
			// Validity is refreshed every frame, so the held piece shows whether it fits at the
			// current cell.
			if(CanPlace(false)) Selection.SetValid(); else Selection.SetInvalid();
		}

		//Update attack pattern if necessary
		if( IsAttackCursor && GetAttackTransform() != null ) {
			// The attack center is the parent object holding the pattern's PieceRep, which Create
			// places at the position of pattern tile (width/2, width/2).
			Vector3 gridPos = Grid.Handle.WorldToGrid(GetAttackCenter(), true);
			
			// The returned cells are used as TileRef indexes by UpdateState, switching those tiles
			// to their destroy image.
			List<Integer2> destructive = MyBoard.CollisionCheck(GetPieceRep(), (int)gridPos.x, (int)gridPos.y, -1, 2);

			GenAttack.UpdateState(destructive);
		}
    }

    public bool CanPlace(bool checkRotating=false)
    {
        if (!HasSelection()) return false;
        if (checkRotating && Selection.IsRotating()) return false;

        var gridPos = GetGridPosition();

        // CheckPlace gets the truncated cell from GetGridPosition, so the test follows the
        // cursor's cell even mid-glide.
        return MyBoard.CheckPlace<PieceRep>(GetPieceRep(), gridPos.x, gridPos.y);
    }

    // Properly fix snapping artifacts resulting from smooth cursor movement
    void LateUpdate() {
		// This runs before the gameStartFlag check, so a tray change updates the bounds
		// regardless.
		if(triggerNewBoundaries) {
			InitGridBoundaries(newSize);
		}

		if(!gameStartFlag) return;
		// Snapping is skipped during a network lerp so AutoMove does not fight the interpolation.
		if(!NetworkMoveFlag) UpdateSnapping();
	}

    void UpdateSnapping()
    {
		// Without input this frame the cursor drifts via AutoMove; on the first frame of new input
		// the starting cell is recorded.
		if (!MovementGiven){
			MovementGivenLast = false;
			AutoMove();
        }
        else if (!MovementGivenLast){
			MovementGivenLast = true;
			StartMovePosition = GetGridPosition();
		}

        // Cleared after each LateUpdate, including after the MoveDirection call inside AutoMove,
        // so drifting never counts as input and the next frame must supply it again.
        MovementGiven = false;
    }

    public void AutoMove()
    {
        Vector3 curPos = transform.position;
        // Snapped world position of the current cell; its distance is passed as maxMag, so one
        // step cannot move farther than that.
        var gridWorldPos = GetGridWorldPosition();
		Vector3 diff =  gridWorldPos - curPos;

        float mag = diff.magnitude;

		// While still in the cell where input began, the cursor keeps moving along the last input
		// direction, capped by the distance to this cell's center, so a brief input carries it on
		// instead of pulling it back; once the cell changes it homes on the new center.
		if(StartMovePosition == GetGridPosition()) {
			MoveDirection(LastMoveDir, mag);
			return;
		}


		Vector3 dir = diff.normalized;
		// The x and z of the world offset become the 2D direction that MoveDirection expects.
		Vector2 newDir = new Vector2(dir.x, diff.normalized.z);

        MoveDirection(newDir, mag);
    }

	public int GetAttackSize() { return AttackSize; }

	public void GenerateAttackCursor(int playerIndex) {
		var player = PlayerManager.Instance.GetPlayerData(playerIndex);
		// Power level 1 maps to pattern index 0; power drained below 1 (a power-down or a tray
		// change during the attack) keeps the smallest pattern until the meter is depleted.
		AttackSize = Mathf.Max((int)player.Meter.Power - 1, 0);

		// trayCount picks the tray's pattern list and AttackSize picks the entry within it.
		AttackTransform = GenAttack.Create(playerIndex, AttackSize, trayCount);
		// Lifts the pattern by cursorHeight on local z, the same offset Select gives a held piece.
		AttackTransform.localPosition += new Vector3(0,0,cursorHeight);
	}

	public PieceRep GetPieceRep() {
		PieceRep pr = null;

		// With no child under Sprite, the held piece supplies the shape; otherwise Sprite's first
		// child is used, and Create parents its PieceRep object under Sprite.
		if(Sprite.childCount == 0) {
			if(!HasSelection()) return null;
			pr = Selection.GetPR();
		}
		else {
			pr = Sprite.GetChild(0).GetComponent<PieceRep>();
		}

		return pr;
	}

	//Hides the visuals without deactivating updates to
	//logic and states. So we can dynamically change
	//the cursor size
    public void Hide() {
		if(Sprite.GetComponent<SpriteRenderer>() != null)
			Sprite.GetComponent<SpriteRenderer>().enabled = false;

		var sprites = Sprite.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sr in sprites)
			sr.enabled = false;

		if(HasSelection()) Selection.Hide();

		// The attack pattern is destroyed, not just hidden, and Show does not rebuild it.
		DestroyPattern();
    }

	void DestroyPattern() {
		if(GenAttack != null)
			GenAttack.DestroyPattern();
	}

	public void Show() {
		if(Sprite.GetComponent<SpriteRenderer>() != null)
			Sprite.GetComponent<SpriteRenderer>().enabled = true;

		// This searches the cursor's own hierarchy, which is wider than Sprite's, so renderers of
		// a piece parented here by Select are re-enabled too.
		var sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sr in sprites) sr.enabled = true;
	}

    public void MoveDirection(Vector2 dir, float maxMag=10f)
    {
        if (DisableInput) return;

        // Step length is deltaTime times MoveSpeed, cut to maxMag: 0.016 s at speed 5 gives 0.08,
        // or 0.05 if maxMag is 0.05.
        float speed = Mathf.Min(Time.deltaTime * MoveSpeed, maxMag);

		//Snag the velocity effect on pieces, not the sprites in the cursor
		Vector2 newDir = dir * speed;

		Vector3 moveDir = new Vector3(newDir.x, 0, newDir.y);

		// With a held piece, the step is clipped against each of its positions in turn, and the
		// cursor's own position is then not checked.
		if(Selection != null)
			foreach (Vector3 pos in Selection.GetPositions()) {
				moveDir = BoundMovementVector(pos, moveDir);
			}
		else
			moveDir = BoundMovementVector(transform.position, moveDir);

		// The cell before the move is compared with the cell after it, so input is sent only on a
		// cell change.
		Integer2 cell = GetGridPosition();
		transform.position += moveDir;
        LastMoveDir = dir;

		// Input is sent over the network only when the move changes the cell, as GridCursor does.
		if(cell != GetGridPosition())
			NetInputManager.Instance.SendInput("cursor", PlayerIndex, new Vector2(GetGridPosition().x, GetGridPosition().y));

        MovementGiven = true;
    }

    Vector3 BoundMovementVector(Vector3 pos, Vector3 dir)
	{
        // Each axis is clipped so the move lands exactly on the bound: GridMaxX 3.5, pos.x 3.2 and
        // dir.x 0.5 give dir.x 0.3.
        if (pos.x + dir.x > GridMaxX) dir.x = GridMaxX - pos.x;
        else if (pos.x + dir.x < GridMinX) dir.x = GridMinX - pos.x;

        if (pos.z + dir.z > GridMaxZ) dir.z = GridMaxZ - pos.z;
        else if (pos.z + dir.z < GridMinZ) dir.z = GridMinZ - pos.z;

		return dir;
    }

    public void NetworkMove(Vector2 pos)
    {
        if (DisableInput) return;

        NetworkMoveFlag = true;
        // The lerp starts from the current x and z, and the duration is distance over
        // NetworkMoveRate, so 4 units take 0.2 s.
        NetworkMoveStart = new Vector2(transform.position.x, transform.position.z);
        NetworkMoveClock = 0f;
        Vector3 target = Grid.Handle.GridToWorld(pos);
        NetworkMoveTarget = new Vector2(target.x, target.z);
        NetworkMoveDuration = Vector2.Distance(NetworkMoveStart, NetworkMoveTarget) / NetworkMoveRate;
    }

    public bool HasSelection()
    {
        if (Selection == null) return false;

        return true;
    }

//Selection Manipulation
    public void EnterPlacingState()
    {
        Selection.EnterPlacingState(cursorColor);
    }

    public void SelectionPlaced(){
        GameObject.Destroy(Selection.gameObject);
        Selection = null;
    }

    public void RotateSelection(int direction) {
        if(HasSelection())
            Selection.RotatePiece(direction);
        else
            RotateAttack(direction);


        // Direction 1 plays RotateC_Clip; any other value plays RotateCC_Clip.
        if (direction == 1) SoundManager.Instance.PlayOnce(SoundManager.Instance.RotateC_Clip, "SFX");
        else SoundManager.Instance.PlayOnce(SoundManager.Instance.RotateCC_Clip, "SFX");
    }

	void RotateAttack(int dir) {
		//Queue up rotations
		if(AttackRotationQueue.Count > 1) return;

		// With the guard above, at most two rotations wait, and further presses are dropped.
		AttackRotationQueue.Enqueue(dir); //CW or CCW
		// StartCoroutine runs to the first yield before returning, so AttackRotating is already
		// true by then, and presses during the animation only enqueue.
		if(!AttackRotating) StartCoroutine(RotateAttackAnim());
	}

	IEnumerator RotateAttackAnim() {
		Transform rotTrans = GetAttackTransform();

		while(AttackRotationQueue.Count > 0) {
			int dir = AttackRotationQueue.Dequeue();
			AttackRotating = true;
			float rotationRate = 0.1f;

			// The 90-degree visual turn per step finishes before the PieceRep rotates, so
			// collision checks use the old orientation during the 0.1 s tween; a dir of 0 rotates
			// nothing logically.
			yield return StartCoroutine( Tween.Rotate2D(rotTrans, 90*dir, rotationRate));
			if(GetPieceRep() != null) {
				if(dir>0)
					GetPieceRep().Rotate(1, RotDir.Clockwise);
				else if(dir<0)
					GetPieceRep().Rotate(1, RotDir.Counterwise);
			}

			AttackRotating = false;
		}
	}

	Transform GetAttackTransform() {
		if(!IsAttackCursor) return null;

		return AttackTransform;
	}

	/// <summary>
	/// Requires an attack transform; Update calls this only after checking for one.
	/// </summary>
	Vector3 GetAttackCenter() { return GetAttackTransform().parent.position; }

	//Power bar control
	public void PowerWarningOn() {
		// This guard keeps blink coroutines from stacking; PowerWarningOff ends the loop at its
		// next 0.4 s check.
		if(PowerWarningFlag) return;

		PowerWarningFlag = true;
		StartCoroutine(PowerWarningAnim());
	}

	public void PowerDown(int playerIndex) {
		SoundManager.Instance.PlayOnce(SoundManager.Instance.PowerDownClip, "SFX");
		PowerWarningOff();
        DestroyPattern();
        // The pattern is rebuilt from the current meter, so lower power selects a lower pattern
        // index.
        GenerateAttackCursor(playerIndex);
	}

	public void PowerWarningOff() {
		PowerWarningFlag = false;
	}

	public IEnumerator PowerWarningAnim() {
		float dur = 0.4f;
		
        while (PowerWarningFlag) {
            foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()) {
                // Every renderer under the cursor tweens toward clear with Easing.LinearReturn
                // over the same 0.4 s that the loop waits.
                StartCoroutine(Tween.SafeColor(r, Color.clear, dur, Easing.LinearReturn));
            }

            yield return new WaitForSeconds(dur);
        }


    }

    //Grid coordinate stuff
    public void TransitionIn(Vector3 from, bool toLastPos = false) {
        // Otherwise the destination is the start position for the current tray.
        if (toLastPos) MoveFromTo(from, transform.position, TransitionDuration);
        else MoveFromTo(from, StartPos[trayCount], TransitionDuration);
    }

    void MoveFromTo(Vector3 from, Vector3 to, float dur) {
        from.y = 1f;
		transform.position = from;

        // This blocks MoveDirection and NetworkMove until TurnOffAutoMove finishes.
        DisableInput = true;

		StartCoroutine(Tween.Pos(transform, to, dur, Easing.QuadOut));

		StartCoroutine(TurnOffAutoMove(dur));
	}

	IEnumerator TurnOffAutoMove(float dur) {
		while(dur > 0) {
			// Coroutines resumed after yield null run after Update and before LateUpdate, so this
			// flag makes UpdateSnapping skip AutoMove while the tween moves the cursor.
			MovementGiven = true;
			yield return null;
			dur -= Time.deltaTime;
		}

        

		DisableInput = false;
		// AutoMove's same-cell test now fails unless the cursor is in cell (-1,-1), so after the
		// transition the cursor homes on its cell's center instead of following LastMoveDir.
		StartMovePosition = new Integer2(-1,-1);
		if(Selection != null) Selection.TurnOffTrail();
		if(GetAttackTransform())
			EventSystem.DispatchEvent(GetAttackTransform().gameObject, GameEvents.Cursor.SetTrail, new EventData<bool>(false));
	}

	public void Select(GamePiece piece)
    {
        Selection = piece;
		Selection.EnterSelectingState();

		Selection.transform.SetParent(transform);
		// The piece sits at the cursor's origin, lifted by cursorHeight on local z and scaled by
		// SelectionScale in x and y.
		Selection.transform.localPosition = new Vector3(0, 0, cursorHeight);
		Selection.transform.localScale = new Vector3(SelectionScale, SelectionScale, 1f);
    }

    public Integer2 GetGridPosition()
    {
        Vector3 gridPos = Grid.Handle.WorldToGrid(transform.position, true);
        // Grid x and y come back in the vector's x and y and are truncated toward zero.
        return new Integer2((int)gridPos.x, (int)gridPos.y);
    }

    public Vector3 GetGridWorldPosition()
    {
        Vector3 gridPos = Grid.Handle.WorldToGrid(transform.position, true);
        // GridToWorld of the grid coordinates gives the snapped position that AutoMove aims at.
        return Grid.Handle.GridToWorld(gridPos);
    }

    void OnDisablingEvent(EventData evt) {
        Hide();
		// Disabling the component stops Update and LateUpdate; the event connections remain.
		enabled = false;
    }
}
