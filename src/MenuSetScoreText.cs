/*
 * When a player enters the lose state on the game session, this waits ActionDelay seconds of
 * scaled time and then adds the winner's round bonus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuSetScoreText : MonoBehaviour
{
    public Text RoundWonText;
    public int RoundWonValue;

    public Text TimeText;
    public int TimeValue;

    public Text TrayText;
    public int TrayValue;

    int count = 0;

    public float ActionDelay = 5.0f;

    void Start()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, OnStartInterlude);
    }

    void OnStartInterlude(EventData e)
    {
        StartCoroutine(InterludeActions());
    }

    IEnumerator InterludeActions()
    {
        yield return new WaitForSeconds(ActionDelay);

        ScoreManager scoreMan = ScoreManager.Instance;
        int winner = scoreMan.GetWinner();

        float matchTime = scoreMan.GetRoundTime();
        // The time bonus counts down from 600 seconds, so a 450 s round with TimeValue 2 gives
        // (600-450)*2 = 300, and rounds of 600 s or more give 0.
        float timeBonus = (600.0f - matchTime) * TimeValue;
        if (timeBonus < 0.0f)
            timeBonus = 0.0f;

        int secs = (int)(matchTime % 60.0f);
        string seconds = string.Empty;
        if (secs < 10)
            seconds += "0" + secs;
        else
            seconds += secs;

        // The int cast truncates any fractional bonus before RoundWonValue is added.
        scoreMan.AddScore(winner, (int)timeBonus + RoundWonValue, true);
    }
}
