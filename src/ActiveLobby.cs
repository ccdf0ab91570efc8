/*
 * Shows a countdown and, every RefreshWaitTime seconds, dispatches a refresh event on its own
 * object. The handler connected in Start rebuilds the child buttons, one for each ID in
 * NetBroker's connected list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the connected players as buttons and refreshes the list periodically.
/// </summary>
public class ActiveLobby : MonoBehaviour {

    public GameObject ButtonPrefab;
    private bool hasDispatched;
    public int RefreshWaitTime = 5;

	// Use this for initialization
	void Start () {
        EventSystem.EventConnect(gameObject, "ConnectedListRefresh", AddButtons);
	}
	
	// Update is called once per frame
	void Update () {
        GetComponentInChildren<Text>().text = "Refreshing in " + (RefreshWaitTime - (int)Time.realtimeSinceStartup % RefreshWaitTime);

        // The cast binds before the modulo. Example with RefreshWaitTime 5: at 10.4 s, 10 % 5 is
        // 0, so the event fires. hasDispatched keeps it to one dispatch for that whole second and
        // is cleared at 11 s.
        if ((int)Time.realtimeSinceStartup % RefreshWaitTime == 0)
        {
            if (!hasDispatched)
            {
                EventSystem.DispatchEvent(gameObject, "ConnectedListRefresh", null);
                hasDispatched = true;
            }
        }
        else
        {
            hasDispatched = false;
        }
	}

    private void AddButtons(EventData data)
    {
        // Old buttons are destroyed first, so each refresh replaces the list instead of appending
        // to it.
        foreach (Button button in GetComponentsInChildren<Button>())
        {
            Destroy(button.gameObject);
        }

        NetBroker.Instance.RefreshOnlineList();

        foreach (string id in NetBroker.Instance.ConnectedIDs)
        {
            print("Making Button: " + id);
            GameObject newButton = Instantiate(ButtonPrefab);
            newButton.GetComponentInChildren<Text>().text = id;
            newButton.transform.SetParent(transform);
        }
    }
}
