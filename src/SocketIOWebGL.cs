/*
 * Bridges Socket.IO to the page's JavaScript in WebGL builds. Connections, registrations and emits
 * are forwarded through Application.ExternalCall to named JavaScript functions, and JavaScript
 * answers by calling HandleCallbacks with a JSON message. Handlers are kept in a dictionary keyed
 * by event name plus a callback signature, and the same pair is sent to JavaScript so its reply
 * can find the handler again. Awake must run first to create the dictionary. SetCallbackHandler
 * must be set before Init, because registration reads the handler's method name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SocketIO;
using System.Net.Sockets;
using System.Reflection;

/** 
 * Generic framework for recieving websocket events from the javascript side
 * via a webgl build of unity.
 * */
public class SocketIOWebGL : MonoBehaviour 
{
	private bool wsConnected;
	private string socketConnectionID;	

	private string handlerName;
	private System.Action<string> handlerCallback;

	/// <summary>
	/// Names of the JavaScript functions invoked through Application.ExternalCall.
	/// </summary>
	private string WebGLInitSocketMethod = "InitSocket";
	private string WebGLCloseSocketMethod = "CloseSocket";
	private string WebGLAddSocketEventMethod = "AddSocketEventCallback";
	private string WebGLRemoveSocketEventMethod = "RemoveSocketEventCallback";
	private string WebGLEmitEventMethod = "EmitEvent";

	// Signature used to link js callbacks
	struct CallbackPair
	{
		public string event_name;
		public string callback_signature;

		public CallbackPair(string event_name, System.Action<SocketIOEvent> event_callback)
		{
			callback_signature = GetSignature(event_callback);
			this.event_name = event_name;
		}

		public CallbackPair(string event_name, string callback_signature)
		{
			this.event_name = event_name;
			this.callback_signature = callback_signature;
		}

		/// <summary>
		/// The signature is the reflected type name and the method name joined by a colon, e.g.
		/// NetBroker's Connected gives "NetBroker:Connected". The target instance is ignored, so
		/// the same method on two instances of one type produces the same key.
		/// </summary>
		public static string GetSignature(System.Action<SocketIOEvent> event_callback)
		{
			// Create a unique signature for these objects
			string disp_type_name = event_callback.Method.ReflectedType.ToString();
			string method_name = event_callback.Method.Name;
			return disp_type_name + ":" + method_name;
		}

		/// <summary>
		/// Dictionary lookups combine this hash with the struct's default field-by-field equality,
		/// so two pairs with equal event name and signature are the same key.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.event_name + this.callback_signature).GetHashCode();
		}

