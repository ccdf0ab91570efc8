/*
 * Fills in the results screen each time its menu is pushed. It colours the P1 and P2 texts by
 * player index and colours and names the title after the winner. It then writes each player's
 * total lines and multiclears. It also raises a flag that makes Update rewrite both total scores
 * every frame from then on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSetResultsText : MonoBehaviour
{
    public Text TitleText;
    public Text[] P1Color;
    public Text[] P2Color;

    public Text P1LinesData;
    public Text P1MultiData;
    public Text P1ScoreData;
    public Text P2LinesData;
    public Text P2MultiData;
    public Text P2ScoreData;

    /// <summary>
    /// False until the first push and never cleared after it.
    /// </summary>
    bool UpdateScore;

    void Update()
    {
        if (UpdateScore)
        {
            ScoreManager sm = ScoreManager.Instance;
            // Rewritten every frame, so score changes made after the push still show here.
            P1ScoreData.text = string.Empty + sm.GetTotalScore(0) + " pts";
            P2ScoreData.text = string.Empty + sm.GetTotalScore(1) + " pts";
        }
    }

    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnPush);
    }

    void OnPush(EventData e)
    {
        // Grab text, set to players
        for (int i = 0; i < P1Color.Length; ++i)
        {
            // Texts without a PlayerColoredText keep their own colour.
            PlayerColoredText pct = P1Color[i].gameObject.GetComponent<PlayerColoredText>();
            if (pct != null)
                pct.SetPlayerIndex(0);
        }

        // Grab text, set to players
        for (int i = 0; i < P2Color.Length; ++i)
        {
            PlayerColoredText pct = P2Color[i].gameObject.GetComponent<PlayerColoredText>();
            if (pct != null)
                pct.SetPlayerIndex(1);
        }

        ScoreManager sm = ScoreManager.Instance;
        // The winner index drives both the title colour and the name shown in it.
        int winnerIndex = sm.GetWinner();

        PlayerColoredText titleColor = TitleText.gameObject.GetComponent<PlayerColoredText>();
        if (titleColor != null)
            titleColor.SetPlayerIndex(winnerIndex);
        TitleText.text = sm.GetPlayerName(winnerIndex) + " Wins!";

        P1LinesData.text = string.Empty + sm.GetTotalLines(0);
        P1MultiData.text = string.Empty + sm.GetTotalMulticlears(0);
        P2LinesData.text = string.Empty + sm.GetTotalLines(1);
        P2MultiData.text = string.Empty + sm.GetTotalMulticlears(1);

        UpdateScore = true; // Update dirty flag
    }
}
