/*
 * Turns one player's input into game actions through three nested states: Selecting picks a piece,
 * Placing moves and sets it, Attacking aims at the opponent's board. HandleInputEvent hands each
 * input to the current PCState, whose HandleInput returns itself or its successor, and
 * TransitionToState runs OnExit on the old state and OnEnter on the new. Events subscribed in
 * Awake cut across this: a tray change parks and later restores the state, power meter events
 * update or cancel an attack, and a placement timeout forces a placement or a penalty. Nothing
 * happens until Initialize enters Selecting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brasaza;

public class PlayerController : MonoBehaviour
{
    public static void NullHandleIndex(int playerIndex) {
    }
    public bool MenuController;     // Temporary bool to set controller to menu mode without constructing menus
	public int PlayerIndex;
	public GridCursor SelectingCursor;
	public FreeCursor PlacingCursor;
    public FreeCursor AttackCursor;

    private PlayerManager.PlayerData PlayerData;
    public PlayerManager.PlayerData.InputNames Bindings;

    /// <summary>
    /// Handed from one state to the next so the new cursor appears where the last one left off;
    /// reset to zero when a tray change begins.
    /// </summary>
    private Vector3 LastCursorPos = new Vector3();

    private PCState CurrentState;
    private PCState SaveState;

    /// <summary>
    /// True between leaving Attacking and entering the next state, and passed by Placing to
    /// TransitionIn.
    /// </summary>
    private bool AttackReturn;

    public TutorialLogic Tutorial;

	/// <summary>
	/// RoundOver and TransitionActive each make HandleInputEvent drop every input.
	/// </summary>
	private bool RoundOver;
    private bool TransitionActive;
    private bool initialized;

    public delegate TReturn SubState<in T1, in T2, out TReturn>(T1 state, T2 iEvent);

    void Awake()
    {
        // These subscriptions are made once, unlike the placement timeout subscription, which
        // OnEnable and OnDisable add and remove.
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayIsSet,OnTrayIsSet );
        EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTray,OnNextTray );

        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterWarning, OnPowerMeterWarning);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterPowerDown, OnPowerMeterPowerDown);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterDepleted, OnPowerMeterDepleted);

        EventSystem.Connect(Game.GameSession, GameEvents.Input.DirectionInput, OnDirectionInput);

        EventSystem.Connect(Game.GameSession, MenuEvents.AIInformation, OnSetAIBindings);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, OnRoundOver);
    }

	// Use this for initialization
	void Start ()
	{
		// Find playerData
        PlayerData = PlayerManager.Instance.RegisterWithPlayer(this, PlayerIndex);
        Bindings = GameModeManager.Instance.GetBindings(PlayerIndex);
        // Disabling here also disconnects the placement timeout through OnDisable, so input is
        // ignored until enabled is set again.
        enabled = false;
	}

    void OnNextTray(EventData evt)
    {
        // Switching to null runs OnExit on the active state and leaves it in SaveState for
        // OnTrayIsSet to re-enter.
        TransitionActive = true;
        TransitionToState(null);
        LastCursorPos = Vector3.zero;
    }

    void OnTrayIsSet(EventData evt)
    {
        // Before Initialize there is no state to restore, so a tray being set does nothing.
        if (!initialized)
            return;
        TransitionActive = false;
        TransitionToState(SaveState);
    }




    void OnSetAIBindings(EventData evt)
    {
        StartCoroutine(SetAIBindings());
    }

	void OnRoundOver(EventData evt)
	{
		RoundOver = true;
	}

    IEnumerator SetAIBindings()
    {
        // Replaces the bindings from GameModeManager with the player's own input names one frame
        // after the event arrives.
        yield return null;
        Bindings = PlayerData.Inputs;
    }



    void OnDirectionInput(EventData evt)
    {
        // Value carries the player index and Value2 the direction vector, repackaged as a
        // "direction" InputEvent.
        var dir = evt as EventData<int, Vector2>;
        if (dir.Value != PlayerIndex)
            return;
        InputEvent inputEvent = new InputEvent("direction", dir.Value2);
        HandleInputEvent(inputEvent);
    }

    void OnPowerMeterWarning(EventData evt)
    {
        var meter = (PowerMeterEvent)evt;
        if (meter.Meter.PlayerIndex != PlayerIndex)
            return;
        AttackCursor.PowerWarningOn();
    }

    void OnPowerMeterPowerDown(EventData evt)
    {
        var meter = (PowerMeterEvent)evt;
        if (meter.Meter.PlayerIndex != PlayerIndex)
            return;
        AttackCursor.PowerDown(PlayerIndex);
    }

    void OnPowerMeterDepleted(EventData evt)
    {
        var meter = (PowerMeterEvent)evt;
        if (meter.Meter.PlayerIndex != PlayerIndex)
            return;
        AttackCursor.PowerWarningOff();
        // A depleted meter ends the attack the same way a cancel does.
        CancelAttack();
    }

	public void SendInvalidSelection()
	{
		EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.InvalidSelection, new PlayerEvent(PlayerIndex));
	}

	public void SendSelected()
	{
		EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.BlockPickedUp, new PlayerEvent(PlayerIndex));
	}

    public void Initialize()
    {
        initialized = true;
        TransitionToState(new Selecting(this));
    }

	public void HandleInputEvent(InputEvent iEvent)
	{
        // Tutorial mode applies only when a TutorialLogic is assigned and the game mode reports a
        // tutorial.
        bool tutorial = Tutorial != null ? GameModeManager.Instance.InTutorial() : false;
        // While disabled during the tutorial, only the Select binding reaches the tutorial, and
        // even then no state sees the event.
        if (!enabled && tutorial)
        {
            if (iEvent.StrData == Bindings.Select)
                iEvent.StrData = Tutorial.HandleInput(iEvent);
            return;
        }
        else if(!enabled || RoundOver || TransitionActive)
		{
			return;
		}
		if( CurrentState == null )
			return;

        if (tutorial)
        {           
            // The tutorial may rewrite the event name; a null result swallows the input.
            iEvent.StrData = Tutorial.HandleInput(iEvent);
                if (iEvent.StrData == null)
                {                   
                    return;
            }
        }
		
		var newState = CurrentState.HandleInput(iEvent);
		// States signal no change by returning themselves, so a transition runs only for a
		// different object.
		if( newState != CurrentState )
		{
			TransitionToState(newState);
		}
	}

	void TransitionToState(PCState state)
	{
        // SaveState takes the outgoing state, null included, which is what lets OnTrayIsSet put
        // back the state active before a tray change.
        SaveState = CurrentState;
        if (CurrentState != null)
		    CurrentState.OnExit();
		CurrentState = state;
        if (CurrentState != null)
        {
            CurrentState.OnEnter();
            // Cleared after OnEnter so the flag set by Attacking.OnExit is seen only by the state
            // entered right after an attack.
            AttackReturn = false;
        }
	}

	public void EnterPlacement(GamePiece piece)
	{
		PlacingCursor.Select(piece);
	}

	public void CancelAttack()
	{
        SoundManager.Instance.PlayOnce(SoundManager.Instance.AttackCancelClip, "SFX");
	    // Returns to Placing when a piece is still held, otherwise to Selecting.
	    if (PlacingCursor.HasSelection())
        {
            TransitionToState(new Placing(this));
        }
        else
        {
            TransitionToState(new Selecting(this));
        }
	}

	void LosePiece()
	{
		if( PlacingCursor.HasSelection() )
		{
			Destroy( PlacingCursor.Selection.gameObject );
			TransitionToState( new Selecting(this) );
		}
	}
    
	public void OnPlacementTimeOut(EventData evt)
	{
 		int playerIndex = (evt as EventData<int>).Value;
		// only respond if placement time out was yours
		if( playerIndex != PlayerIndex )
			return;
		
		// On timeout a piece that fits is placed; one that does not costs the penalty, which also
		// discards it.
		if( !PlacingCursor.CanPlace(true ))
        {
            ApplyPowerPenalty();
        }
        else
        {
            PlacePiece();
		    TransitionToState(new Selecting(this));
		}
	}

    public void ApplyPowerPenalty()
    {
        SoundManager.Instance.PlayOnce(SoundManager.Instance.PenaltyClip, "SFX");        
        var opponent = PlayerManager.Instance.GetOpponentData(PlayerIndex);
        // Powers up the opponent's meter by 1.0, then LosePiece destroys any held piece and
        // switches to Selecting.
        opponent.Meter.PowerUp(1.0f);
        LosePiece();
    }
  
	public void PlacePiece()
	{
		GGUtils.Log(PlacingCursor.Selection.GetPR().shape.ToString());
        var board = GameState.Instance.GetBoard(PlayerIndex);
		// Places at the cursor's grid cell on this player's board with the flags true, false;
		// Attacking places on the opponent's board with false, true.
		board.Place(PlacingCursor.Selection.GetPR(), PlacingCursor.GetGridPosition().x, PlacingCursor.GetGridPosition().y, true, false);
		PlacingCursor.SelectionPlaced();
	}

	void OnEnable()
    {
		// The placement timeout is only handled while the component is enabled.
		EventSystem.Connect(Game.GameSession, GameEvents.Player.PlacementTimeOut, OnPlacementTimeOut);
	}

	void OnDisable()
	{
		EventSystem.Disconnect(Game.GameSession, GameEvents.Player.PlacementTimeOut, OnPlacementTimeOut);
	}

	void DispatchEvent(string eventName)
	{
		EventSystem.DispatchEvent(Game.GameSession, eventName, new PlayerEvent(PlayerIndex));
	}


	#region State
	/// <summary>
	/// HandleInput returns this to stay or a new state to switch, and OnEnter and OnExit are called
	/// only by TransitionToState.
	/// </summary>
	public interface PCState
	{
		PCState HandleInput(InputEvent iEvent);
		void OnEnter();
		void OnExit();
	}

	/// <summary>
	/// Aims an attack piece at the opponent's grid, using the attack cursor and this player's power
	/// meter for the state's lifetime.
	/// </summary>
	public class Attacking : PCState
	{
		private PlayerGrid EnemyGrid;
		private FreeCursor Cursor;
		private PlayerController Controller;
		private PowerMeter Power;
		private bool SelectingActive;

		public Attacking(PlayerController controller)
		{
			Controller = controller;
			EnemyGrid = PlayerManager.Instance.GetOpponentData(Controller.PlayerIndex).Grid;
			Cursor = Controller.AttackCursor;
			Power = Controller.PlayerData.Meter;
		}

		public void OnEnter()
		{
			Controller.DispatchEvent(GameEvents.Player.EnterAttackState);
            Controller.StartCoroutine(ActivateActionDelay());
			Cursor.Show();
			Cursor.GenerateAttackCursor(Controller.PlayerIndex);
			// The cursor starts where the previous state's cursor was, and Power.AttackStart here
			// pairs with AttackEnd in OnExit.
			Cursor.TransitionIn(Controller.LastCursorPos, false);
			
			Power.AttackStart();

            SoundManager.Instance.PlayOnce(SoundManager.Instance.EnterAttackClip, Cursor.GetAttackSize() / 3, "SFX");
		}

        /// <summary>
        /// Input gated on SelectingActive is ignored for the first 0.2 s after entering; each state
        /// keeps its own copy of this delay.
        /// </summary>
        IEnumerator ActivateActionDelay()
        {
            yield return new WaitForSeconds(0.2f);
            SelectingActive = true;
        }

		public void OnExit()
		{		
			Cursor.Hide();
			Power.AttackEnd();
			// Saves the attack cursor position so Placing or Selecting can start from it.
			Controller.LastCursorPos = Cursor.transform.position;
			Controller.AttackReturn = true;
		}

		void SuccesfulAttack()
		{			
			Power.UsePower();
		}

		bool AttemptAttack()
		{
			// Places the cursor's attack piece at its grid cell on the opponent's board and
			// reports success.
			var pos = Cursor.GetGridPosition();
            var board = GameState.Instance.GetBoard(EnemyGrid.PlayerIndex);
            board.Place(Cursor.GetPieceRep(), pos.x, pos.y, false, true);									
			return true;
		}

		public void CursorUpdate(CursorUpdateEvent cEvent)
		{
		}

		public PCState HandleInput(InputEvent iEvent)
		{	
			var bindings = Controller.Bindings;
			if( iEvent.StrData == "direction" )
			{
				Cursor.MoveDirection(iEvent.V2Data, 10.0f);
			}
			else if( iEvent.StrData == "cursor" )
			{
				Cursor.NetworkMove(iEvent.V2Data);
			}
			else if( (iEvent.StrData == bindings.Select || iEvent.StrData == bindings.Attack) )
            {
                // Either the Select or the Attack binding fires; a fired attack spends power, then
                // returns to Placing if a piece is still held, otherwise to Selecting.
                if (SelectingActive)
                {
                    if (AttemptAttack())
                    {
                        SuccesfulAttack();
                        if(Controller.PlacingCursor.HasSelection())
                        {
                            return new Placing(Controller);
                        }
						return new Selecting(Controller);
                    }
                    else
                    {
                        Controller.SendInvalidSelection();
                        SoundManager.Instance.PlayInvalid();
                    }
                }
			}
			return this;
		}
	}

	/// <summary>
	/// Moves and rotates the held piece with the placing cursor until it is placed, dropped, or an
	/// attack begins.
	/// </summary>
	public class Placing : PCState
	{	
		private PlayerController Controller;
		private FreeCursor Cursor;
        private bool SelectingActive;

		public Placing(PlayerController controller)
		{
			Controller = controller;
			Cursor = Controller.PlacingCursor;			
		}


		public void OnEnter()
		{
			Controller.DispatchEvent(GameEvents.Player.EnterPlacingState);
			Cursor.Show();
            Controller.StartCoroutine(ActivateActionDelay());
            // AttackReturn tells the cursor whether this entry follows an attack.
            Cursor.TransitionIn(Controller.LastCursorPos, Controller.AttackReturn);
			Cursor.EnterPlacingState();
		}

        IEnumerator ActivateActionDelay()
        {
            yield return new WaitForSeconds(0.2f);
            SelectingActive = true;
        }

		public void OnExit()
		{   	
			Cursor.Hide();
            Controller.LastCursorPos = Cursor.transform.position;
		}

		public void CursorUpdate(CursorUpdateEvent cEvent)
		{
		}

		public PCState HandleInput(InputEvent iEvent)
		{
			var bindings = Controller.Bindings;
			if( iEvent.StrData == "direction" )
			{
				Cursor.MoveDirection(iEvent.V2Data, 10.0f);
			}
			else if( iEvent.StrData == "cursor" )
			{
				Cursor.NetworkMove(iEvent.V2Data);
			}
			else if( iEvent.StrData == bindings.Attack )            
            {
                // Attacking needs at least one unit of power; without it only the invalid sound
                // plays and the piece stays held.
                if (Controller.PlayerData.Meter.HasPower(1))
                {
                    return new Attacking(Controller);
                }
                else
                {
                    SoundManager.Instance.PlayInvalid();
                }
            }
            else if (iEvent.StrData == Controller.Bindings.Select && SelectingActive)
			{								
				// A failed placement dispatches InvalidPlacement and InvalidSelection and keeps
				// the state.
				if( Controller.PlacingCursor.CanPlace(true) )
				{
                    Controller.PlacePiece();
					return new Selecting(Controller);
				}
				else
				{   
                    Controller.DispatchEvent(GameEvents.Board.InvalidPlacement);
					Controller.SendInvalidSelection();
					SoundManager.Instance.PlayInvalid();					
				}
			}
            else if(iEvent.StrData == Controller.Bindings.Drop)
            {
                // Dropping costs the same penalty as a failed timeout placement; losing the piece
                // has already entered Selecting.
                Controller.ApplyPowerPenalty();
                // LosePiece inside ApplyPowerPenalty has normally switched to a new Selecting
                // already, so that state is returned and HandleInputEvent sees no change; a fresh
                // Selecting is returned only if the state did not move.
                return Controller.CurrentState == this ? new Selecting(Controller) : Controller.CurrentState;
            }
            else if (iEvent.StrData == Controller.Bindings.RotateC)
            {
                // RotateC turns the piece by -1 and RotateCC by +1.
                Cursor.RotateSelection(-1);
            }
            else if (iEvent.StrData == Controller.Bindings.RotateCC)
            {
                Cursor.RotateSelection(1);
            }
			return this;
		}
	}	

	/// <summary>
	/// Picks a piece on the player's own grid with the grid cursor; a successful pick leads to
	/// Placing.
	/// </summary>
	public class Selecting : PCState
	{
		private GridCursor Cursor;
		private PlayerController Controller;
		private PowerMeter Power;
        private bool SelectingActive;

        public Selecting(PlayerController controller)
		{
			Power = controller.PlayerData.Meter;
			Cursor = controller.SelectingCursor;
			Controller = controller;
		}

		public void OnEnter()
		{
			Controller.DispatchEvent(GameEvents.Player.EnterSelectingState);
			Cursor.Show();
			Controller.StartCoroutine(ActivateActionDelay());
		}

		IEnumerator ActivateActionDelay()
		{
			yield return new WaitForSeconds(0.2f);
			SelectingActive = true;
		}

		public void OnExit()
		{
            // Stores the grid cursor's real position so Placing or Attacking opens at the same
            // spot.
            Controller.LastCursorPos = Cursor.GetRealPos();
            Cursor.Hide();            
		}

		public void CursorUpdate(CursorUpdateEvent cEvent)
		{
		}

		public PCState HandleInput(InputEvent iEvent)
		{			
			var bindings = Controller.Bindings;
			if( iEvent.StrData == "direction" )
			{
                // Reduces the analog direction to a single cell step along its larger axis, ties
                // going to Y: (0.7, -0.3) gives X+1, (0.4, -0.4) gives Y-1, and (0, 0) leaves the
                // step at zero.
                Int2 dir = new Int2(0,0);
                Vector2 val = iEvent.V2Data;
                var absX = Mathf.Abs(val.x);
                var absY = Mathf.Abs(val.y);
                if(absX > absY)
                {
                    if (val.x > 0)
                        dir.X++;
                    else if (val.x < 0)
                        dir.X--;
                }
                else 
                {
                    if (val.y > 0)
                        dir.Y++;
                    else if (val.y < 0)
                        dir.Y--;
                }
				Cursor.MoveDirection(dir);			
			}
			else if( iEvent.StrData == "cursor")
			{
				Cursor.NetworkMove(iEvent.V2Data);
			}
			else if( iEvent.StrData == bindings.Attack )
            {
                // Unlike Select, Attack is not held back by the entry delay; without power it
                // plays the invalid sound and stays.
                if (Power.HasPower(1))
                {
				    return new Attacking(Controller);
                }
                SoundManager.Instance.PlayInvalid();
			}
            else if (iEvent.StrData == bindings.Select && SelectingActive)
            {
                // Succeeds only if the cursor reports a piece was picked; a failure dispatches
                // InvalidSelection and stays in Selecting.
                if (Cursor.Select())
                {
                    Controller.SendSelected();
                    return new Placing(Controller);
                }
                else
                {
                    Controller.SendInvalidSelection();
                }
            }
			return this;
		}
	}
	#endregion

}
