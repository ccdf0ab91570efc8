/*
 * Turns commands popped from a ShapeAIPlayer into the same input signals a human sends, by
 * steering the selecting, placing and attack cursors and pressing select, attack, rotate and drop
 * through NetInputManager. Each frame Update advances a state machine held in Target: None pulls
 * the next command or asks the AI to step, Select, Place and Attack steer a cursor and press on
 * arrival, and Validating waits for a board or player event, or a 3 s retry, before resuming the
 * state saved in Validating. Events connected in Awake and OnEnable move the machine on, and a
 * stuck timer resets a non-None state that lasts 8 s.
 */
using UnityEngine;
using System;
using System.Collections;

public class AIInput : PausableBehavior
{
    public int PlayerIndex = 1;
    public float MoveSpeed = 1;
    private ShapeAIPlayer AIPlayer;

    /// <summary>
    /// Arrival threshold for free cursors, compared against the squared distance, so a cursor
    /// within about 0.39 world units of FreeTarget counts as arrived.
    /// </summary>
    private float epsilon = 0.15f;
    /// <summary>
    /// Full duration of RotateTimer; RotationInProgress treats any other remaining time as a
    /// rotation still running.
    /// </summary>
    private const float Timedur = .2f;
    /// <summary>
    /// Spaces successive rotate presses 0.2 s apart in unscaled time.
    /// </summary>
    private Brasaza.Timer RotateTimer = new Brasaza.Timer(Timedur, unscaledTime: true);
    /// <summary>
    /// Delay between a cursor reaching its target and the press; built without the unscaledTime
    /// flag the other timers pass.
    /// </summary>
    private Brasaza.Timer SelectTimer = new Brasaza.Timer(0.3f);
    /// <summary>
    /// How long Validating waits for a confirming event before the saved state is tried again.
    /// </summary>
    private Brasaza.Timer RetryTimer = new Brasaza.Timer(3, unscaledTime: true);
    /// <summary>
    /// Restarted whenever Target changes, so it expires only when Target stays the same for 8 s.
    /// </summary>
    private Brasaza.Timer StuckTimer = new Brasaza.Timer(8, unscaledTime: true);

    /// <summary>
    /// Pending rotate presses: positive values send RotateCC, negative send RotateC, one per
    /// RotateTimer period.
    /// </summary>
    private int RotationsRemaining = 0;
    /// <summary>
    /// Size of the selection grid, read in Start and used to unpack flat selection indices.
    /// </summary>
    private Int2 SelectionDim = new Int2(0, 0);
    /// <summary>
    /// Cell the selecting cursor steps toward in the Select state.
    /// </summary>
    private Int2 GridTarget;
    /// <summary>
    /// World-space target for the placing or attack cursor, with x as world x and y as world z.
    /// </summary>
    private Vector2 FreeTarget;
    private enum State
    {
        None = 0,
        Select,
        Place,
        EnterAttack,
        Attack,
        NewPlacement,
        Validating
    }
    private State Target;
    /// <summary>
    /// Target as of the previous Update, used only to detect changes for StuckTimer.
    /// </summary>
    private State LastTarget;
    /// <summary>
    /// State to return to when Validating times out.
    /// </summary>
    private State Validating;

    private PlayerManager.PlayerData pData;
    public bool AutoStep = true;

    /// <summary>
    /// Set by the Move entry points so the press happens once the cursor arrives; the confirming
    /// board events clear it so no second press follows.
    /// </summary>
    private bool SelectOnArrival = false;
    /// <summary>
    /// True from NextTray until half a second after TrayIsSet; Update does nothing meanwhile.
    /// </summary>
    bool inTransition;

    /// <summary>
    /// Shape the AI expects to pick up from LastChoice; checked before selecting and again on
    /// pickup.
    /// </summary>
    private PieceKind PieceTarget = PieceKind._INVALID_UNASSIGNED;
    /// <summary>
    /// Flat selection-grid index of the last Select command.
    /// </summary>
    private int LastChoice;

