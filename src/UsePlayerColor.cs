/*
 * Tints this object's SpriteRenderer, if it has one, once at start with the text colour of player
 * PlayerIndex.
 */
using UnityEngine;

public class UsePlayerColor : MonoBehaviour
{
    public int PlayerIndex;

    void Start()
    {
        SpriteRenderer thisSprite = GetComponent<SpriteRenderer>();
        if(thisSprite != null)
        {
            thisSprite.color = PlayerManager.Instance.GetPlayerData(PlayerIndex).Colors.Text;
        }
    }

    void Update()
    {
        
    }
}
