/*
 * Follows one player's board from UpdateInertState events and keeps an alert level and an on flag
 * for it, ignoring events for other player indices. Another player's loss clears the flag.
 * AlertAnim pulses a sprite between the level's color and its start color while the flag stays
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameboardAlerts : MonoBehaviour
{
    public SpriteRenderer Border;
    public Color[] AlertColor;
    public float[] AlertRate;
    public int PlayerIndex;

    private int AlertLevel;
    private bool AlertOn;

    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.UpdateInertState, this.OnUpdateInertState);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, this.OnEnterLoseState);
    }

    private void OnDisable()
    {
        EventSystem.Disconnect(Game.GameSession, GameEvents.Board.UpdateInertState, this.OnUpdateInertState);
        EventSystem.Disconnect(Game.GameSession, GameEvents.Player.EnterLoseState, this.OnEnterLoseState);
    }

    void OnEnterLoseState(EventData evt)
    {
        int i = (evt as PlayerEvent).playerIndex;
        if (i != PlayerIndex)
            AlertOn = false;
    }

    /// <summary>
    /// Counts how many of the thresholds 2N, 2(N-1), ..., 2 (N = AlertColor.Length) are at least
    /// rowsRemaining and subtracts that count from N. With N 3, 5 rows give 2, 1 row gives 0, and 7
    /// rows give N, which is returned as -1 for no alert.
    /// </summary>
    int CalculateAlertLevel(int rowsRemaining)
    {
        int level = AlertColor.Length;
        for (int i = 0; i < AlertColor.Length; i++)
        {
            if (rowsRemaining <= (AlertColor.Length - i) * 2)
                level--;
        }

        if (level == AlertColor.Length)
            return -1;

        return level;
    }

    private void OnUpdateInertState(EventData evt)
    {
        PlayerInertUpdateEvent ev = (evt as PlayerInertUpdateEvent);
        if (ev.playerIndex != PlayerIndex) return;

        // When inert plus hurt reaches 16, the flag and the border are switched off and no level
        // is worked out.
        if (ev.inert + ev.hurt == 16)
        {
            AlertOn = false;
            if (Border != null)
                Border.enabled = false;
            return;
        }
        AlertLevel = CalculateAlertLevel(16 - ev.inert - ev.hurt);

        if (AlertLevel == -1)
        {
            AlertOn = false;
            return;
        }
        if (AlertOn == true) return;
    }

    IEnumerator AlertAnim(SpriteRenderer sprite, Color startColor)
    {
        float dur = 0;

        AlertOn = true;
        while (AlertOn)
        {
            // Color and rate are read again each cycle, so a level change shows on the next pulse;
            // AlertLevel must not be -1 here.
            Color alertColor = AlertColor[AlertLevel];
            dur = AlertRate[AlertLevel];

            yield return StartCoroutine(Tween.Color(sprite, alertColor, dur, Easing.QuadInOut));
            yield return StartCoroutine(Tween.Color(sprite, startColor, dur * 0.5f));
        }
        yield return StartCoroutine(Tween.Color(sprite, startColor, dur * 0.5f));
    }
}
