/*
 * Drives both players' board visuals from game-session events. It indexes registered tile visuals
 * by player and cell, animates line clears and win sweeps over them, and runs the robot tray
 * sequence. A player's tray progress is 8 minus the reported size, from 0 to 3. Each step removes
 * the previous tray, grabs the next one onto the arm and sets it down. Reaching 3 instead
 * dispatches the lose event and runs the end sequence. Tray timings and clips are indexed by tray
 * 0 to 2, so those arrays need at least three entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//================================
//This is where all board events displayed are derived, events like:
//
//* Displaying line clears
//* Updating tiles to show the correct prefab model
//* Triggering robot tray animation
//* Triggering camera events
//* Coordinating lose or win sequence
//================================
public class PlayerBoardVisual : MonoBehaviour
{
    public float lerpDuration = .2f;
    public float loseDuration = 1.5f;
    public float angryAnimationDuration = .8f;

    public Animator[] RobotAnim;
    public Transform[] ArmTarget;

    //holds device specific tray placement values
    public Transform[] p1Trays;
    public Transform[] p2Trays;

    //the spots where the trays are set on the arm
    public Transform[] p1TraysTargets;
    public Transform[] p2TraysTargets;

    //tray wind force
    public FlyAwayOnCollision[] FlyAway;

    /// <summary>
    /// NewTray waits removeDuration and then grabDuration before the grab, and EndSequence reuses
    /// removeDuration[2].
    /// </summary>
    public float[] removeDuration;
    public float[] grabDuration;
    public float[] setDuration;

    public Transform meterTransforms;

    //the tile refs for this board
    PlayerTileVisual[,,] TileRefs = new PlayerTileVisual[2, 8, 8];

    //keeps track of tray count
    int[] TrayCount = new int[2];

    //ref to sm
    SoundManager sm;

    //game over bool
    bool LoseEventSent;

    void Awake()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClearAnimation, ClearLine);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.RegisterTile, RegisterTile);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TileStateUpdate, TileStateUpdate);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, OnEnterLoseState);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.WinAnimation, OnWinAnimation);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTray, OnNextTray);
        EventSystem.Connect(Game.GameSession, GameEvents.Animation.HealthMeterIntro, OnIntro);
    }

    void OnIntro(EventData evt)
    {
        SoundManager.Instance.PlayOnce(SoundManager.Instance.HealthIntroClip, .6f, "SFX");

        Vector3 target = new Vector3(0f, 0f, 0f);
        float dur = 1.5f;

        Easing.EaseFunc easeFunc = Easing.QuadOut;

        StartCoroutine(Tween.LocalPos(meterTransforms, target, dur, easeFunc));
    }

    void Start()
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RegisterBoardVisual, new EventData<PlayerBoardVisual>(this));

        StartCoroutine(DelayedStart());

        sm = SoundManager.Instance;
        // Drops the health meter out of view; OnIntro later tweens it back to the origin over 1.5
        // s.
        meterTransforms.localPosition = new Vector3(0, -10, 0);
    }
    IEnumerator DelayedStart()
    {
        // In the menu camera state the first trays appear only after 2 s.
        bool inMenu = CinematicCamera.state == CinematicCamera.State.Menu;
        if (inMenu)
        {
            yield return new WaitForSeconds(2.0f);
        }

        SetTray(0, 8);
        SetTray(1, 8);
    }

    void UpdateMusicIntensity()
    {
        // Music follows whichever player has used more trays; counts of 1 and 2 give level 2.
        int maxCount = Mathf.Max(TrayCount[0], TrayCount[1]);
        sm.SetGameMusicLevel(maxCount, true);
    }

    void OnNextTray(EventData evt)
    {
        EventData<int, int> data = (EventData<int, int>)evt;
        int who = data.Value;
        int count = data.Value2;

        // Same formula as SetTray: a reported size of 6 stores 2 trays used.
        TrayCount[who] = 8 - (count);

        SetTray(who, count);
    }

    void SetTray(int player, int size)
    {
        // Size 8 gives 0, which starts the robot and brings tray 0 with nothing to remove. Size 7
        // gives 1, removing tray 0 and bringing tray 1. Size 5 gives 3, removing tray 2 and ending
        // the match instead of bringing a new tray.
        int current = 8 - size;

        if(current == 0)
        {
            RobotAnim[player].SetTrigger("ExitIdle");
            RobotAnim[player].SetTrigger("Start");
        } 
        else
        {
            StartCoroutine(RemoveTray(player, current - 1));
        }

        if(current == 3)
        {
            // LoseEventSent is set by this component's own EnterLoseState handler. The event goes
            // out only if none has been received, but the end sequence starts either way.
            if (!LoseEventSent)
            {
                PlayerEvent sendPlayerNumber = new PlayerEvent(player);
                EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.EnterLoseState, sendPlayerNumber);
            }

            StartCoroutine(EndSequence(player));
        } 
        else
        {
            StartCoroutine(NewTray(player, current));
        }



    }

    //SEQUENCES
    IEnumerator RemoveTray(int player, int current)
    {
        // current is the tray being removed, 0 to 2, and picks the clips and the trigger, so tray
        // 0 fires Remove1.
        sm.PlayOnce(sm.AngryAnimation_Clip[current], "SFX");

        RobotAnim[player].SetTrigger("ExitIdle");
        RobotAnim[player].SetTrigger("Remove" + (current + 1));

        if (current == 2 || current == 1)
        {
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RobotArmParticlesTrigger, new EventData<int>(player));
        }

        yield return new WaitForSeconds(angryAnimationDuration);

        sm.PlayOnce(sm.RemoveTrayAnimation_Clip[current], "SFX");
        // Tray 1 waits .85 s before the wind hit; the others wait .6 s.
        if (current != 1)
        {
            yield return new WaitForSeconds(.6f);
        }
        else
        {
            yield return new WaitForSeconds(.85f);
        }

        FlyAway[player].TriggerHit();

        // Removing the last tray ends the game audio.
        if(current == 2)
        {
            SoundManager.Instance.EndGame();
        }

        UpdateMusicIntensity();
    }

    IEnumerator NewTray(int player, int current)
    {
        Transform[] tray;
        Transform parent;
        if (player == 0)
        {
            tray = p1Trays;
            parent = p1TraysTargets[current];
        }
        else
        {
            tray = p2Trays;
            parent = p2TraysTargets[current];
        }

        yield return new WaitForSeconds(removeDuration[current]);
        yield return new WaitForSeconds(grabDuration[current]);

        sm.PlayOnce(sm.GrabTrayAnimation_Clip[current], "SFX");

        StartCoroutine(LerpToParent(tray[current], ArmTarget[player]));
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.GrabTray, new EventData<int, int>(player, current));

        // The grab lerp runs during this wait, and the final lerp takes lerpDuration, so the tray
        // settles setDuration after the grab.
        yield return new WaitForSeconds(setDuration[current] - lerpDuration);

        sm.PlayOnce(sm.PlaceTrayAnimation_Clip[current], "SFX");

		if (current != 0)
			sm.TriggerGameMusic();

        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.TrayIsSet, new EventData<int, int>(player, current));
        
        if (current > 0)
        {
            // Hides the previous tray far below its parent, at local y -100.
            tray[current - 1].localPosition = new Vector3(0, -100, 0);
        }

        yield return StartCoroutine(LerpToParent(tray[current], parent));
    }

    IEnumerator EndSequence(int loser)
    {
        // The winner is whichever of the two players did not lose.
        int winner = 0;
        if(winner == loser)
        {
            winner = 1;
        }

        // Starting .6 s early means the clip plus the .6 s wait after it ends removeDuration[2]
        // after this sequence begins.
        yield return new WaitForSeconds(removeDuration[2] - .6f);

        sm.PlayOnce(sm.LoseAnimation_Clip, "SFX");
        yield return new WaitForSeconds(.6f);
        yield return new WaitForSeconds(loseDuration);

        // Slides the meter further down, to y -20, over 2 s.
        StartCoroutine(Tween.LocalPos(meterTransforms, new Vector3(0f, -20f, 0f), 2.0f, null));

        RobotAnim[winner].SetTrigger("ExitIdle");
        RobotAnim[winner].SetTrigger("Win");

        yield return new WaitForSeconds(.15f);
        CameraTriggerData camTriggerData;
        if (winner == 0)
        {
            camTriggerData = new CameraTriggerData(CinematicCamera.State.P1, false);
        }
        else
        {
            camTriggerData = new CameraTriggerData(CinematicCamera.State.P2, false);
        }
        
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Camera.Trigger, camTriggerData);
        yield return new WaitForSeconds(.3f);
        sm.PlayOnce(sm.WinAnimation_Clip, "SFX");
   
    }

    IEnumerator LerpToParent(Transform child, Transform parent)
    {
        float dur = lerpDuration;

        // set new parent beforehand, easing only plays `to` position
        child.transform.parent = parent;

        // Position and rotation tween together over the same duration. Waiting only on the
        // rotation resumes the caller once both are done.
        StartCoroutine(Tween.LocalPos(child, Vector3.zero, dur, null));
        yield return StartCoroutine(Tween.LocalRotate(child, new Quaternion(0f, 0f, 0f, 1f), dur, null));
    }



    //HELPER FUNCTIONS

    public Vector2 GetTileWorldPosition(int player, int x, int y)
    {
        return GetTileRef(player, x, y).GetWorldPosition();
    }
    public float GetTileScale()
    {
        // Uses player 0's tile at (0,0) as the scale for every tile, so that tile must be
        // registered before this is called.
        return GetTileRef(0, 0, 0).GetScale();
    }

    void TileStateUpdate(EventData evt)
    {
        TileData data = (TileData)evt;
        PlayerTileVisual tile = GetTileRef(data.Player, data.Position);

        // A position outside the current board width kills the tile instead of updating it; with
        // width 6, an x or y of 6 or 7 is killed. The lookup above still needs the position to lie
        // inside the 8 by 8 index.
        if(data.BoardWidth <= data.Position.y || data.BoardWidth <= data.Position.x)
        {
            tile.Kill();
            return;
        }

        tile.SetState(data.State, data.Animate);
    }

    void RegisterTile(EventData evt)
    {
        EventData<PlayerTileVisual, TileData> data = (EventData<PlayerTileVisual,TileData>)evt;
        PlayerTileVisual newRef = data.Value;
        TileData newTileData = data.Value2;

        SetTileRef(newTileData.Player, newTileData.Position, newRef);
    }

    //////////////////
    //helper functions
    //////////////////

    void SetTileRef(int player, Integer2 pos, PlayerTileVisual tile)
    {
        // TileRefs is indexed by player 0 or 1, x 0 to 7 and y 0 to 7. Registering the same cell
        // again replaces the earlier visual.
        TileRefs[player, pos.x, pos.y] = tile;
    }

    PlayerTileVisual GetTileRef(int player, Integer2 pos)
    {
        return TileRefs[player, pos.x, pos.y];
    }

    PlayerTileVisual GetTileRef(int player, int x, int y)
    {
        return TileRefs[player, x, y];
    }

    void ClearLine(EventData evt)
    {
        EventData<bool, int, int> clearRowEvent = (EventData<bool, int, int>)evt;
        StartCoroutine(ClearLineAnim(clearRowEvent.Value, clearRowEvent.Value2, clearRowEvent.Value3));
    }

    IEnumerator ClearLineAnim(bool isRow, int line, int player)
    {
        float clearRate = .26f;
        float waitTime = .04f;

        // Both coordinates start at line. A row keeps y and sweeps x; a column keeps x and sweeps
        // y from 0 to 7.
        Integer2 pos = new Integer2(line, line);

        PlayerTileVisual tile;
        for (int i = 0; i < 8; ++i)
        {
            if (isRow)
            {
                // Player 0's rows sweep x from 7 down to 0, and player 1's from 0 up. Eight tiles
                // .04 s apart make a sweep of about .32 s.
                pos.x = 7 - i;
                if(player == 1)
                {
                    pos.x = i;
                }
            }
            else
            {
                pos.y = i;
            }

            tile = GetTileRef(player, pos);
            StartCoroutine(tile.ClearAnimation(clearRate));

            yield return new WaitForSeconds(waitTime);
        }
    }

    void OnEnterLoseState(EventData evt)
    {
        LoseEventSent = true;
    }

    Vector3 GetExplosionVelocity(Rigidbody2D rb, int player)
    {
        float explosionPower = 5;
        // The centre is tile (3,3) jittered up to 2 units in x and y. The velocity points from it
        // to the body and has length 5.
        Vector3 explosionPosition = GetTileRef(player, 3, 3).GetWorldPosition();

        explosionPosition += new Vector3(Random.Range(-2f,2f), Random.Range(-2f, 2f), 0.0f);

        Vector3 velocity = (rb.transform.position - explosionPosition).normalized;

        // Normalizing a zero vector yields zero, so a body exactly at the centre is sent straight
        // up.
        if(velocity == Vector3.zero)
        {
            velocity = new Vector3(0, 1, 0);
        }

        velocity *= explosionPower;

        return velocity;
    }


    void OnWinAnimation(EventData evt)
    {
        EventData<int> data = (EventData<int>)evt;

        StartCoroutine(WinAnim(data.Value));
    }

    IEnumerator WinAnim(int player)
    {
        float wait = .12f;

        // This loop has no exit. Each pass staggers rows 0 to 7, then columns 7 to 0, .12 s apart.
        // It then fires all rows at once and all columns at once, waiting .84 s after each.
        while (true)
        {
            for (int i = 0; i < 8; ++i)
            {
                StartCoroutine(ClearLineAnim(true, i, player));
                yield return new WaitForSeconds(wait);
            }

            for (int i = 7; i >= 0; --i)
            {
                StartCoroutine(ClearLineAnim(false, i, player));
                yield return new WaitForSeconds(wait);
            }

            for (int i = 0; i < 8; ++i)
            {
                StartCoroutine(ClearLineAnim(true, i, player));
            }

            yield return new WaitForSeconds(wait * 7);

            for (int i = 0; i < 8; ++i)
            {
                StartCoroutine(ClearLineAnim(false, i, player));
            }

            yield return new WaitForSeconds(wait * 7);
        }
    }
}