		public override string ToString()
		{
			return "[" + this.event_name + ", " + this.callback_signature + "]";
		}
	}
	private Dictionary<CallbackPair, System.Action<SocketIOEvent>> callbacks;

	/** 
	 * Set the callback handler for a javascript recieve.
	 * */
	public void SetCallbackHandler(string name, System.Action<string> callback)
	{
		handlerName = name;
		handlerCallback = callback;
	}

	public bool IsConnected
	{
		get
		{
			return wsConnected;
		}
	}

	public string sid
	{
		get
		{
			return socketConnectionID;
		}
	}

	// Based off another class that was compatible with other peoples code
	public void Init(string domain, string path, string file)
	{
		object[] args = {domain, path, file};

		Application.ExternalCall(WebGLInitSocketMethod, args);

		// Respond to connect and disconnect events @javascript side.
		On("connect", OnConnect);
		On("disconnect", OnDisconnect);
	}

	// Awake
	public void Awake()
	{
		wsConnected = false;
		socketConnectionID = null;

		callbacks = new Dictionary<CallbackPair, System.Action<SocketIOEvent>>();
	}

	// Destroy
	public void OnDestroy()
	{
		Close ();
	}

	public void OnApplicationQuit()
	{
		Close();
	}

	public void On(string event_name, System.Action<SocketIOEvent> event_callback)
	{
		CallbackPair pair = new CallbackPair(event_name, event_callback);
		
		// Registering the same pair twice throws instead of replacing the earlier callback.
		if(callbacks.ContainsKey(pair))
			throw new Exception("Callback Pair " + pair + " Already registered and so cannot be added!");
		
		callbacks[pair] = event_callback;
		
		AddSocketEventCallback(pair);
	}

	public void Off(string event_name, System.Action<SocketIOEvent> event_callback)
	{
		CallbackPair pair = new CallbackPair(event_name, event_callback);
		
		if(!callbacks.ContainsKey(pair))
			throw new Exception("Callback Pair " + pair + " Is not registered and so cannot be removed!");
		
		callbacks.Remove(pair);
		
		RemoveSocketEventCallback(pair);
	}

	// Removes all registrants for the specified event name
	public void Off(string event_name)
	{
		// Keys are gathered first and removed afterwards, because removing from a Dictionary while
		// enumerating it throws InvalidOperationException.
		List<CallbackPair> destroyPairs = new List<CallbackPair>();
		foreach(KeyValuePair<CallbackPair, System.Action<SocketIOEvent>> kvp in callbacks)
		{
			if(kvp.Key.event_name == event_name)
				destroyPairs.Add(kvp.Key);
		}
		
		foreach(CallbackPair pair in destroyPairs)
		{
			callbacks.Remove(pair);
			RemoveSocketEventCallback(pair);
		}
	}

	// Removes all registrants for the given callback.
	public void Off(System.Action<SocketIOEvent> event_callback)
	{
		List<CallbackPair> destroyPairs = new List<CallbackPair>();
		string callbackSignature = CallbackPair.GetSignature(event_callback);
		foreach(KeyValuePair<CallbackPair, System.Action<SocketIOEvent>> kvp in callbacks)
		{
			if(kvp.Key.callback_signature == callbackSignature)
				destroyPairs.Add(kvp.Key);
		}
		
		foreach(CallbackPair pair in destroyPairs)
		{
			callbacks.Remove(pair);
			RemoveSocketEventCallback(pair);
		}
	}

	public void Emit(string event_name)
	{
		EmitMessage(event_name, string.Empty);
	}

	public void Emit(string event_name, JSONObject data)
	{
		// The JSON object is sent in its string form; Emit without data sends an empty string.
		EmitMessage(event_name, string.Format( "{0}", data ));
	}

	private void Close()
	{
		Application.ExternalCall(WebGLCloseSocketMethod);
	}

	// Internal functopnality
	private void AddSocketEventCallback(CallbackPair pair)
	{
		// JavaScript receives the handler object name and method name, so it knows which object
		// and method to call back with the event.
		object[] args = {pair.event_name, pair.callback_signature, 
							handlerName, handlerCallback.Method.Name};
		Application.ExternalCall(WebGLAddSocketEventMethod, args);
	}

	private void RemoveSocketEventCallback(CallbackPair pair)
	{
		object[] args = {pair.event_name, pair.callback_signature};
		Application.ExternalCall(WebGLRemoveSocketEventMethod, args);
	}

	private void EmitMessage(string event_name, string event_data)
	{		
		object[] args = {event_name, event_data};
		Application.ExternalCall(WebGLEmitEventMethod, args);
	}

	public void OnConnect(SocketIOEvent evt)
	{
		wsConnected = true;
		// The connection id is read from the "id" field of the connect event's data and is exposed
		// through sid.
		socketConnectionID = evt.data.GetField("id").str;
	}

	public void OnDisconnect(SocketIOEvent evt)
	{
		wsConnected = false;
	}

	// The function javascript calls when it needs to dispatch a signal to a callback
	public void HandleCallbacks(string data)
	{
		// Expects a JSON string with callback_signature, event_name and payload. The first two
		// must be strings, and the payload is handed to the callback as the event data.
		JSONObject json = new JSONObject(data);
		JSONObject cbSignature = json.GetField("callback_signature");
		JSONObject eventName = json.GetField("event_name");
		JSONObject dataJson = json.GetField("payload");

		if(!cbSignature.IsString || !eventName.IsString)
			throw new System.Exception("Incomplete callback information provided!");

		// Rebuilding the pair from the returned strings finds the entry that On stored, since only
		// the event name and signature form the key.
		CallbackPair returnEventPair = new CallbackPair(eventName.str, cbSignature.str);



		if(!callbacks.ContainsKey(returnEventPair))
			throw new System.Exception("Requested callback " + returnEventPair + " is not registered");
		
		callbacks[returnEventPair](new SocketIOEvent(eventName.str, dataJson));
	}
}
