// Stand-in for the socket.io client plugin's event type: an event name and its JSON payload.
namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name;
        public JSONObject data;

        public SocketIOEvent(string name, JSONObject data = null)
        {
            this.name = name;
            this.data = data;
        }
    }
}