    /// <summary>
    /// Distance to FreeTarget on the previous Place frame, for stuck detection.
    /// </summary>
    private float lastDirMag = 100;
    /// <summary>
    /// Time.time when the placing cursor first stopped closing in, or -1 while it is still moving.
    /// </summary>
    private float unmovedTime = -1;

    /// <summary>
    /// Tray and player-state subscriptions are made here, while the board and autoplay events are
    /// connected in OnEnable.
    /// </summary>
    void Awake()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTray, OnNextTray);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayIsSet, OnTrayIsSet);

        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterAttackState, ResetState);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterSelectingState, ResetState);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterPlacingState, ResetState);

    }

    /// <summary>
    /// Receives EnterAttack, EnterSelecting and EnterPlacing events alike; for this player, a
    /// pending attack becomes Attack so the cursor starts moving, and any other pending validation
    /// goes back to None to fetch the next command.
    /// </summary>
    void ResetState(EventData evt)
    {
        var playerEvent = evt as PlayerEvent;

        if(playerEvent.playerIndex != PlayerIndex)
        {
            return;
        }

        // Only a state waiting on confirmation is changed; other states ignore these events.
        if(Target == State.Validating)
        {
            if(Validating == State.EnterAttack)
            {
                Target = State.Attack;
            }
            else
            {
                Target = State.None;
            }
            Validating = State.None;
        }
    }

    private void OnNextTray(EventData evt)
    {
        // Freezes Update until the new tray is in place.
        inTransition = true;
    }

    private void OnTrayIsSet(EventData evt)
    {
        StartCoroutine(DelayedTraySet());
    }

    IEnumerator DelayedTraySet()
    {
        // Extra half second after TrayIsSet before the AI resumes.
        yield return new WaitForSeconds(0.5f);
        inTransition = false;
    }

    void Start()
    {
        // AI control starts here only if the player's AIOn flag is already set.
        AIPlayer = GetComponent<ShapeAIPlayer>();
        pData = PlayerManager.Instance.GetPlayerData(PlayerIndex);
        AutoStep = pData.AIOn;
        SelectionDim = GameState.Instance.selectionGrid.GetSize();
        if(AutoStep)
        {
            TurnOn();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Order matters below: stuck check, then Validating, then NewPlacement, so a state that
        // resolves this frame falls through to the next block in the same Update.
        if(inTransition)
        {
            return;
        }

        // Nothing is driven while this player's PlayerController is disabled.
        if(!GetComponent<PlayerController>().enabled)
        {
            return;
        }

        if(LastTarget != Target)
        {
            StuckTimer.Start();
        }
        LastTarget = Target;

        if(StuckTimer.Update(Time.deltaTime) == 0)
        {
            // Reset stuck ai input to default
            StuckTimer.Start();

            // None is left alone when stuck; any other state is cleared by sending attack and
            // drop and clearing the AI's queue (a Select can wait on a controller still placing).
            if(Target != State.None)
            {
                Debug.Log("Unstucking AI Input from state: " + Target);
                Attack();
                DropPiece();
                Target = State.None;
                Validating = State.None;
                AIPlayer.Clear();
            }
        }
        // Leave this Update block with rotation and movement requests
        if(Target == State.Validating)
        {
            // After 3 s with no event, the saved state is restored and acted on later in this same
            // frame.
            if(RetryTimer.Update(Time.deltaTime) == 0)
            {
                Target = Validating;
                Validating = State.None;
            }
            else
            {
                return;
            }
        }

        if(Target == State.NewPlacement)
        {
            // Returns early each frame until the AI reports the new placement is ready.
            if(AIPlayer.NewPlacement())
            {
                Target = State.None;
            }
            else
            {
                return;
            }
        }

        if(Target == State.None)
        {
            // Get a new command
            SAIMsg cmd = AIPlayer.PopCommand();
            // A command starts a state this frame; with none queued, AutoStep lets the AI take a
            // step instead.
            if(cmd != null)
            {
                HandleCommand(cmd);
            }
            else if(AutoStep)
            {
                AIPlayer.Step();
            }
            return;
        }
        else
        {
            // Cursor movement pauses while rotations are pending or a rotate interval is running,
            // so the piece is turned before it moves.
            if(!RotationInProgress())
            {
                UpdateMovement();
            }
            UpdateRotations();
        }
    }

    /// <summary>
    /// Piece held by the placing cursor, or null when nothing is held.
    /// </summary>
    public PieceRep GetPR()
    {
        if(pData.Controller.PlacingCursor.Selection == null)
        {
            return null;
        }
        return pData.Controller.PlacingCursor.Selection.GetPR();
    }

    private void UpdateMovement()
    {
        Vector2 thisFrameMove = new Vector2();

        // The selecting cursor moves on a grid: X is closed first, then Y, one axis at a time;
        // e.g. target (3,1) from (1,1) sends (1,0) after normalizing.
        if(Target == State.Select)
        {
            var targetCursor = pData.Controller.SelectingCursor;

            if((GridTarget.X - targetCursor.Position.X) != 0)
            {
                thisFrameMove.x = GridTarget.X - targetCursor.Position.X;
            }
            else if((GridTarget.Y - targetCursor.Position.Y) != 0)
            {
                thisFrameMove.y = GridTarget.Y - targetCursor.Position.Y;
            }
            // Probably should not be directly editing PlayerEvents normal flow is:
            // Update() -> new Event -> Connected funcs -> consume input signal & update state
            if(thisFrameMove == Vector2.zero)
            {
                if(SelectOnArrival)
                {
                    // delay selection by 0.3 seconds
                    if(!SelectTimer.IsActive())
                    {
                        SelectTimer.Start();
                    }
                    if(SelectTimer.Update(Time.deltaTime) > 0)
                    {
                        return;
                    }
                    // reset timer
                    SelectTimer.Deactivate();

                    // Check mismatched piece ID here
                    var item = GameState.Instance.selectionGrid.GetItem(LastChoice);

                    // The grid can change during the walk, e.g. the other player took the piece; a
                    // missing or different shape drops the plan instead of selecting.
                    if(item == null || PieceTarget != item.GetShape())
                    {
                        Target = State.None;
                        AIPlayer.Clear();
                        return;
                    }
                    // Select is pressed only after entering Validating, so the confirming events
                    // find the state they check for.
                    Target = State.Validating;
                    Validating = State.Select;
                    RetryTimer.Start();
                    Select();
                }
                return;
            }
            thisFrameMove.Normalize();
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Input.DirectionInput,
                new EventData<int, Vector2>(PlayerIndex, thisFrameMove)
            );
            return;
        }
        // EnterAttack re-sends Attack, which moves straight back to Validating.
        if(Target == State.EnterAttack)
        {
            Attack();
            return;
        }
        FreeCursor freeCursor;
        switch(Target)
        {
            case State.Attack:
                freeCursor = pData.Controller.AttackCursor;
                break;
            case State.Place:
                freeCursor = pData.Controller.PlacingCursor;
                break;
            default:
                // shouldn't get here
                return;
        }
        // Remaining offset on the board plane: cursor x and z against FreeTarget.
        thisFrameMove = FreeTarget - new Vector2(
                           freeCursor.transform.position.x,
                           freeCursor.transform.position.z
                       );
        // Stop attempting to place after not being able to move for 1 sec
        if(Target == State.Place && thisFrameMove.magnitude > 0.0f)
        {
            // When the distance left shrinks by less than 0.01 per frame for over a second, the
            // placement is given up and a new one is asked for, from the tray when no piece is held.
            // lastDirMag starts at 100 so the first frame always counts as moving.
            if(lastDirMag - thisFrameMove.magnitude < .01f)
            {
                if(unmovedTime == -1)
                {
                    unmovedTime = Time.time;
                }
                if(Time.time - unmovedTime > 1)
                {
                    Target = State.NewPlacement;
                    SelectOnArrival = false;
                    AIPlayer.Placement(GetPR() == null);
                    lastDirMag = 100;
                    unmovedTime = -1;
                    return;
                }
            }
            lastDirMag = thisFrameMove.magnitude;
        }

        // Arrived: wait on SelectTimer, then enter Validating with the current state saved before
        // pressing, so a timeout re-runs the approach.
        if(thisFrameMove.SqrMagnitude() < epsilon)
        {
            // Stop moving
            if(SelectOnArrival)
            {
                lastDirMag = 100;
                unmovedTime = -1;
                // Wait briefly before instaplacement after arriving at target location
                if(!SelectTimer.IsActive())
                {
                    SelectTimer.Start();
                }
                if(SelectTimer.Update(Time.deltaTime) > 0)
                {
                    return;
                }
                SelectTimer.Deactivate();

                // Attack and Place both press Select; only the saved state differs, which decides
                // what a timeout retries.
                if(Target == State.Attack)
                {
                    Target = State.Validating;
                    Validating = State.Attack;
                    RetryTimer.Start();
                }
                else
                {
                    Target = State.Validating;
                    Validating = State.Place;
                    RetryTimer.Start();
                }
                Place();
            }
            return;
        }
        thisFrameMove.Normalize();
        // Direction is normalized and scaled by MoveSpeed, so cursor speed does not depend on
        // distance.
        EventSystem.DispatchEvent(
            Game.GameSession,
            GameEvents.Input.DirectionInput,
            new EventData<int, Vector2>(PlayerIndex, thisFrameMove * MoveSpeed)
        );
    }

    private bool RotationInProgress()
    {
        return RotationsRemaining != 0 || (RotateTimer.TimeLeft() != Timedur);
    }

    private void UpdateRotations()
    {
        if(RotationsRemaining == 0)
        {
            return;
        }

        // One press per interval: the timer is restarted after each press.
        if(RotateTimer.Update(Time.deltaTime) > 0)
        {
            return;
        }
        RotateTimer.Start();
        // Generate AI input based on requested number of rotations
        if(RotationsRemaining > 0)
        {
            RotationsRemaining--;
            NetInputManager.Instance.SendInputAI(pData.Inputs.RotateCC, PlayerIndex);
        }
        else
        {
            RotationsRemaining++;
            NetInputManager.Instance.SendInputAI(pData.Inputs.RotateC, PlayerIndex);
        }
    }

    /// <summary>
    /// The queued rotations run before any movement because Update holds movement while they are
    /// pending.
    /// </summary>
    public void MovePlace(Int2 index, bool evenDimensions = false, int rotations = 0)
    {
        MovePlacementCursor(index, evenDimensions);
        Rotate(rotations);
        SelectOnArrival = true;
    }

    public void MoveSelect(Int2 index)
    {
        MoveSelectCursor(index);
        SelectOnArrival = true;
    }

    /// <summary>
    /// Attack is sent first and puts the machine in Validating; once the player enters attack
    /// state, ResetState switches to Attack and the cursor heads for FreeTarget.
    /// </summary>
    public void MoveAttack(Int2 index, bool evenDimensions = false, int rotations = 0)
    {
        Attack();
        MoveAttackCursor(index, evenDimensions);
        SelectOnArrival = true;
    }

    public void MoveAttack(int x, int y, bool evenDimensions = false, int rotations = 0)
    {
        MoveAttack(new Int2(x,y), evenDimensions, rotations);
    }

    public void MoveAttackCursor(Int2 index, bool evenDimensions = false)
    {
        // The target tile is on the other player's board: index 0 aims at board 1, any other index
        // at board 0.
        int opponentIndex = 0;
        var boardVisual = GameState.Instance.BoardVisual;
        if(PlayerIndex == 0)
        {
            opponentIndex = 1;
        }
        FreeTarget = boardVisual.GetTileWorldPosition(
            opponentIndex,
            index.X,
            index.Y
        );
        // For even-sized pieces the target moves by minus half a tile on both axes, e.g. tile
        // scale 1 shifts it by (-0.5, -0.5).
        float offset = boardVisual.GetTileScale() / 2;
        if(evenDimensions)
        {
            FreeTarget -= new Vector2(offset, offset);
        }
    }

    public void MovePlacementCursor(Int2 index, bool evenDimensions = false)
    {
        // Unlike MoveAttackCursor, this also switches Target to Place.
        Target = State.Place;
        var boardVisual = GameState.Instance.BoardVisual;
        FreeTarget = boardVisual.GetTileWorldPosition(
            PlayerIndex,
            index.X,
            index.Y
        );
        float offset = boardVisual.GetTileScale() / 2;
        if(evenDimensions)
        {
            FreeTarget -= new Vector2(offset, offset);
        }
    }

    public void MoveSelectCursor(Int2 index)
    {
        Target = State.Select;
        GridTarget = index;
    }

    public void DropPiece()
    {
        NetInputManager.Instance.SendInputAI(pData.Inputs.Drop, PlayerIndex);
    }

    public void Attack()
    {
        Target = State.Validating;
        // this state will be set on next update because attack state change may take multiple frames
        Validating = State.EnterAttack;
        NetInputManager.Instance.SendInputAI(pData.Inputs.Attack, PlayerIndex);
    }
    public void Place()
    {
        NetInputManager.Instance.SendInputAI(pData.Inputs.Select, PlayerIndex);
    }

    public void Rotate(int rotations)
    {
        RotationsRemaining += rotations;
    }

    public void Select()
    {
        NetInputManager.Instance.SendInputAI(pData.Inputs.Select, PlayerIndex);
    }

    // Read off the commands associated with given state & begin processing them
    private void HandleCommand(SAIMsg command)
    {

        // Each command kind is cast to its matching SAIMsg subtype; kinds not listed here are
        // ignored.
        if(command.Cmd == SAICMD.Select)
        {
            SAIMsg<SAI_Select> msg = (SAIMsg<SAI_Select>)command;
            SAI_Select data = msg.GetCmdData();
            LastChoice = data.choice;
            PieceTarget = data.attempt;
            MoveSelect(To2DIndex(data.choice, SelectionDim));
        }
        else if(command.Cmd == SAICMD.Rotate)
        {
            SAIMsg<SAI_Rotate> msg = (SAIMsg<SAI_Rotate>)command;
            SAI_Rotate data = msg.GetCmdData();

            // Clockwise adds positive rotations and anything else negative ones; UpdateRotations
            // decides which input each sign sends.
            if(data.rot == RotDir.Clockwise)
            {
                Rotate(data.times);
            }
            else
            {
                Rotate(-1 * data.times);
            }
        }
        else if(command.Cmd == SAICMD.MoveCursor)
        {
            SAIMsg<SAI_MoveCursor> msg = (SAIMsg<SAI_MoveCursor>)command;
            SAI_MoveCursor data = msg.GetCmdData();
            MovePlacementCursor(To2DIndex(data.target), data.evenOffset);
        }
        else if(command.Cmd == SAICMD.Place)
        {
            SAIMsg<SAI_Place> msg = (SAIMsg<SAI_Place>)command;
            SAI_Place data = msg.GetCmdData();
            // Place and Attack commands pass no even-size offset.
            MovePlace(To2DIndex(data.target), false);
        }
        else if(command.Cmd == SAICMD.Attack)
        {
            SAIMsg<SAI_Attack> msg = (SAIMsg<SAI_Attack>)command;
            SAI_Attack data = msg.GetCmdData();
            MoveAttack(To2DIndex(data.target), false);
        }
        else if(command.Cmd == SAICMD.Drop)
        {
            // Drop also discards queued commands and asks for a placement from the tray.
            DropPiece();
            AIPlayer.Clear();
            AIPlayer.Placement(true);
        }
    }
        // Takes a packed, single dimension index converts to 2D index
    private Int2 To2DIndex (int index, Int2 dim)
    {
        // Row-major unpacking: with dim.X 4, index 10 gives (2, 2).
        return new Int2(index % dim.X, index / dim.X);
    }
    // Takes a selection grid index pair
    private Int2 To2DIndex(Pair<int, int> pair)
    {
        // Null gives (0, 0); otherwise each coordinate is clamped to 0..7, e.g. (9, -1) becomes
        // (7, 0).
        if(pair == null)
        {
            return new Int2(0, 0);
        }

        int x = Mathf.Clamp(pair.First, 0, 7);
        int y = Mathf.Clamp(pair.Second, 0, 7);
        return new Int2(x, y);
    }

    private void TurnOn()
    {
        // Marks the player as AI-controlled, enables AutoStep and starts the stuck timer.
        pData = PlayerManager.Instance.GetPlayerData(PlayerIndex);
        AutoStep = pData.AIOn;
        pData.AIOn = true;
        AutoStep = true;
        StuckTimer.Start();
    }
    /// <summary>
    /// Drops any held piece, clears pending AI commands and hands the controller back to the side
    /// selection's bindings, so a human can take over.
    /// </summary>
    private void TurnOff()
    {
        pData.AIOn = false;
        AutoStep = false;
        DropPiece();
        AIPlayer.Clear();
        Target = State.None;
        StartCoroutine(HandOver());
    }

    /// <summary>
    /// The drop goes out under the AI's bindings; a frame later, once it is handled, the controller
    /// takes the side selection's bindings again.
    /// </summary>
    IEnumerator HandOver()
    {
        yield return null;
        pData.Controller.Bindings = GameModeManager.Instance.GetBindings(PlayerIndex);
    }

    private void OnAiStep(EventData evt)
    {
        // The event has no player index, so every connected AIInput switches together.
        bool turnOn = ((EventData<bool>)evt).Value;
        if(turnOn)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }
    }

    private void OnBlockPlaced(EventData evt)
    {
        int playerIndex = (evt as PlayerEvent).playerIndex;
        if(playerIndex != PlayerIndex)
        {
            return;
        }

        // Only counts while waiting on a press; the AI is then asked for a new placement from the
        // tray.
        if(Target != State.Validating)
        {
            return;
        }
        SelectOnArrival = false;
        AIPlayer.Placement(true);
    }

    private void OnInvalidPlacement(EventData evt)
    {
        int playerIndex = (evt as PlayerEvent).playerIndex;
        if(playerIndex != PlayerIndex)
        {
            return;
        }
        if(Target != State.Validating)
        {
            return;
        }
        // A rejected placement keeps the held piece: NewPlacement waits while the AI picks a new
        // spot for it.
        Target = State.NewPlacement;
        SelectOnArrival = false;
        AIPlayer.Placement(false);
    }

    private void OnInvalidSelection(EventData evt)
    {
        int playerIndex = (evt as PlayerEvent).playerIndex;
        if(playerIndex != PlayerIndex)
        {
            return;
        }
        if(Target != State.Validating)
        {
            return;
        }
        Target = State.None;
        // If choice failed for other player, we need to grab a new selection
        SelectOnArrival = false;
        AIPlayer.Placement(true);
    }
    private void OnBlockPickedUp(EventData evt)
    {
        int playerIndex = (evt as PlayerEvent).playerIndex;
        if(playerIndex != PlayerIndex)
        {
            return;
        }
        if(Target != State.Validating)
        {
            return;
        }
        // A picked-up piece of the wrong shape is dropped at once and the queue cleared so the
        // next command starts fresh.
        if(PieceTarget != GetPR().shape)
        {
            DropPiece();
            Target = State.None;
            // Don't grab a new placement, make sure we pickup piece specified in selection
            AIPlayer.Clear();
            return;
        }
        // The right piece: clearing SelectOnArrival stops an extra press, and Target stays
        // Validating until ResetState or the retry timer moves it.
        SelectOnArrival = false;

    }
    private void OnEnable()
    {
        // Board and autoplay events are connected each time the component is enabled.
        EventSystem.Connect(Game.GameSession, GameEvents.Board.BlockPlaced, OnBlockPlaced);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.BlockPickedUp, OnBlockPickedUp);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.InvalidSelection, OnInvalidSelection);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.InvalidPlacement, OnInvalidPlacement);
        EventSystem.Connect(Game.GameSession, GameEvents.AI.SetAutoplay, OnAiStep);
    }
}
