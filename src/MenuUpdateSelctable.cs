using UnityEngine;

/// <summary>
/// On Selection Change update a selection indicator
/// </summary>
public class MenuUpdateSelctable : MonoBehaviour {

    public GameObject selectionIndicator;

	// Use this for initialization
	void Start () {
        
        //Register event
        EventSystem.Connect(gameObject, MenuEvents.SelectionChanged, OnSelectionChange);
        // Both handlers are connected but do nothing yet; the indicator is driven entirely from
        // LateUpdate.
        EventSystem.Connect(gameObject, MenuEvents.PushMenu, OnPushMenu);
	
	}
	
    private void OnPushMenu(EventData e)
    {
        
    }

    private void OnSelectionChange(EventData e)
    {
        
    }
	
	// Update is called once per frame
	void LateUpdate () {
        // Runs in LateUpdate so the indicator copies the selected item's position and scale after
        // that item's own Update has moved it this frame.
        selectionIndicator.transform.localPosition = gameObject.GetComponent<MenuContainer>().GetSelected().gameObject.transform.localPosition;
        selectionIndicator.transform.localScale = gameObject.GetComponent<MenuContainer>().GetSelected().gameObject.transform.localScale;
	}
}
