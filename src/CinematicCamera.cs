/*
 * Plays the cinematic camera's animator transitions between the Menu, Game, P1 and P2 views. Each
 * camera trigger event is turned into a trigger named from the current and next state. The current
 * state is a static field, so a camera created after a scene load starts from it. When the event
 * asks for an unload first, the trigger is stored in static fields instead and replayed by the
 * next camera's Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VR;

public class CinematicCamera : MonoBehaviour {
	public enum State { Menu, Game, P1, P2}
	public static State state = State.Menu;

    public static string TriggerSave = string.Empty;
    public static bool TriggerInQueue = false;
    public static State StateSave = State.Menu;

	private Animator animator;
	// Use this for initialization
	void Awake () {
		animator = GetComponent<Animator>();
		EventSystem.Connect(Game.GameSession, GameEvents.Camera.Trigger, OnTrigger);
	}

	void Start()
	{
		// Set before any queued trigger so the animator starts in the saved view and the replayed
		// transition leaves from it.
		animator.SetInteger("InitState", (int)state);

        if (TriggerInQueue)
        {
            animator.SetTrigger(TriggerSave);
            state = StateSave;
            TriggerInQueue = false;
        }
	}

	// Update is called once per frame
	void Update () {
		
	}

	void OnTrigger(EventData evt)
	{
		CameraTriggerData triggerData = evt as CameraTriggerData;

		string triggerName = string.Empty;

        // sound effect
	    var sm = SoundManager.Instance;
        // A leave-Menu and an enter-Menu event each play their own clip; a Menu to Menu event
        // plays both.
        if (StateToString(triggerData.NextState) == "Menu")
        {
            sm.PlayOnce(sm.CameraFlyInClip, "SFX");
        }
	    if (StateToString(state) == "Menu")
	    {
            sm.PlayOnce(sm.CameraFlyOutClip, "SFX");
        }
        
        // For example, state Game and NextState P1 give the trigger "GameToP1".
        triggerName += StateToString(state);
		triggerName += "To";
		triggerName += StateToString(triggerData.NextState);
		
		// This path neither fires the animator nor changes state; both happen when the next
		// camera's Start replays the saved trigger.
		if (triggerData.UnloadFirst)
		{
            // gotta make sure the scene is unloaded before this trigger
		    TriggerSave = triggerName;
		    StateSave = triggerData.NextState;
            TriggerInQueue = true;
		    return;
		}

		animator.SetTrigger(triggerName);
		state = triggerData.NextState;
	}

	string StateToString(State state)
	{
		if (state == State.Menu)
			return "Menu";
		else if (state == State.Game)
			return "Game";
		else if (state == State.P1)
			return "P1";
		else if (state == State.P2)
			return "P2";

		// Reached only by a value outside the four named states; concatenating null adds nothing
		// to the trigger name.
		return null;
	}
}

class CameraTriggerData : EventData
{
	public CinematicCamera.State NextState;
	public Scene ToUnloadFirst;
	public bool UnloadFirst;

	public CameraTriggerData(CinematicCamera.State nextState, bool unloadFirst = false)
	{
		NextState = nextState;
		UnloadFirst = unloadFirst;
	}
}
