/*
 * Singleton that holds references to the live game pieces. These are the two players' board data,
 * their power meters, the piece store, the selection grid, the score manager and the board, health
 * and meter visuals. Most arrive through registration events connected in Awake, and each is
 * cleared by its matching removal event. The two BoardRep components are created on this object
 * itself, the first time InitData runs. The class also keeps the random seed and forwards it to
 * the piece store. GetBoard and GetMeter look objects up by player index 0 or 1.
 */
using System;
using UnityEngine;

public class GameState : MonoBehaviour 
{
    public static GameState Instance;	

    [HideInInspector]
    public BoardRep p1GridData;

    [HideInInspector]
    public BoardRep p2GridData;

    [HideInInspector]
    public PlayerBoardVisual BoardVisual;

    [HideInInspector]
    public HealthBoardVisual HealthVisual;

    [HideInInspector]
    public PowerMeterVisual MeterVisual;
    
    [HideInInspector]
    public PowerMeter p1PowerMeter;

    [HideInInspector]
    public PowerMeter p2PowerMeter;

    [HideInInspector]
    public PieceStore pieceStore;

    [HideInInspector]
    public SelectionGridLogic selectionGrid;
    
    [HideInInspector]
    public ScoreManager scoreManager;

    /// <summary>
    /// Created only when this object becomes the instance, seeded from milliseconds since the Unix
    /// epoch. Start draws RandomSeed from it and then creates it again.
    /// </summary>
    private System.Random SeedGen;
    private ulong RandomSeed;

    private bool started;

    private void Awake()
    {
        bool inited = GGUtils.SetInstance(ref Instance, this);

        if (inited)
        {
            TimeSpan msTimeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
            // The millisecond count is far larger than int.MaxValue. The default unchecked cast
            // keeps only the low 32 bits, so a value of 2^32 + 100 becomes 100.
            ulong ms = (ulong)msTimeSpan.TotalMilliseconds;
            SeedGen = new System.Random((int)ms);
        }
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterAdded,    OnPowerMeterAdded);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterRemoved,  OnPowerMeterRemoved);

        EventSystem.Connect(Game.GameSession, GameEvents.Selection.SelectionGridAdded,  OnSelectionGridAdded);
        EventSystem.Connect(Game.GameSession, GameEvents.Selection.SelectionGridRemoved,  OnSelectionGridRemoved);

        EventSystem.Connect(Game.GameSession, GameEvents.Board.PieceStoreAdded,  OnPieceStoreAdded);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.PieceStoreRemoved,  OnPieceStoreRemoved);

        EventSystem.Connect(Game.GameSession, GameEvents.Board.RegisterBoardVisual, OnRegisterBoardVisual);

        EventSystem.Connect(Game.GameSession, GameEvents.Board.RegisterHealthVisual, OnRegisterHealthVisual);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.RegisterMeterVisual,  OnRegisterMeterVisual);

        InitData();
    }

    public void InitData()
    {
        // Awake sets started, so the call from Start takes this branch. That call resets the
        // player indices and clears both boards instead of adding more components.
        if (started)
        {
            p1GridData.PlayerIndex = 0;
            p2GridData.PlayerIndex = 1;
            
            p1GridData.Clear();
            p2GridData.Clear();
            return;
        }
        
        p1GridData = gameObject.AddComponent<BoardRep>();
        // Both boards get identical parameters, so player 0 and player 1 always start with the
        // same layout.
        p1GridData.SetParams(8, 8);

        p2GridData = gameObject.AddComponent<BoardRep>();
        p2GridData.SetParams(8, 8);
        
        started = true;
    }

	void Start ()
    {
        InitData();
        // Next(int.MaxValue) returns 0 to int.MaxValue - 1, so this seed always fits the
        // Convert.ToInt32 in SetSeed.
        RandomSeed = (ulong)SeedGen.Next(int.MaxValue);

        scoreManager = ScoreManager.Instance;

        TimeSpan msTimeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
        ulong ms = (ulong)msTimeSpan.TotalMilliseconds;
        SeedGen = new System.Random((int)ms);

    }

    void Update () 
    {
		
	}

    /// <summary>
    /// Convert.ToInt32 throws OverflowException for any seed above int.MaxValue. The store only
    /// receives the seed if it is already registered; offline, a store that registers later is not
    /// reseeded here.
    /// </summary>
    public void SetSeed(ulong seed)
    {
        RandomSeed = seed;

        if (pieceStore != null)
        {
            pieceStore.SetSeed(Convert.ToInt32(seed));
        }
    }

    public ulong GetSeed()
    {
        return RandomSeed;
    }

    void OnRegisterBoardVisual(EventData evt)
    {
        BoardVisual = (evt as EventData<PlayerBoardVisual>).Value;

    }

    void OnRegisterHealthVisual(EventData evt)
    {
        HealthVisual = (evt as EventData<HealthBoardVisual>).Value;
    }

    void OnRegisterMeterVisual(EventData evt)
    {
        MeterVisual = (evt as EventData<PowerMeterVisual>).Value;
    }

    void OnPowerMeterAdded(EventData evt)
    {
        // A direct cast, so any payload that is not a PowerMeterEvent throws InvalidCastException.
        // Meters with an index other than 0 or 1 are ignored.
        PowerMeterEvent e = (PowerMeterEvent)evt;

        if (e.Meter.PlayerIndex == 0)
        {
            p1PowerMeter = e.Meter;
        }

        if (e.Meter.PlayerIndex == 1)
        {
            p2PowerMeter = e.Meter;
        }
    }

    void OnPowerMeterRemoved(EventData evt)
    {
        PowerMeterEvent e = (PowerMeterEvent)evt;

        // Clears the slot by the removed meter's index, even if that slot now holds a different
        // meter.
        if (e.Meter.PlayerIndex == 0)
        {
            p1PowerMeter = null;
        }

        if (e.Meter.PlayerIndex == 1)
        {
            p2PowerMeter = null;
        }
    }

    void OnPieceStoreAdded(EventData evt)
    {
        PieceStoreEvent e = (PieceStoreEvent)evt;
        pieceStore = e.Store;
        // Online, both peers deal from the session's seed: ProceedOnEvent set it on the lobby's
        // GameState, which this scene's replaced.
        if (!NetManager.Instance.OfflineMode)
        {
            // The session seed is converted through ulong and then back to int inside SetSeed.
            SetSeed((ulong)NetBroker.Instance.SessionStartSeed);
        }
    }

    void OnPieceStoreRemoved(EventData evt)
    {
        // Clears the store without checking which store the event refers to.
        pieceStore = null;
    }

    void OnSelectionGridAdded(EventData evt)
    {
        SelectionGridEvent e = (SelectionGridEvent)evt;
        selectionGrid = (e.Grid);
    }

    void OnSelectionGridRemoved(EventData evt)
    {
        selectionGrid = null;
    }

    public void NewGame()
    {
        p1GridData.Clear();
        p2GridData.Clear();
    }

    public BoardRep GetBoard(int who)
    {
        if (who == 0) 
        {
            return p1GridData;
        }
        else if (who == 1)
        {
            return p2GridData;
        }
        // Indices other than 0 and 1 return null, and GetMeter does the same.
        return null;
    }

    public PowerMeter GetMeter(int who)
    {
        if (who == 0) 
        {
            return p1PowerMeter;
        }
        else if (who == 1)
        {
            return p2PowerMeter;
        }
        return null;
    }
}
