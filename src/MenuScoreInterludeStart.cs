/*
 * Handles the interlude start for a round result. A null score is only forwarded to each listed
 * menu. Otherwise each menu's MenuMoveOnPushPop children are shifted to one side according to the
 * player index and their first intermediary position is mirrored for player 0. The event is then
 * forwarded and "Menu Intermediary 1" is pushed onto the "Interlude" stack.
 */
using UnityEngine;

[System.Serializable]
public class MenuAdjustments
{
    public GameObject Menu;
    public Vector3 MiddleOffset;
}

public class MenuScoreInterludeStart : MonoBehaviour
{
    public MenuAdjustments[] MenusToUpdate;

    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.StartInterlude, OnStartInterlude);
        Debug.Log(gameObject.name);
    }

    void OnStartInterlude(EventData e)
    {
        EventData<Score> input = e as EventData<Score>;

        if (input.Value == null)
        {
            for (int i = 0; i < MenusToUpdate.Length; ++i)
            {
                MenuAdjustments adjust = MenusToUpdate[i];
                EventSystem.DispatchEvent(adjust.Menu, MenuEvents.StartInterlude, new EventData<Score>(input.Value));
            }
            return;
        }

        bool player0 = (input.Value.PlayerIndex == 0);
        for (int i = 0; i < MenusToUpdate.Length; ++i)
        {
            Vector3 offset = Vector3.zero;

            // Player 0 shifts by +MiddleOffset and any other index by -MiddleOffset, and only x is
            // used: MiddleOffset (4,2,0) gives x 4 or -4.
            if (player0)
                offset += MenusToUpdate[i].MiddleOffset;
            else
                offset -= MenusToUpdate[i].MiddleOffset;

            foreach (var menuPP in MenusToUpdate[i].Menu.GetComponentsInChildren<MenuMoveOnPushPop>())
            {
                // InactiveLocation, ActiveLocation and the current local position all get the same
                // x, so the menu starts and lands in the same column.
                menuPP.InactiveLocation.x = offset.x;
                menuPP.transform.localPosition = new Vector3(offset.x, menuPP.transform.localPosition.y, menuPP.transform.localPosition.z);

                menuPP.ActiveLocation.x = offset.x;
                // Passing player0 mirrors entry 0 for player 0 and restores its cached position
                // for other players.
                menuPP.FlipPosition(player0, 0);
            }

            EventSystem.DispatchEvent(MenusToUpdate[i].Menu, MenuEvents.StartInterlude, new EventData<Score>(input.Value));
        }

        MenuStackSystem stack = StackMenuGlobalRegistry.GetMenuStack("Interlude");
        stack.PushCommand("Menu Intermediary 1");
    }
}
