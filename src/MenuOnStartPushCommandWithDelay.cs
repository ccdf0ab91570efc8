using UnityEngine;
using System.Collections;

/// <summary>
/// A menu push command that also delays once.
/// Meant for main menus we want a delay on only once.
/// </summary>
public class MenuOnStartPushCommandWithDelay : MonoBehaviour
{

    public string MenuToLoad;

    // Use this for initialization
    void Start()
    {
        // Only the first menu load of the run waits FirstTimeDelay; later loads push straight
        // away.
        if (StackMenuGlobalRegistry.IsFirstTime)
        {
            StartCoroutine(DelayDispatch());
        }
        else
        {
             gameObject.DispatchEventNextFrame(MenuEvents.PushMenu, new EventData<string>(MenuToLoad));
        }
    }
    
    // Waits a little bit before dispatching to menuEvents
    IEnumerator DelayDispatch()
    {
        yield return new WaitForSeconds(StackMenuGlobalRegistry.FirstTimeDelay);
        gameObject.DispatchEventNextFrame(MenuEvents.PushMenu, new EventData<string>(MenuToLoad));
        // Cleared only after the delayed push, so any menu starting during the wait still takes
        // the delayed path.
        StackMenuGlobalRegistry.IsFirstTime = false;
    }
}
