using UnityEngine;

/// <summary>
/// When the menu is pushed, moves the selectable to the side it was last on.
/// </summary>
public class SelectLastSideOnPush : MonoBehaviour {

	// Use this for initialization
	void Start () {
        EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnPushMenu);
	}

    private void OnPushMenu(EventData e)
    {
        MenuMoveOnPushPop mover = GetComponent<MenuMoveOnPushPop>();
        SelectionSlide slide = GetComponent<SelectionSlide>();

        // A Center position leaves the mover's active location unchanged.
        if (SelectionSystem.GetPosition(slide.ControlType) == SelectionPosition.Left)
        {
            // Offsets from the mover's active location, not the live position, so the side is kept
            // each time the menu is pushed again.
            Vector3 leftPos = slide.CalculateLeftPos(mover.ActiveLocation);
            mover.ManuallySetActiveDesto(leftPos);
        }
        else if (SelectionSystem.GetPosition(slide.ControlType) == SelectionPosition.Right)
        {
            Vector3 rightPos = slide.CalculateRightPos(mover.ActiveLocation);
            mover.ManuallySetActiveDesto(rightPos);
        }
    }
}
