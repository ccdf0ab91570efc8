/*
 * When its menu is pushed, works out the winner's clear bonus from round lines and multiclears,
 * shows the breakdown, adds the bonus to the winner's score and shows the new total.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSetScoreTextBack : MonoBehaviour
{
    public Text LinesClearedText;
    public int LinesClearedValue;

    public Text MulticlearsText;
    public int MulticlearsValue;

    public Text ClearBonusText;

    public Text TotalScore;

    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnStartInterlude);
    }

    void OnStartInterlude(EventData e)
    {
        ScoreManager sm = ScoreManager.Instance;
        int winner = sm.GetWinner();

        int lines = sm.GetRoundLines(winner);
        int multis = sm.GetRoundMulticlears(winner);
        // For example, 12 lines at 10 and 3 multiclears at 50 give 120 + 150 = 270.
        int total = (lines * LinesClearedValue) + (multis * MulticlearsValue);

        LinesClearedText.text = string.Empty + lines + " lines";
        MulticlearsText.text = string.Empty + multis + " multiclears";
        ClearBonusText.text = "+" + total;

        sm.AddScore(winner, total, false);

        // This is read after AddScore, so the total includes this bonus; each push adds the bonus
        // again.
        TotalScore.text = sm.GetTotalScore(winner) + " pts";
    }
}
