using UnityEngine;
using System.Collections;

// Used to chainload other menu on menu startup
public class MenuOnStartPushCommand : MonoBehaviour {

    public string MenuToLoad;
    public float delay;

	// Use this for initialization
	void Start () 
    {
	    StartCoroutine(DelayDispatch());
	}
	

    /// <summary>
    /// Waits delay seconds, then pushes MenuToLoad one frame later.
    /// </summary>
    IEnumerator DelayDispatch()
    {
        yield return new WaitForSeconds(delay);
        // Dispatching next frame gives listeners connected in their own Start time to register.
        gameObject.DispatchEventNextFrame(MenuEvents.PushMenu, new EventData<string>(MenuToLoad));
    }
}
