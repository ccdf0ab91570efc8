/*
 * On a selectable interaction, checks whether the Left and Right sides are both held in
 * SelectionSystem, then sends a fail or success label back on the same event. On success it also
 * pushes a command to a named menu stack and starts a background transition.
 */
using UnityEngine;

/// <summary>
/// Checks that both sides have been picked before moving on to the game.
/// </summary>
public class MenuVerifySelected : MonoBehaviour {

    public string RedispatchOnFail;
    public string RedispatchOnSucceed;
    public string StackSystemName;
    public string DispatchLabelOnSuccess = "Go to PvP Game";

	// Use this for initialization
	void Start () {
        EventSystem.Connect(gameObject, MenuEvents.SelectableInteraction, OnSelectableInteraction);
	}

    private void OnSelectableInteraction(EventData e)
    {
        EventData<string> data = e as EventData<string>;

        // Ignore our own redispatches
        if (data.Value == RedispatchOnFail || data.Value == RedispatchOnSucceed)
        {
            return;
        }

        // Any other label, including ones unrelated to this check, triggers the test.
        if (!SelectionSystem.HasLeftAndRight())
        {
            EventSystem.DispatchEvent(gameObject, MenuEvents.SelectableInteraction, new EventData<string>(RedispatchOnFail));
        }
        else
        {
            // The stack command is pushed before the transition and the success redispatch are
            // sent.
            StackMenuGlobalRegistry.GetMenuStack(StackSystemName).PushCommand(RedispatchOnSucceed);
            EventSystem.DispatchEvent(Game.GameSession, MenuEvents.BackgroundTransition, new EventData<string>(DispatchLabelOnSuccess));
            EventSystem.DispatchEvent(gameObject, MenuEvents.SelectableInteraction, new EventData<string>(RedispatchOnSucceed));
        }
    }
}
