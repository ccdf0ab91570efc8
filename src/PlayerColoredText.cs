/*
 * Colors a UI Text with its player's text color from PlayerManager; SetPlayerIndex runs Start
 * again to apply the new player's color.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerColoredText : MonoBehaviour
{
    public int PlayerIndex;

    void Start()
    {
        GetComponent<Text>().color = PlayerManager.Instance.GetPlayerData(PlayerIndex).Colors.Text;
    }

    public void SetPlayerIndex(int newIndex)
    {
        PlayerIndex = newIndex;
        Start();
    }
}
