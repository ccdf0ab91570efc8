/*
 * Sets local scale to HoverScale while the object is hovered, then restores the scale recorded at
 * Start when hover stops.
 */
using UnityEngine;

public class SelectedIndexAdjustScale : MonoBehaviour {


    public Vector3 HoverScale;
    private Vector3 startScale_;

	// Use this for initialization
	void Start () {
        EventSystem.Connect(gameObject, MenuEvents.SelectableOnHoverStart, OnHoverStart);
        EventSystem.Connect(gameObject, MenuEvents.SelectableOnHoverStop, OnHoverStop);
        // The resting scale is captured once, so later changes to it are undone when hover stops.
        startScale_ = transform.localScale;
	}

    private void OnHoverStart(EventData e)
    {
        transform.localScale = HoverScale;
    }

    private void OnHoverStop(EventData e)
    {
        transform.localScale = startScale_;
    }
}
