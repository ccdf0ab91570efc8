/*
 * Submits the Button on the same object as soon as it is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectOnHighlight : EventTrigger
{
    public override void OnSelect(BaseEventData data) {
        gameObject.GetComponent<Button>().OnSubmit(data);
    }
}
