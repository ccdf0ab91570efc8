using System;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using SocketIO;




/// <summary>
/// Singleton bridge between game events and the relay server's client-command and server-command
/// channels.
/// </summary>
public class NetBroker : MonoBehaviour 
{	
	public string DispatchSessionConnectOn;
	[HideInInspector]
	public int SessionStartSeed = new System.Random().Next();
	[HideInInspector]
	public List<string> ConnectedIDs = new List<string>();
	[HideInInspector]
	public int PlayersOnline = 0;
	private const int API_VERSION = 1;
	[HideInInspector]
	public string ClientID{ get; private set;}
	/// <summary>
	/// Stays 0 until a "createSession" reply arrives, and game events sent before then carry
	/// session 0.
	/// </summary>
	private int sessionID = 0;
	public static NetBroker Instance;
	private List<WrappedEvent> eventsQueue = new List<WrappedEvent>();
	private bool initialConnect = false;

	// Use this for initialization
	void Awake ()
	{
		// Add a reference to this class to the static instance.
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			// A second broker throws instead of being destroyed, which leaves that object half set
			// up.
			throw new Exception("Only one network broker allowed at a time!");
		}
	}

	void Start () 
	{

		// Handlers are bound in Start, which runs after every Awake, so SocketInterface.instance
		// is already set.
		SocketInterface.On("connect", Connected);
		SocketInterface.On("disconnect", Disconnected);
		SocketInterface.On("client-command-verified", ClientCommandVerified);
		SocketInterface.On("server-command-verified", ServerCommandVerified);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void SendClientCommand(JSONObject command)
	{
		SocketInterface.Emit("client-command", command);
	}

	public void SendServerCommand(JSONObject command)
	{
		SocketInterface.Emit("server-command", command);
		print("Sending S_Com: " + command);
	}

	// This mishmash of JSON functionality allows simpler calls with less JSON code
	JSONObject GenerateDefaultClientCommandJSON()
	{
		// These are the default fields of a client-command, and callers overwrite only the ones
		// they need.
		JSONObject command = new JSONObject();
		command.SetField("api", API_VERSION);
		command.SetField("session-id", 0);
		command.SetField("client-id", 0);
		command.SetField("message-type", string.Empty);
		command.SetField("timestamp", 0);
		command.SetField("message", string.Empty);
		return command;
	}

	JSONObject GenerateDefaultServerCommandJSON()
	{
		JSONObject command = new JSONObject();
		command.SetField("api", API_VERSION);
		command.SetField("message-type", string.Empty);
		command.SetField("message", string.Empty);
		return command;
	}

	// API - Message and broadcast a new player that connected to this socket.
	public void SendNewClientConnect()
	{
		// The server answers this with our client-id, which the "newClientConnect" handler stores.
		JSONObject command = GenerateDefaultClientCommandJSON();
		command.SetField("message-type", "newClientConnect");

		SendClientCommand(command);
	}

	// API - Broadcast message to current client, ask for a new session with "Other" client.
	public void SendCreateSession(string otherID)
	{
		JSONObject command = GenerateDefaultClientCommandJSON();
		command.SetField("client-id", ClientID);
		command.SetField("message-type", "createSession");
		command.SetField("message", otherID);

		SendClientCommand(command);
	}

	// API - Message Send message to client.
	public void SendGameEvent(WrappedEvent wrappedEvent)
	{
		// Create client-command message object
		JSONObject gameEventObject = GGSerializer.WrappedEventToJSON(wrappedEvent);
		// Built by hand rather than from the defaults, because the message is an object and not an
		// empty string.
		JSONObject command = new JSONObject();
		command.SetField("api", API_VERSION);
		command.SetField("session-id", sessionID);
		command.SetField("client-id", ClientID);
		command.SetField("message-type", "gameEvent");
		command.SetField("timestamp", 0);
		command.SetField("message", gameEventObject);

		// Send Client-Command
		SendClientCommand(command);
	}

	// API - Broadcast a ping to the other client.
	public void SendPing(string otherID)
	{
		// otherID is not used, so the ping carries only the default fields.
		JSONObject command = GenerateDefaultClientCommandJSON();
		command.SetField("message-type", "ping");

		SendClientCommand(command);
	}

	// API - Broadcast notification to server that we would like to recieve numbers of connected clients.
	public void SendRegisterForConnections()
	{
		JSONObject command = new JSONObject();
		command.SetField("api", API_VERSION);
		command.SetField("message-type", "registerForClientCount");
		command.SetField("message", string.Empty);

		SendServerCommand(command);
	}

	// API - Send message to client, indicating that the current client will disconnect them
	public void SendDisconnect(string otherID)
	{
		// otherID is not used here either.
		JSONObject command = GenerateDefaultClientCommandJSON();
		command.SetField("message-type", "disconnect");

		SendClientCommand(command);
	}

	// API - Handles a connected event packet.
	public void Connected(SocketIOEvent e)
	{
		// Reconnects fire "connect" again, and this flag makes newClientConnect go out only on the
		// first connect, so the client ID is kept.
		if(!initialConnect)
		{
			SendNewClientConnect();
			initialConnect = true;
		}

		print("Connected with ID: " + SocketInterface.SocketID);
	}

	// API - Handles a recieved client disconnect packet.
	public void Disconnected(SocketIOEvent e)
	{
		print("Disconnected via Disconnect event.");
	}

	// API - Handles a verified message from the server.
	public void ServerCommandVerified(SocketIOEvent e)
	{
		string messageType = e.data.GetField("message-type").str;

		// API - A packet detailing how many connected clients are to be recieved.
		switch(messageType)
		{
			case "clientCount":
				// The count arrives as a JSON number and is truncated to int.
				PlayersOnline = (int)e.data.GetField("message").f;
				break;

			case "clientList":
				ParseOnlineList(e.data.GetField("message").list);
				break;

			default:
				break;
		}
	}

	// API - Handles a verified message from the client.
	public void ClientCommandVerified(SocketIOEvent e)
	{
		string messageType = e.data.GetField("message-type").str;

		JSONObject message = new JSONObject();
		WrappedEvent wEvent = new WrappedEvent();
		string senderID = string.Empty;

		// API - A packet that details the assignment of an ID.
		switch(messageType)
		{
			case "newClientConnect":
				// Registering for the client count waits until the ID is known, because the
				// registration depends on the server having identified us.
				ClientID = e.data.GetField("client-id").str;

				SendRegisterForConnections();
				break;

			// API - A packet that details that a session is being created.
			case "createSession":
				// Start Session
				sessionID = (int)e.data.GetField("session-id").f;
				// The server timestamp becomes the shared seed, so both peers seed GameState
				// identically in ProceedOnEvent.
				SessionStartSeed = (int)e.data.GetField("timestamp").f;
				
				print("Session [" + sessionID + "] joined at [" + SessionStartSeed + "]");

				// An unset string field is serialized by Unity as empty rather than null, so both mean
				// no target.
				if(!string.IsNullOrEmpty(DispatchSessionConnectOn))
				{
					EventSystem.DispatchEvent(GameObject.Find(DispatchSessionConnectOn), "SessionCreated");
				}
				break;

			// API - A packet that details a Unity event broadcasted on the other client.
			case "gameEvent":
				// Just leave it as a JSON Object.
				message = e.data.GetField("message");
				senderID = e.data.GetField("client-id").str;

				wEvent = GGSerializer.JSONToWrappedEvent(message, senderID);	

				if(wEvent == null)
				{
					print("Recieved invalid gameEvent");
				}
				else
				{
					print("Recieved Game Event: " + message);
				}
				// Null (invalid) events are queued too, so readers of GetNextEvent can stop early
				// at one. NetChannelInterface.Update stops draining at the first null.
				eventsQueue.Add(wEvent);

				break;

			// API - Ping-Pong functionality with server.
			case "pong":
				print("Pong!");
				break;


			// API - A packet that details that the other party will disconnect.
			case "disconnect":
				print("Disconnected! Please reload!");
				// The throw stops this handler, and the client has to be reloaded.
				throw new Exception("Disconnected! Please reload the client!");

			default:
				break;
		}
	}

	//Accessors
	public WrappedEvent GetNextEvent()
	{
		if(eventsQueue.Count == 0)
		{
			return null;
		}
		WrappedEvent nextEvent = eventsQueue[0];
		eventsQueue.RemoveAt(0);

		return nextEvent;
	}

	public void RefreshOnlineList()
	{
		JSONObject command = GenerateDefaultServerCommandJSON();
		command.SetField("message-type", "clientList");
		
		SendServerCommand(command);
	}

	/// <summary>
	/// Rebuilds the list from scratch, leaving out our own ID. An entry that is not a string gives
	/// a null str.
	/// </summary>
	public void ParseOnlineList(List<JSONObject> ids)
	{
		ConnectedIDs.Clear();

		for(int i = 0; i < ids.Count; i++)
		{
			string id = ids[i].str;

			if(id != ClientID)
				ConnectedIDs.Add(id);
		}
	}

	/// <summary>
	/// Sends the same payload as SendGameEvent, wrapped in a server "log" command instead of being
	/// relayed to the peer.
	/// </summary>
	public void LogOnServer(WrappedEvent wrappedEvent)
	{
		JSONObject gameEventObject = GGSerializer.WrappedEventToJSON(wrappedEvent);
		JSONObject command = new JSONObject();
		command.SetField("api", API_VERSION);
		command.SetField("session-id", sessionID);
		command.SetField("client-id", ClientID);
		command.SetField("message-type", "gameEvent");
		command.SetField("timestamp", 0);
		command.SetField("message", gameEventObject);

		// Build a new object out of the message + server commands to preserve backwards compatibility
		JSONObject logObj = GenerateDefaultServerCommandJSON();
		logObj.SetField("message-type", "log");
		logObj.SetField("message", command);

		SendServerCommand(logObj);
	}
}
