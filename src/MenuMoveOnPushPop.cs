/*
 * Tweens this menu between InactiveLocation, ActiveLocation and optional intermediary positions as
 * stack events arrive. A push moves it to the active position and a pop to the inactive one, while
 * PushedDown and PoppedUp step a depth counter that picks an IntermediaryLocations entry. Each
 * move stores the current position as its source and sets a curve, delay and speed. SetTTotal
 * turns distance and speed into a duration, which Update plays out in unscaled time before it
 * dispatches MenuFinishedMovement.
 */
using UnityEngine;
using System;

[Serializable]
public class MenuLocation
{
    /// <summary>
    /// An entry with IndexActive false leaves the menu where it is when its depth is reached.
    /// </summary>
    public bool IndexActive = false;
    public AnimationCurve MoveCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public Vector3 Position;
    public float Velocity = 1.0f;
    public float ActionDelay = 0;
    [HideInInspector] public Vector3 posPrevious_;
    [HideInInspector] public bool posSet_;
}

public class MenuMoveOnPushPop : MonoBehaviour
{
    public Vector3 ActiveLocation;
    public Vector3 InactiveLocation;

    public AnimationCurve MoveCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float Velocity = 1.0f;
    public float ActionDelay = 0;

    public MenuLocation[] IntermediaryLocations;

    int pushDepth_ = 0;
    Vector3 desto_;
    Vector3 source_;
    AnimationCurve tCurve_;
    /// <summary>
    /// tVal_ runs from minus the delay up to tTotal_; when the two are equal, no move is in
    /// progress.
    /// </summary>
    float tVal_;
    private float tTotal_ = 1.0f;
    float actionDelay_;
    bool played;

	void Start ()
    {
        EventSystem.Connect(gameObject, MenuEvents.PopMenu, OnPop);
	    EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnPush);
        EventSystem.Connect(gameObject, MenuEvents.PushedDown, OnPushedDown);
        EventSystem.Connect(gameObject, MenuEvents.PoppoedUp, OnPoppedUp);

