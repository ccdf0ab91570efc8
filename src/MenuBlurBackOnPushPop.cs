/*
 * Turns camera blur on when this menu is pushed and off when it is popped, by sending a bool
 * SetBlur event to the game session object.
 */
using UnityEngine;

public class MenuBlurBackOnPushPop : MonoBehaviour
{
	void Start ()
    {
        EventSystem.Connect(gameObject, MenuEvents.PopMenu, OnPop);
        EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnPush);
	}

    void OnPop(EventData e)
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Camera.SetBlur, new EventData<bool>(false));
    }

    void OnPush(EventData e)
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Camera.SetBlur, new EventData<bool>(true));
    }
}
