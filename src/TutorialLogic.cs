/*
 * Drives an interactive tutorial as a numbered state machine over the static Step. HandleInput is
 * the central switch: each case waits for a particular binding or for a flag that a board event
 * handler sets, then advances through a NextSlide overload and connects or disconnects the
 * handlers the next step needs. Handlers set their Completed flag and call UpdateInputHandler,
 * which re-runs HandleInput so the waiting case reacts without fresh input. NextSlide shows the
 * slide named "Step" plus the number through JumpToMenuEvent after a delay, blocking input while
 * it transitions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class TutorialLogic : MonoBehaviour {
    public AIInput Opponent;
    public PlayerInput Player;
    public SAIP_FillLinesFirst AISettings;

    /// <summary>
    /// Static, so it keeps its value through the scene loads done here; other scripts set it to 0.
    /// Only some numbers have cases, and the others are jumped over by explicit NextSlide(n) calls.
    /// </summary>
    public static int Step = 0;

    /// <summary>
    /// Set while a slide transition is pending; HandleInput then returns null for every input.
    /// </summary>
    bool DisableInput = false;

    bool CompletedRot = false;
    bool CompletedMorePower = false;
    bool CompletedMove = false;
    bool CompletedDestroy = false;
    bool CompletedAttack = false;
    bool CompletedPlacement = false;
    bool CompletedSelect = false;
    bool CompletedLineClear = false;
    bool CompletedWin = false;
    int CompletedPlacements = 0;
    bool ReadyPressed = false;


    float TransitionDuration = 0.3f;
    /// <summary>
    /// Compared against InputEvent.StrData in the same way as the player's bindings, to detect
    /// cursor movement.
    /// </summary>
    string CursorBind = "direction";
    float defaultDelay = 0.5f;

    /// <summary>
    /// GameOver and RoundOver both set CompletedWin, which only steps 29 and 32 read.
    /// </summary>
    void Awake () {
        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TutorialOn, ActivateTutorialEvent);
        EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameOver, OnRoundOver);
        EventSystem.Connect(Game.GameSession, GameEvents.GameState.RoundOver, OnRoundOver);

    }
    void Start () {

    }

    void Update () {
        // The ready button is polled here rather than arriving through HandleInput; only step 29
        // acts on it.
        if (Input.GetButtonDown("kb_Ready_Tutorial") || Input.GetButtonDown("gp_Ready_Tutorial")) {
            ReadyPressed = true;
            UpdateInputHandler();
        }
    }

    void ActivateTutorialEvent(EventData evt)
    {
        ActivateTutorial(1.7f);
    }

    /// <summary>
    /// ActivateTutorial disconnects the TutorialOn handler, so until this runs on TutorialOff,
    /// further TutorialOn events do not restart the tutorial.
    /// </summary>
    void DeactivateTutorialEvent(EventData evt)
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TutorialOn, ActivateTutorialEvent);
    }
    void ActivateTutorial(float introDelay)
    {
        //start at step 0

        CompletedAttack = false;
        // Every progress flag and the placement counter are reset on each activation, but Step is
        // left alone so a resumed tutorial continues where it was.
        CompletedDestroy = false;
        CompletedMorePower = false;
        CompletedRot = false;
        CompletedMove = false;
        CompletedPlacement = false;
        CompletedSelect = false;
        CompletedLineClear = false;
        DisableInput = false;
        CompletedWin = false;
        CompletedPlacements = 0;

        EventSystem.Disconnect(Game.GameSession, GameEvents.Tutorial.TutorialOn, ActivateTutorialEvent);
        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TutorialOff, DeactivateTutorialEvent);

        // The tutorial scene is added on top of the current one rather than replacing it.
        SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);

        // Step 0 means a fresh start, and introDelay (1.7 s from ActivateTutorialEvent) passes
        // before slide 1 appears. Any other value, such as 32 kept through the practice reload in
        // step 31, shows that step's slide again without advancing.
        if (Step == 0) //FIRST TIME!
        {
            SetBlur(true);
            OpponentOff();
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TurnOffPowerDrain, new EventData());
            SetPieceRespawning(false);
            NextSlide(introDelay);
        }
        else
        {

            OpponentOn();
            SetPieceRespawning(true);
            NextSlide(Step, 0, true);
        }

    }
    /// <summary>
    /// Returns the input's StrData on branches that end in return and null on every break; prompt
    /// steps mostly break, while steps waiting on board events return it.
    /// </summary>
    public string HandleInput(InputEvent input)
    {

        if (DisableInput)
        {
            return null;
        }

        // Bindings are read again on every call and compared with StrData as strings.
        PlayerManager.PlayerData.InputNames currBindings = Player.GetBindings();

        switch (Step)
        {
            case 1:
                if (input.StrData == currBindings.Select)
                {
                    // Moving from step 1 to 2 starts both lifelines throbbing, for players 0 and
                    // 1, and lifts the blur.
                    SetThrob(true, 0);
                    SetThrob(true);
                    SetBlur(false);
                    NextSlide();
                }
                break;
            case 2: //press A
                if (input.StrData == currBindings.Select)
                {
                    NextSlide();
                    SetThrob(false, 0);
                    SetThrob(false);
                    SetFocus("Selection", true);
                }
                break;
            case 3: //press A on the cursor
                if (input.StrData == currBindings.Select)
                {
                    NextSlide();
                    SetBlur(false);
                    SetFocus("Selection", false);
                    // Picking up a block is tracked only from step 4 on; OnBlockPickedUp sets
                    // CompletedSelect and re-runs this switch.
                    EventSystem.Connect(Game.GameSession, GameEvents.Board.BlockPickedUp, OnBlockPickedUp);
                }
                break;
            case 4: // wait a sec... then move to 5
                if (CompletedSelect)
                {
                    // Advances to 5 after defaultDelay (0.5 s) and stops listening for pickups.
                    NextSlide(defaultDelay);
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.BlockPickedUp, OnBlockPickedUp);
                    CompletedSelect = false;
                    SetBlur(true);

                }
                return input.StrData;
            case 5: //press a
                if (input.StrData == currBindings.Select)
                {
                    SetBlur(false);
                    NextSlide();
                }
                break;
            case 6: //rotate cw and ccw, and move
                //player must input all three (RotC, RotCC, and cursor)

                if (input.StrData == currBindings.RotateC || input.StrData == currBindings.RotateCC || input.StrData == CursorBind)
                {
                    // Either rotation direction counts; both a rotation and a cursor move are
                    // needed, in any order and across separate calls, before step 7.
                    if (input.StrData == currBindings.RotateC || input.StrData == currBindings.RotateCC)
                    {
                        CompletedRot = true;
                    }
                    if (input.StrData == CursorBind)
                    {
                        CompletedMove = true;
                    }

                    if (CompletedMove && CompletedRot)
                    {
                        CompletedMove = false;
                        CompletedRot = false;

                        EventSystem.Connect(Game.GameSession, GameEvents.Board.BlockPlaced, OnBlockPlaced);

                        NextSlide(7);
                    }
                    return input.StrData;
                }
                break;

            case 7: //place a block, then next step
                // Step 8 is jumped over; from 9 on, pieces respawn, line clears are watched and
                // SetLimitPowerGain is sent with 3.
                if (CompletedPlacement)
                {
                    CompletedPlacement = false;
                    NextSlide(9);
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.BlockPlaced, OnBlockPlaced);
                    SetPieceRespawning(true);

                    EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClear, OnLineCleared);

                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.SetLimitPowerGain, new EventData<int>(3));
                }
                // A Drop during step 7 falls through to null; other inputs are returned.
                if (input.StrData == currBindings.Drop) {
                    break;
                }
                return input.StrData;
            case 9:
                // OnLineCleared only sets this for a clear by a player other than 1 with at least
                // one line.
                if (CompletedLineClear)
                {
                    CompletedLineClear = false;
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.LineClear, OnLineCleared);
                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TurnOffPowerDrain, new EventData());
                    NextSlide();
                    SetFocus("p1Meter", true);
                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.SetButtonHints, new EventData<bool>(false));
                }
                return input.StrData;
            case 10:
                if (input.StrData == currBindings.Select)
                {
                    SetFocus("p1Meter", false);
                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.SetLimitPowerGain,
                        new EventData<int>(100));
                    // The power limit is raised to 100 and step 11 is jumped over.
                    NextSlide(12);
                }
                break;
            case 12:

                if (input.StrData == currBindings.Attack)
                {
                    // OnAttack is listened to from here until step 14 advances; step 13 waits only
                    // for a cursor move.
                    EventSystem.Connect(Game.GameSession, GameEvents.Board.Attacked, OnAttack);
                    NextSlide(13);
                    return input.StrData;
                }
                break;
            case 13:
                if (input.StrData == CursorBind)
                {
                    NextSlide(14);
                    return input.StrData;
                }
                break;
            case 14: //press a/attack, then go to step 15. the attack shouldnt do anything in step 13
                if (input.StrData == currBindings.Attack || input.StrData == currBindings.Select)
                {
                    CompletedAttack = false;
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.Attacked, OnAttack);
                    NextSlide(15);
                }
                return input.StrData;
            case 15: //press attack to destroy with ai row

                if (input.StrData == currBindings.Attack)
                {
                    EventSystem.Connect(Game.GameSession, GameEvents.Board.Attacked, OnDestruction);

                    // Dispatches a LineClearEvent directly, then step 16 waits for OnDestruction
                    // to report the attack's outcome.
                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.LineClear, new LineClearEvent(0, 4, 0));

                    NextSlide(16);
                    return input.StrData;
                }


                break;
            case 16: //destruction! go back to select if dont destroy, or next if destroy
                // OnDestruction sets CompletedDestroy when the attack destroyed at least one block
                // and CompletedAttack otherwise; the latter sends the player back to 15, which
                // connects the handler again on its next Attack.
                if (CompletedDestroy)
                {
                    SetThrob(true, 1);
                    SetFocus("p2Health", true);
                    NextSlide(17);

                    CompletedDestroy = false;
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.Attacked, OnDestruction);
                    // From step 17 on, power updates and every LineClear event are tracked for
                    // step 22.
                    EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterUpdated, OnPowerUpdate);
                    EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClear, OnCompletedPlacement);

                }
                else if (CompletedAttack)
                {
                    //back to 15
                    CompletedAttack = false;
                    NextSlide(15);
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.Attacked, OnDestruction);
                }
                return input.StrData;
            case 17: //A moves on
                if (input.StrData == currBindings.Select)
                {
                    SetFocus("p2Health", false);
                    SetThrob(false, 1);
                    NextSlide(18);
                }
                break;
            case 18: //A moves on
                if (input.StrData == currBindings.Select)
                {
                    int power = 3;
                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.LineClear, new LineClearEvent(1, power, 0));
                    NextSlide(19);
                }
                break;
            case 19:
                if (input.StrData == currBindings.Select)
                {
                    Opponent.MoveAttack(1, 1, false, 0);
                    NextSlide(20);
                }
                break;
            case 20: //only next
                if (input.StrData == currBindings.Select)
                {
                    NextSlide(22);
                }
                break;
            case 22: //if meter or placement
                // OnPowerUpdate sets CompletedMorePower once a meter not belonging to player index
                // 1 reaches 8 power, which jumps to step 24.
                if (CompletedMorePower)
                {
                    NextSlide(24);
                    CompletedMorePower = false;
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Player.PowerMeterUpdated, OnPowerUpdate);
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.LineClear, OnCompletedPlacement);
                }

                // CompletedPlacements counts every LineClear event since step 16, from either
                // player and with any line count, including the one dispatched in step 18; once it
                // reaches 4, a Select goes to step 23.
                if (CompletedPlacements > 3 && input.StrData == currBindings.Select)//ready yet
                {
                    NextSlide(23);
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.LineClear, OnCompletedPlacement);
                    CompletedPlacements = 0;
                }
                if (input.StrData == currBindings.Attack)
                {
                    break;//dont move on
                }
                return input.StrData;
            case 23:
                if (input.StrData == currBindings.Select ||
                    input.StrData == currBindings.Drop)
                {
                    NextSlide(22);
                    if(input.StrData == currBindings.Drop) {
                        return input.StrData;
                    }
                }
                break;
            case 24: //wait for attack
                if (input.StrData == currBindings.Attack)
                {
                    EventSystem.Connect(Game.GameSession, GameEvents.Board.Attacked, OnAttack);
                    NextSlide(25);
                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.SetButtonHints, new EventData<bool>(true));
                    return input.StrData;

                }
                break;
            case 25:
                if (CompletedAttack)
                {
                    EventSystem.Disconnect(Game.GameSession, GameEvents.Board.Attacked, OnAttack);
                    CompletedAttack = false;
                    NextSlide(26);
                }
                return input.StrData;
            case 26:
                if (input.StrData == currBindings.Select)
                {
                    NextSlide(28);
                }
                break;
            case 28: //forget the wait and just hit it right away
                if (input.StrData == currBindings.Select)
                {
                    NextSlide(29);
                    EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TurnOnPowerDrain, new EventData());
                    ReadyPressed = false;
                }
                break;
            case 29:
                // A round or game over goes to step 31 after a 1 s delay, and the ready button
                // goes there at once; ReadyPressed was cleared on entering 29, so earlier presses
                // do not count.
                if (CompletedWin)
                {
                    CompletedWin = false;
                    NextSlide(31, 1);
                    SetThrob(true, 0);
                    SetThrob(true);
                }
                else if (ReadyPressed)
                {
                    ReadyPressed = false;
                    NextSlide(31, 0);
                    SetThrob(true, 0);
                    SetThrob(true);
                }
                return input.StrData;
            case 31: //button prompt
                if (input.StrData == currBindings.Select)
                {
                    NextSlide(32);
                    SetThrob(false, 0);
                    SetThrob(false);
                    // Step keeps the value 32 through the reload because it is static, so the next
                    // ActivateTutorial takes the resume branch there.
                    GameModeManager.Instance.Mode = GameModeManager.GameMode.TutorialPractice;
                    StartCoroutine(ReloadScene(0.3f));
                }
                break;
            case 32:
                if (CompletedWin)
                {
                    CompletedWin = false;
                    NextSlide(34);
                }
                return input.StrData;
            case 34:
                if (input.StrData == currBindings.Select)
                {
                    OpponentOff();
                    ActivateOutro();
                    // Setting Step back to 0 makes the next activation start from the intro.
                    Step = 0;
                }
                break;


        }

        return null;
    }

    /// <summary>
    /// Unloads and then loads Game_New after the delay; LoadScene in single mode replaces the
    /// scenes that are loaded.
    /// </summary>
    IEnumerator ReloadScene(float delay=0)
    {
        yield return new WaitForSeconds(delay);

        SceneManager.UnloadSceneAsync("Game_New");
        SceneManager.LoadScene("Game_New");
    }

    void ActivateOutro()
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TutorialOff, new EventData());
        EventSystem.DispatchEvent(Game.GameSession, MenuEvents.BackgroundTransition, new EventData<string>("game to menu"));

        SceneManager.LoadScene("MainMenu");
    }

    void OpponentOn()
    {
        Opponent.AutoStep = true;
    }

    void OpponentOff()
    {
        Opponent.AutoStep = false;
    }
    /// <summary>
    /// The bool and float overloads without a step advance Step by one, and the int overloads set
    /// it directly; all of them end in the string overload, which starts NextSlideDelay.
    /// </summary>
    void NextSlide(bool disableControls)
    {
        NextSlide(++Step, disableControls);
    }

    void NextSlide(float delay=0)
    {
        NextSlide(++Step, delay);
    }

    void NextSlide(int step, bool disableControls)
    {
        Step = step;
        string name = "Step" + step;

        NextSlide(name, 0, disableControls);
    }

    /// <summary>
    /// Step is assigned at once, so HandleInput is already on the new case before the slide
    /// appears.
    /// </summary>
    void NextSlide(int step, float delay=0, bool disableControls=true)
    {
        Step = step;
        string name = "Step" + step;

        NextSlide(name, delay, disableControls);
    }


    void NextSlide(string name, float delay=0, bool disableControls=true)
    {
        StartCoroutine(NextSlideDelay(name, delay, disableControls));
    }
    /// <summary>
    /// With disableControls set, input is ignored for delay plus TransitionDuration (0.3 s); for
    /// example, NextSlide(31, 1) blocks for 1.3 s. DisableInput is cleared at the end even when
    /// this call did not set it.
    /// </summary>
    IEnumerator NextSlideDelay(string name, float delay, bool disableControls=true)
    {
        if (disableControls)
        {
            DisableInput = true;
        }

        yield return new WaitForSeconds(delay);

        SoundManager sm = SoundManager.Instance;
        sm.PlayOnce(sm.TutorialSlideClip, "SFX");
        EventSystem.DispatchEvent(Game.GameSession, MenuEvents.JumpToMenuEvent, new EventData<string>(name));
        yield return new WaitForSeconds(TransitionDuration);

        DisableInput = false;
    }

    /// <summary>
    /// Feeds a placeholder input so the current case checks its flags again; the string "null" is
    /// compared like any other StrData.
    /// </summary>
    void UpdateInputHandler()
    {
        //push it to the inputhandler again
        HandleInput(new InputEvent("null", new Vector2(0, 0)));//gotta send something... :o
    }


    void OnBlockPlaced(EventData evt)
    {
        CompletedPlacement = true;
        UpdateInputHandler();
    }

    void OnWastedPower(EventData evt)
    {
        int wasted = ((EventData<int>)evt).Value;
        if (wasted == 0)
        {
            UpdateInputHandler();
        }
    }

    void OnRoundOver(EventData evt)
    {
        CompletedWin = true;
        UpdateInputHandler();
    }
    void OnLineCleared(EventData evt)
    {
        LineClearEvent e = (LineClearEvent)evt;
        if (e.Player == 1)
        {
            return;
        }
        if (e.Lines == 0)
        {
            return;
        }
        CompletedLineClear = true;
        UpdateInputHandler();
    }


    void OnBlockPickedUp(EventData evt)
    {
        CompletedSelect = true;
        UpdateInputHandler();
    }

    void SetFocus(string name, bool on)
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.HighlightForTutorial, new EventData<string, bool>(name, on));
    }

    void SetBlur(bool on)
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Camera.SetBlur, new EventData<bool>(on));
    }

    void SetPieceRespawning(bool on)
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.SetPieceRespawning, new EventData<bool>(on));
    }

    /// <summary>
    /// Connected in steps 12 and 24; only step 25 advances on the flag it sets.
    /// </summary>
    void OnAttack(EventData evt)
    {
        CompletedAttack = true;
        UpdateInputHandler();
    }

    void OnDestruction(EventData evt)
    {
        AttackEvent attack = (AttackEvent)evt;
        if (attack.DestroyedCount > 0)
        {
            CompletedDestroy = true;
            UpdateInputHandler();
        }
        else
        {
            CompletedAttack = true;
            UpdateInputHandler();
        }
    }

    void OnPowerUpdate(EventData evt)
    {
        PowerMeterEvent e = (PowerMeterEvent)evt;
        if (e.Meter.PlayerIndex == 1)
        {
            return;
        }
        float power = e.Meter.Power;
        if (power >= 8)
        {
            CompletedMorePower = true;
            UpdateInputHandler();
        }
    }

    void OnCompletedPlacement(EventData evt)
    {
        CompletedPlacements++;
    }

    void AIAttack(int x, int y, int power)
    {
        //first dispatch the power reward so the player gets it
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.LineClear, new LineClearEvent(1, power, 0));
        //then "move"
        Opponent.MoveAttack(new Int2(x, y), false, 0);
    }

    /// <summary>
    /// player defaults to 1; callers pass 0 explicitly when both lifelines should throb.
    /// </summary>
    void SetThrob(bool on, int player=1)
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.SetLifelineThrob, new ThrobEffectEventData(player, on));
    }


}