        gameObject.transform.position = InactiveLocation;
        desto_ = InactiveLocation;
        tCurve_ = MoveCurve;
        tVal_ = tTotal_;
        actionDelay_ = ActionDelay;
    }

    public void ManuallySetActiveDesto(Vector3 newDesto)
    {
        desto_ = newDesto;
    }

    /// <summary>
    /// Mirrors an entry's x about zero, always starting from the cached original, so repeated true
    /// calls keep it mirrored rather than toggling it: (3,1,0) becomes (-3,1,0) and stays so until
    /// a false call restores (3,1,0). An index past the end is ignored.
    /// </summary>
    public void FlipPosition(bool isAltered, int index)
    {
        if (index >= IntermediaryLocations.Length)
            return;

        if (isAltered)
        {
            if (!IntermediaryLocations[index].posSet_)
            {
                IntermediaryLocations[index].posPrevious_ = IntermediaryLocations[index].Position;
                IntermediaryLocations[index].posSet_ = true;
            }

            Vector3 pos = IntermediaryLocations[index].posPrevious_;
            IntermediaryLocations[index].Position = new Vector3(-pos.x, pos.y, pos.z);
        }
        else
        {
            if (IntermediaryLocations[index].posSet_)
            {
                IntermediaryLocations[index].Position = IntermediaryLocations[index].posPrevious_;
                IntermediaryLocations[index].posSet_ = false;
            }
        }
    }

    void OnPop(EventData e)
    {
        pushDepth_ = 0;
        desto_ = InactiveLocation;
        source_ = gameObject.transform.position;
        tCurve_ = MoveCurve;
        actionDelay_ = ActionDelay;
        SetTTotal(desto_, Velocity);
    }

    void OnPush(EventData e)
    {
        desto_ = ActiveLocation;
        source_ = gameObject.transform.position;
        tCurve_ = MoveCurve;
        actionDelay_ = ActionDelay;
        SetTTotal(desto_, Velocity);
    }

    void OnPushedDown(EventData e)
    {
        ++pushDepth_;

        // Depth 1 uses entry 0, depth 2 uses entry 1 and so on; depths past the array leave the
        // menu in place.
        if (pushDepth_ - 1 < IntermediaryLocations.Length)
        {
            if (IntermediaryLocations[pushDepth_-1].IndexActive)
            {
                var loc = IntermediaryLocations[pushDepth_ - 1];
                desto_ = loc.Position;
                source_ = gameObject.transform.position;
                tCurve_ = loc.MoveCurve;
                actionDelay_ = loc.ActionDelay;
                SetTTotal(desto_, loc.Velocity);
            }
        }
    }

    void OnPoppedUp(EventData e)
    {
        // From depth 1 the menu returns to ActiveLocation with entry 0's timing. From depth d of 2
        // or more it moves to entry d-2's position with that entry's curve and delay but entry
        // d-1's speed. When d-1 reaches or passes the array length, it goes to InactiveLocation.
        if (pushDepth_ - 1 < IntermediaryLocations.Length)
        {
            if (pushDepth_ - 2 < 0)
            {
                if (IntermediaryLocations.Length != 0 &&
                    pushDepth_ - 1 <= IntermediaryLocations.Length && pushDepth_ - 1 >= 0)
                {
                    desto_ = ActiveLocation;
                    source_ = gameObject.transform.position;
                    tCurve_ = IntermediaryLocations[pushDepth_ - 1].MoveCurve;
                    actionDelay_ = IntermediaryLocations[pushDepth_ - 1].ActionDelay;
                    SetTTotal(desto_, IntermediaryLocations[pushDepth_ - 1].Velocity);
                }
            }
            else if (IntermediaryLocations[pushDepth_-2].IndexActive)
            {
                var loc = IntermediaryLocations[pushDepth_ - 2];
                desto_ = loc.Position;
                source_ = gameObject.transform.position;
                tCurve_ = loc.MoveCurve;
                actionDelay_ = loc.ActionDelay;
                SetTTotal(desto_, IntermediaryLocations[pushDepth_ - 1].Velocity);
            }
        }
        else
        {
            desto_ = InactiveLocation;
            source_ = gameObject.transform.position;
            tCurve_ = MoveCurve;
            actionDelay_ = ActionDelay;
            SetTTotal(desto_, Velocity);
        }
        --pushDepth_;
    }

    /// <summary>
    /// The duration is distance over speed, so 6 units at velocity 12 gives 0.5 s, measured from
    /// the position each caller has just stored in source_.
    /// </summary>
    void SetTTotal(Vector3 Desto, float vel)
    {
        float dist = Vector3.Distance(transform.position, Desto);
        tTotal_ = dist / vel;
        if (actionDelay_ != 0.0f)
        {
            tVal_ = -actionDelay_;
        }
        else
        {
            tVal_ = 0.0f;
        }
    }

	void Update ()
    {
	    // While idle, this also re-arms the entry sound for the next move.
	    if (tVal_ == tTotal_)
        {
            played = false;
            return;
        }

        tVal_ += UnityEngine.Time.unscaledDeltaTime;
        if (tVal_ >= tTotal_)
        {
            tVal_ = tTotal_;
            // This runs only on the frame tVal_ crosses tTotal_; after that, the early return
            // above stops repeats.
            EventSystem.DispatchEvent(gameObject, MenuEvents.MenuFinishedMovement, null);
        }

        if (tVal_ < 0)
            return;

        // The entry sound plays once per move, within the last 0.2 s, and only for moves toward
        // ActiveLocation.
        if (tVal_ >= tTotal_ - 0.2f)
        {
            if (!played)
            {
                if (desto_ == ActiveLocation) { 
                    played = true;
                    SoundManager.Instance.PlayButtonEnter();
                }
            }
        }

        // A zero-distance move has a zero duration, so t is 0/0, NaN, and the frame is skipped.
        float t = tVal_ / tTotal_;
        if (float.IsNaN(t))
            return;

        float fastT = tCurve_.Evaluate(t);
        if (float.IsNaN(fastT))
            return;

        gameObject.transform.position = Vector3.LerpUnclamped(source_, desto_, fastT);
    }
}
