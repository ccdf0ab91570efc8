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

    /// <summary>
    /// Not registered in Start.
    /// </summary>
    private void TestCallback(string data)
    {
        JSONObject json = new JSONObject(data);
        SocketIO.SocketInterface.Emit("test-event", json);
    }

    private void Event_Callback(SocketIO.SocketIOEvent evt)
    {
        // Starts at indent 2 for the log.
        Debug.Log("Event: \"" + evt.name + "\". Data:\n" + JSONPrintR(evt.data, 2, false));
    }

    // Pretty prints a JSON object with its value types
    private string JSONPrintR(JSONObject obj, int indent = 0, bool inline = false)
    {
        string pad = inline ? string.Empty : new string(' ', indent);
        string result = string.Empty;
        bool first;

        switch (obj.type)
        {
            case JSONObject.Type.OBJECT:
                result += pad + "{\n";
                first = true;
                for (int i = 0; i < obj.list.Count; i++)
                {
                    // Each key goes on its own line, and its value is printed inline one nesting
                    // level deeper.
                    result += pad + "  " + obj.keys[i] + " : ";
                    result += JSONPrintR(obj.list[i], indent + 4, true);
                    // The separator is appended after the value and before the newline, and
                    // skipped on the first item, so items two and on end with a trailing comma.
                    if (first) first = false;
                    else result += ",";
                    result += "\n";
                }
                result += pad + "}\n";
                break;

            case JSONObject.Type.ARRAY:
                result += pad + "[\n";
                first = true;
                foreach (JSONObject item in obj.list)
                {
                    result += JSONPrintR(item, indent + 2, false);
                    if (first) first = false;
                    else result += ",";
                    result += "\n";
                }
                // Arrays close without a newline, unlike objects.
                result += pad + "]";
                break;

            case JSONObject.Type.STRING:
                result += pad + "\"" + obj.str + "\"(STRING)";
                break;

            case JSONObject.Type.NUMBER:
                result += pad + obj.n + "(NUMBER)";
                break;

            case JSONObject.Type.BOOL:
                result += pad + obj.b + "(BOOL)";
                break;

            case JSONObject.Type.NULL:
                result += pad + "NULL(NULL)";
                break;
        }

        return result;
    }
}
