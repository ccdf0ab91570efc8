/*
 * Toggles a pause menu when the "Pause" button is pressed, by pushing or popping it through menu
 * events sent on the next frame. It checks the MenuStackSystem on the same object to see which
 * menus are open. The pausable flag gates the toggle and is set by a MenuIsPausable event or by
 * CanPause. Paused records whether this component thinks the pause menu is shown, and it is reset
 * whenever the stack is found empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Operates pausing menu system. Will be placed on the same GameObject as the MenuStackSystem.
/// </summary>
public class GameMenuPausing : SingletonBehavior<GameMenuPausing>
{
    public GameObject PauseMenu;
    
    private bool pausable = true;

    // Use this for initialization

    void Awake()
    {
        Paused = false;
        EventSystem.Connect(gameObject, MenuEvents.MenuIsPausable, OnMenuIsPausable);
    }

    private void OnMenuIsPausable(EventData e)
    {
        // The as-cast gives null for any other payload type, so senders must pass an
        // EventData<bool>.
        EventData<bool> data = e as EventData<bool>;
        pausable = data.Value;
    }

    private void PauseStart()
    {
        // The push names the menu by string, while the pop in PauseEnd carries no name and removes
        // whatever menu is on top.
        gameObject.DispatchEventNextFrame(MenuEvents.PushMenu, new EventData<string>("Menu Pause"));
    }

    private void PauseEnd()
    {
        gameObject.DispatchEventNextFrame(MenuEvents.PopMenu);
    }

    // Update is called once per frame
    void Update()
    {
        // Simple method atm
        if (pausable && Input.GetButtonDown("Pause"))
        {
            
            MenuContainer container = gameObject.GetComponent<MenuStackSystem>().Peek();
            // An empty stack means no menu is open, so Paused is cleared before it is tested
            // below; the else branch then pushes the pause menu.
            if (container == null)
            {
                Paused = false;
            }
            

            if (Paused)
            {
                MenuContainer currentContainer = gameObject.GetComponent<MenuStackSystem>().Peek();
                if (currentContainer == null)
                {
                    Paused = false;
                    return;
                }
                string name = currentContainer.MenuName;
                // The pop happens only when the pause menu itself is on top. If another menu was
                // pushed over it, the press is ignored and Paused stays true.
                if (name == PauseMenu.GetComponent<MenuContainer>().MenuName)
                {

                    PauseEnd();
                    Paused = false;
                }
            }
            else
            {

                MenuContainer[] containers = gameObject.GetComponent<MenuStackSystem>().GetAsArray();
                // A null array is treated like an empty stack, so the game pauses at once.
                if (containers == null)
                {
                    PauseStart();
                    Paused = true;
                    return;
                }
                bool pauseIsInStack = false;
                for (int i = 0; i < containers.Length; i++)
                {
                    if(containers[i].MenuName == PauseMenu.GetComponent<MenuContainer>().MenuName) {
                        pauseIsInStack = true;
                    }
                }
                // The pause menu is pushed only when it is nowhere in the stack, so it is never
                // stacked twice.
                if(!pauseIsInStack) {
                    PauseStart();
                    Paused = true;
                    return;
                }
            }
        }
    }

    public bool Paused
    {
        get;
        private set;
    }

    /// <summary>Set per scene by PausableState.</summary>
    public bool CanPause
    {
        get { return pausable; }
        set { pausable = value; }
    }

    public bool IsPaused()
    {
        return Paused;
    }

    public void Pause()
    {
        // Pushes the pause menu without checking pausable or the current stack.
        PauseStart();
        Paused = true;
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

}
