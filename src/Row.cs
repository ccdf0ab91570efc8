/*
 * Plays a particle sweep along one board row or column when that line is cleared for its player.
 * Rank comes from the attached grid tile's coordinate, and clear events are matched against it.
 * NextTray events give the tray number, which shortens the sweep and, for player 0's rows, shifts
 * where it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldGrids;

public class RowFeedback : MonoBehaviour
{
    public int PlayerIndex;
    public bool IsColumn;
    public Transform ParticleTransform;
    public ParticleSystem Trail;
    public ParticleSystem Sparkles;
    public Transform DefaultPos;
    private int Tray;
    private int Rank = 1;

    private void Awake()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.RowsCleared, OnRowsCleared);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTray, OnNextTray);
        Sparkles.Stop();
        Trail.Stop();
    }

    private void OnNextTray(EventData evt)
    {
        EventData<int, int> eventData = (EventData<int, int>)evt;
        int playerIndex = eventData.Value;
        int traySize = eventData.Value2;
        if (PlayerIndex != playerIndex)
            return;
        // The event carries 8 minus the tray count, so this restores the count, e.g. size 7 gives
        // tray 1.
        Tray = 8 - traySize;
    }

    private void Start()
    {
        // The particle's starting position is saved once so every sweep can restart from it after
        // the tween has moved it.
        DefaultPos.position = ParticleTransform.position;
        if (IsColumn)
            Rank = (int)GetComponent<WorldGridTile>().GridCoord.x;
        else
            Rank = (int)GetComponent<WorldGridTile>().GridCoord.y;
    }

    private void OnRowsCleared(EventData evt)
    {
        PlayerRowsClearedEvent clearedEvent = evt as PlayerRowsClearedEvent;
        if (clearedEvent.playerIndex != PlayerIndex)
            return;
        if (IsColumn)
        {
            foreach (int col in clearedEvent.cols)
            {
                if (col == Rank)
                    this.StartCoroutine(ClearLineParticles(true, clearedEvent.wastedPower));
            }
        }
        else
        {
            foreach (int row in clearedEvent.rows)
            {
                if (row == Rank)
                    this.StartCoroutine(ClearLineParticles(false, clearedEvent.wastedPower));
            }
        }
    }

    private IEnumerator ClearLineParticles(bool isCol, bool wastedPower)
    {
        // The sweep shortens 0.5 per tray, e.g. tray 2 gives 4.2.
        float dist = 5.2f - Tray * 0.5f;
        Vector3 end;
        Vector3 pos = DefaultPos.position;
        if (PlayerIndex == 0 && !isCol)
            pos.x -= Tray * 0.5f;
        ParticleTransform.transform.position = pos;
        // Columns sweep along +z; rows sweep +x for player 1 and −x for any other player.
        if (isCol)
            end = new Vector3(0f, 0f, dist) + pos;
        else if (PlayerIndex == 1)
            end = new Vector3(dist, 0f, 0f) + pos;
        else
            end = new Vector3(-dist, 0f, 0f) + pos;
        Sparkles.Play();
        // Sparkles always play, but the trail is left out when the clear wasted power.
        if (!wastedPower)
            Trail.Play();
        float dur = 0.5f;
        // Waits for the half-second move to finish before stopping both particle systems.
        yield return StartCoroutine(Tween.Pos(ParticleTransform, end, dur));
        Sparkles.Stop();
        Trail.Stop();
    }

    private Vector3 GetEndPos(Int2 pos)
    {
        if (IsColumn)
            return new Vector3(0f, 0f, pos.Y);
        return new Vector3(pos.X, 0f, 0f);
    }
}

/// <summary>
/// Event payload naming a player's line and whether it is a column; PlayerGrid sends it with All
/// left false.
/// </summary>
public class RowEvent : EventData
{
    public bool All;
    public bool IsCol;
    public Int2 Pos;
    public int Player;

    public RowEvent(int player, bool isCol, Int2 pos, bool all = false)
    {
        Player = player;
        All = all;
        IsCol = isCol;
        Pos = pos;
    }
}
