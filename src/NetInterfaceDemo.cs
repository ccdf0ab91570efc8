/*
 * Subscribes one logging callback to three socket events in Start and removes the same three in
 * OnDestroy. Each event's name and JSON payload are logged as an indented tree, with every leaf
 * tagged by its type. TestCallback wraps a string as JSON and emits it.
 */
using UnityEngine;

/// <summary>
/// Logs chat and connection events received over the socket.
/// </summary>
public class NetInterfaceDemo : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Debug.Log("NET CHAT DEMO STARTED");
        SocketIO.SocketInterface.On("chat received", Event_Callback);
        SocketIO.SocketInterface.On("userConnected", Event_Callback);
        SocketIO.SocketInterface.On("userDisconnected", Event_Callback);
	}

    void OnDestroy () {
        // Unsubscribing with the same method group stops the handler from being called once the
        // object is destroyed.
        SocketIO.SocketInterface.Off("chat received", Event_Callback);
        SocketIO.SocketInterface.Off("userConnected", Event_Callback);
        SocketIO.SocketInterface.Off("userDisconnected", Event_Callback);
    }

    private void TestCallback(string data)
    {
        JSONObject json = new JSONObject(data);
        SocketIO.SocketInterface.Emit("test-event", json);
    }

    private void Event_Callback(SocketIO.SocketIOEvent evt)
    {
        Debug.Log("Event: \"" + evt.name + "\". Data:\n" + JSONPrintR(evt.data, 2, false));
    }

    // Pretty prints a JSON object with its value types
    private string JSONPrintR(JSONObject json, int indent = 0, bool inline = false)
    {
        // Inline values skip their leading padding because they follow "key : " on the same line.
        // Children get deeper indents: +4 under objects and +2 under arrays. Example: {"a":1} at
        // indent 2 prints "  {", then "    a : 1(NUMBER)", then "  }".
        string pad = inline ? string.Empty : new string(' ', indent);
        string result = string.Empty;

        switch (json.type)
        {
            case JSONObject.Type.OBJECT:
                result += pad + "{\n";
                for (int i = 0; i < json.list.Count; i++)
                {
                    result += pad + "  " + json.keys[i] + " : ";
                    result += JSONPrintR(json.list[i], indent + 4, true);
                    // The separator is appended after the value and before the newline, and
                    // skipped on the last item.
                    if (i < json.list.Count - 1) result += ",";
                    result += "\n";
                }
                result += pad + "}\n";
                break;

            case JSONObject.Type.ARRAY:
                result += pad + "[\n";
                for (int i = 0; i < json.list.Count; i++)
                {
                    result += JSONPrintR(json.list[i], indent + 2, false);
                    if (i < json.list.Count - 1) result += ",";
                    result += "\n";
                }
                // Arrays close without a trailing newline, while objects add one.
                result += pad + "]";
                break;

            case JSONObject.Type.STRING:
                result += pad + "\"" + json.str + "\"(STRING)";
                break;

            case JSONObject.Type.NUMBER:
                result += pad + json.n + "(NUMBER)";
                break;

            case JSONObject.Type.BOOL:
                result += pad + json.b + "(BOOL)";
                break;

            case JSONObject.Type.NULL:
                result += pad + "NULL(NULL)";
                break;
        }

        return result;
    }
}
