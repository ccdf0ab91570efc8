/*
 * Drives the two-player tile power meters, the bolt sprites and the attack-hint icons from
 * game-session events. Tiles register themselves into a player-by-rank grid. The intro sequence
 * sweeps them on and off, and only after it ends are the meters activated and power updates
 * accepted. Each power update sets which ranks are filled, pauses or resumes the bolt throb, and
 * decides whether that player's attack hint may appear. Activation and hint reveal run as
 * coroutines that wait for a throb pulse, so visuals switch on in step with the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// display for a flipped pair of meters
/// </summary>
public class PowerMeterVisual : MonoBehaviour
{    
    //meter refers to the list of tiles from the center out in one meter
    //                  c  b  a
    //          Meter | 0, 1, 2 |
    private int Size = 8;
    // tile references; TileRefs[0] is player 1, [1] is player 2 etc. Each array being a reference to the correct tile world position       

    private PowerMeterTileVisual[,]    TileRefs;
    /// <summary>
    /// Indexed by player 0 and 1; enabled by the intro and by activation, disabled when the meter
    /// is deactivated.
    /// </summary>
    public SpriteRenderer[]            Bolt;
    public Transform[]                 AttackIcon;

    /// <summary>
    /// Filled in Start with the first child of each AttackIcon; enabling it shows the hint, and it
    /// is destroyed on game over.
    /// </summary>
    private Canvas[]                   AttackIconCanvas        = new Canvas[2];
    private Throbber.ThrobInstance[]   boltThrob               = new Throbber.ThrobInstance[2];
    private Throbber.ThrobInstance[]   P1iconThrob             = new Throbber.ThrobInstance[3];
    private Throbber.ThrobInstance[]   P2iconThrob             = new Throbber.ThrobInstance[3];
    private bool gameOver = false;
    private bool buttonHints = true;
    /// <summary>
    /// True while that player's power is above zero, as set in UpdateBoard; this gates the attack
    /// hint.
    /// </summary>
    private bool[] hasPower = new bool[2];
    /// <summary>
    /// Set only when StartSyncedActivate finishes; until then power updates do not touch hint
    /// visibility.
    /// </summary>
    private bool[] active   = new bool[2];
    /// <summary>
    /// True once a hint reveal has been requested and not hidden since, which keeps
    /// UpdateAttackIconVisibility from starting a second reveal coroutine.
    /// </summary>
    private bool[] activeText = new bool[2];
    /// <summary>
    /// Starts true, so power updates and tray-set activations are ignored until IntroSeq completes.
    /// </summary>
    private bool inIntro = true;

    private void Awake()
    {
        // Allocated in Awake so OnRegisterTile has a grid to fill as soon as tiles announce
        // themselves.
        TileRefs    = new PowerMeterTileVisual[2, Size];
        EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameOver, OnGameOver);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.SetButtonHints, OnSetButtonHints);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.RegisterMeterTile, OnRegisterTile);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterUpdated, OnPowerMeterUpdated);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayIsSet, OnTrayIsSet);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.GrabTray, OnGrabTray);
        EventSystem.Connect(Game.GameSession, GameEvents.Animation.PowerMeterIntro, OnIntro);
    }

    void OnGameOver(EventData evt)
    {
        // Repeated GameOver events are ignored so the canvases are destroyed once; gameOver also
        // makes UpdateAttackIconVisibility return early from then on.
        if(gameOver) { return; }

        gameOver = true;
        Destroy(AttackIconCanvas[0].gameObject);
        Destroy(AttackIconCanvas[1].gameObject);
    }

    void Start()
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RegisterMeterVisual, new EventData<PowerMeterVisual>(this));

        for (int i = 0; i < 2; ++i)
        {
            active[i]               = false;
            // The bolt throb starts paused and only resumes when UpdateBoard sees power above
            // zero.
            boltThrob[i]            = ThrobPresets.GainPower();
            boltThrob[i].SyncOffset -= 0.05f;
            boltThrob[i].ScaleIncrease*= 4f;
            boltThrob[i].Pause = true;
            AttackIconCanvas[i] = AttackIcon[i].GetChild(0).GetComponent<Canvas>();

            int index = 0;

            // Each canvas under the icon's first child gets its own blink throb, stored by index
            // in that player's icon throb array; entry 0 is the one SyncActivateAttackIcon waits
            // on.
            foreach(Canvas canvas in AttackIconCanvas[i].transform.GetChild(0).GetComponentsInChildren<Canvas>())
            {
                Throbber.ThrobInstance newThrob = ThrobPresets.ImageBlink();
                newThrob.SyncOffset             -= 0.4f;
                newThrob.CanvasInstance         = canvas;

                
                // icon throbber
                if(i == 1)
                {
                    P2iconThrob[index] = newThrob;
                    AttackIcon[i].GetComponent<Throbber>().Play(P2iconThrob[index]);
                }
                else
                {
                    P1iconThrob[index] = newThrob;
                    AttackIcon[i].GetComponent<Throbber>().Play(P1iconThrob[index]);
                }

                ++index;
            }

            // Bolt throbber
            Bolt[i].GetComponent<Throbber>().Play(boltThrob[i]);

            // The icon starts hidden but activeText is set true, so no reveal starts for this
            // player until DeactivateMeter or a hidden-hint pass clears the flag.
            AttackIconCanvas[i].enabled = false;
            activeText[i] = true;
        }
    }


    /// <summary>
    /// Precondition: TileRefs has rank 0 of both players inited. All tileRefs corrolate to
    ///         corrent tile images on the screen. All tiles are dim/inactive.
    /// </summary>
    private void InitThrobs()
    {
        // Every registered tile is initialised before either meter is activated, which meets
        // ActivateMeter's precondition.
        foreach(PowerMeterTileVisual tile in TileRefs)
        {
            tile.Init();
        }

        ActivateMeter(0);
        ActivateMeter(1);
    }

    /// <summary>
    ///Purpose: Loads meter from inside out
    ///Precondition: Meter tiles collected
    ///Postcondition: Meter tiles animate from inside out
    /// </summary>
    void OnIntro(EventData evt)
    {
        StartCoroutine(IntroSeq());
    }

    private IEnumerator IntroSeq()
    {
        inIntro = true;

        Bolt[0].enabled  = true;
        Bolt[1].enabled  = true;

        var stepDur  = 0.07f;

        yield return new WaitForSeconds(stepDur);

        // Ranks are shown centre-out for both players together, then hidden outside-in, 0.07 s per
        // step; with Size 8 the sweep takes 17 × 0.07 = 1.19 s.
        for(int rank = 0; rank < Size; ++rank)
        {
            for(int player = 0; player < 2; ++player)
            {
                TileRefs[player, rank].Show();
            }

            yield return new WaitForSeconds(stepDur);
        }

        for(int rank = Size - 1; rank >= 0; --rank)
        {
            for(int player = 0; player < 2; ++player)
            {
                TileRefs[player, rank].Hide();
            }
            
            yield return new WaitForSeconds(stepDur);
        }

        // Clearing inIntro before InitThrobs lets tray-set and power events act again.
        inIntro = false;

        InitThrobs();
    }

    /// <summary>
    /// The event's first value is the player index; that player's bolt, hint and tiles are switched
    /// off until OnTrayIsSet reactivates them.
    /// </summary>
    void OnGrabTray(EventData evt)
    {
        var playerIndex             = ((EventData<int, int>)evt).Value;

        DeactivateMeter(playerIndex);
    }

    /// <summary>
    /// Reactivates the player's meter after a tray is set, except during the intro, since
    /// InitThrobs activates both meters when it ends.
    /// </summary>
    void OnTrayIsSet(EventData evt)
    {
        var playerIndex             = ((EventData<int, int>)evt).Value;

        // intro init?
        if(!inIntro) { ActivateMeter(playerIndex); }
    }

    void DeactivateMeter(int player)
    {
        // Clearing activeText also stops a pending SyncActivateAttackIcon from showing the icon,
        // because it rechecks the flag after waiting.
        AttackIconCanvas[player].enabled = false;
        activeText[player] = false;

        Bolt[player].enabled = false;


        for(int i = 0; i < Size; ++i)
        {
            TileRefs[player, i].Deactivate();
        }
    }

    /// <summary>
    /// Precondition: Color throbbers have already been inited for this player's tiles.
    /// Postcondition: Visual tiles for this player are set to active.
    /// </summary>
    void ActivateMeter(int player)
    {
        StartCoroutine(StartSyncedActivate(player));
    }

    private IEnumerator StartSyncedActivate(int player)
    {
        // After 0.2 s it waits for the bolt throb to begin a new pulse, so the tiles switch on in
        // time with it; a paused throb (power 0) does not hold it up.
        yield return new WaitForSeconds(0.2f);
        
        while(!boltThrob[player].NewPulseStarted && !boltThrob[player].Pause)
        {
            yield return null;
        }
        
        Bolt[player].enabled = true;

        for(int i = 0; i < Size; ++i)
        {
            TileRefs[player, i].Activate();
        }

        // Only from here on do power updates refresh this player's attack hint.
        active[player] = true;
    }

    
    private IEnumerator SyncActivateAttackIcon(int player)
    {
        // Set before waiting so repeated visibility checks start no second reveal, and rechecked
        // after waiting because a hide in the meantime clears it.
        activeText[player] = true;

        // Waits on the player's first icon throb, so the icon appears at the start of a blink
        // pulse.
        var throbs = (player == 1) ? this.P2iconThrob : this.P1iconThrob;
        
        while(!throbs[0].NewPulseStarted && !throbs[0].Pause)
        {
            yield return null;
        }

        if(activeText[player])
        {
            AttackIconCanvas[player].enabled = true;
        }        
    }

    private void OnSetButtonHints(EventData evt)
    {
        buttonHints = ((EventData<bool>)evt).Value;

        // A hint toggle reapplies visibility for both players at once.
        UpdateAttackIconVisibility(0);
        UpdateAttackIconVisibility(1);
    }

    private void UpdateAttackIconVisibility(int player)
    {
        if(gameOver)
        {
            return;
        }

        var autoplay            = GameModeManager.Instance.IsAutoplayOn();
        // A hint needs autoplay off, hints enabled and power above zero; player 1's hint also
        // needs more than one player in the game mode.
        var showHint            = !autoplay && buttonHints && hasPower[player];

        if(showHint)
        {
            bool showTip        = false;
            int players         = GameModeManager.Instance.Players;

            if(player == 0)     { showTip = true; }
            if(player == 1 && players > 1) { showTip = true; }

            if(!activeText[player] && showTip)
            {
                StartCoroutine(SyncActivateAttackIcon(player));
            }
        }
        else
        {
            AttackIconCanvas[player].enabled = false;
            activeText[player] = false;
        }
    }

    public void ResetBoard()
    {
        // Zero power pauses both bolts and marks neither player as having power.
        UpdateBoard(0, 0);
        UpdateBoard(1, 0);
    }

    void OnRegisterTile(EventData evt)
    {
        var tile                    = ((EventData<PowerMeterTileVisual>)evt).Value;

        // Tiles are placed by their own Player and Rank, so registration order does not matter.
        TileRefs[tile.Player, tile.Rank]      = tile;
    }

    private PowerMeterTileVisual GetTile(int player, int rank)
    {
       return TileRefs[player, rank];
    }

    private void UpdateBoard(int player, int power)
    {
        // blank stays true for ranks below power and is false from rank power upward: power 3
        // passes true to ranks 0 to 2 and false to ranks 3 to 7, power 0 passes false to all, and
        // power of Size or more passes true to all.
        bool blank = true;
        PowerMeterTileVisual tile;
          
        if (power == 0) { boltThrob[player].Pause = true; hasPower[player] = false; }
        else            { hasPower[player] = true; boltThrob[player].Pause = false; }

        // Hint visibility is refreshed only after the meter's activation coroutine has completed.
        if(active[player]) { UpdateAttackIconVisibility(player); }

        for (int i = 0; i < Size; i++)
        {
            if (i == power) { blank = false;}
   
            tile = GetTile(player, i);
            tile.Set(blank);
        }
    }

    void OnPowerMeterUpdated(EventData evt)
    {
        // Updates that arrive during the intro are dropped, not queued.
        if(inIntro)
        {
            return;
        }

        var data                    = ((PowerMeterEvent)evt).Meter;
        // Power is truncated to an int; a value of exactly 8 also sends a full-power rumble for
        // that player.
        var power                   = (int)data.Power;

        if(power == 8)
        {
            var rumbleEvent         = new RumbleEventData(data.PlayerIndex, RumblePreset.FullPower, 1);

            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, rumbleEvent);   
        }

        UpdateBoard(data.PlayerIndex, power);
    }
}
