/*
 * Quits the application when this object receives the GameQuitEvent menu event.
 */
using UnityEngine;

public class MenuQuitGame : MonoBehaviour
{
	void Start ()
    {
        EventSystem.Connect(gameObject, MenuEvents.GameQuitEvent, OnGameQuitEvent);
	}

    void OnGameQuitEvent(EventData e)
    {
        Application.Quit();
    }
}
