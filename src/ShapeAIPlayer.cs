using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the AI strategies: Step plans moves into CommandQueue, which the AIInput on the same
/// object pops and plays; the board's replies come back through Placement. The settings come from
/// the profile AIProfileConfig sends with LoadProfile.
/// </summary>
public abstract class ShapeAIPlayer : MonoBehaviour
{
    public ShapeAISettings Settings = new ShapeAISettings();
    public float lowerBound = 0.5f;
    public float upperBound = 1;
    public int GuessesPerUpdate = 20;

    protected List<SAIMsg> CommandQueue = new List<SAIMsg>();
    protected CORandom rng = CORandom.NewEngine();
    protected AIInput InputInterface;

    // The piece last planned with, as it will be held after its rotations.
    protected RegionData LastItem;
    protected int LastxAt;
    protected int LastyAt;

    protected int temporaryAtkThresh = 5;
    protected int currDelay;

    protected BoardRep MyBoard
    {
        get { return GameState.Instance.GetBoard(InputInterface.PlayerIndex); }
    }

    protected BoardRep OppBoard
    {
        get { return GameState.Instance.GetBoard(1 - InputInterface.PlayerIndex); }
    }

    protected virtual void Awake()
    {
        InputInterface = GetComponent<AIInput>();
        EventSystem.Connect(Game.GameSession, GameEvents.AI.LoadProfile, OnLoadProfile);
    }

    void OnLoadProfile(EventData evt)
    {
        ShapeAIProfile profile = ((EventData<ShapeAIProfile>)evt).Value;
        Settings = profile.Settings;
        lowerBound = profile.lowerBound;
        upperBound = profile.upperBound;
        GuessesPerUpdate = profile.GuessesPerUpdate;
        temporaryAtkThresh = Settings.AttackThreshold;
    }

    /// <summary>
    /// Plans the next move into CommandQueue; with skipSelection it plans with the piece already
    /// held (LastItem) instead of picking one from the tray.
    /// </summary>
    public abstract bool Step(bool skipSelection = false);

    /// <summary>
    /// The result of the last move: a failure keeps the held piece for the next plan. Either way
    /// the rest of the plan is dropped.
    /// </summary>
    public virtual void Placement(bool success = false)
    {
        CommandQueue.Clear();
    }

    /// <summary>
    /// Plans again for the held piece; true once a new plan is queued or no move is left.
    /// </summary>
    public virtual bool NewPlacement()
    {
        Step(true);
        return CommandQueue.Count != 0 || Locked();
    }

    public virtual bool Locked()
    {
        return false;
    }

    public SAIMsg PopCommand()
    {
        if(CommandQueue.Count == 0)
        {
            return null;
        }
        SAIMsg cmd = CommandQueue[0];
        CommandQueue.RemoveAt(0);
        return cmd;
    }

    public void Clear()
    {
        CommandQueue.Clear();
    }
}
