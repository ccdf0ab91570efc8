/*
 * Converts game events to and from JSON for the network layer. GGSerializer wraps Unity's
 * JsonUtility and builds the envelope a WrappedEvent travels in. GGTypeParser reads the stored
 * type names back to choose which concrete class to deserialize into. Each payload is stored next
 * to its type name string, so the sending and receiving sides must agree on those names.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

public static class GGSerializer
{
	/// <summary>
	/// Extension method on any object; returns true when the runtime type carries
	/// DataContractAttribute (inherited attributes count), is marked [Serializable], or implements
	/// IXmlSerializable.
	/// </summary>
	public static bool IsSerializable(this System.Object testObj)
	{
		Type objType = testObj.GetType();
		return objType.IsDefined(typeof(DataContractAttribute), true) || objType.IsSerializable || testObj is IXmlSerializable;
	}

	public static string SerializeToJSON<T>(this T saveObject) 
	{	
		if(!saveObject.IsSerializable())
		{
			throw new ArgumentException("The object we were asked to serialize could not be serialized. Contact a programmer.");
		}
		return JsonUtility.ToJson(saveObject);
	}

	public static T DeserializeFromJSON<T>(string jsonSource)
	{
		return JsonUtility.FromJson<T>(jsonSource);
	}

	// Network Accessors
	public static JSONObject WrappedEventToJSON(WrappedEvent wrappedEvent)
	{
		JSONObject jsonObj = new JSONObject();

		// Context and event are serialized separately and then parsed into nested JSONObjects, so
		// they appear as objects inside the envelope instead of as quoted strings.
		JSONObject gameCon = new JSONObject(SerializeToJSON(wrappedEvent.GameContext));
		JSONObject gameEv = new JSONObject(SerializeToJSON(wrappedEvent.GamestateEvent));

		// Tags travel as one space-joined string, e.g. ["InputObj","anotherTag"] becomes "InputObj
		// anotherTag"; the string-taking WrappedEvent constructor splits it back on spaces.
		jsonObj.AddField("tags", wrappedEvent.GetTagsAsString());
		jsonObj.AddField("gameContext", gameCon);
		jsonObj.AddField("gameContextType", wrappedEvent.GameContext.GetType().ToString());
		jsonObj.AddField("gamestateEvent", gameEv);
		jsonObj.AddField("gamestateEventType", wrappedEvent.GamestateEvent.GetType().ToString());
		jsonObj.AddField("timestamp", wrappedEvent.Timestamp);
		return jsonObj;
	}

	public static WrappedEvent JSONToWrappedEvent(JSONObject json, string senderID)
	{
		// Check certain required fields.
		if(json.GetField("tags") == null || json.GetField("timestamp") == null)
		{
			return null;
		}
		else
		{
			string tags =  json.GetField("tags").str;
			// The timestamp arrives as a JSON number and is truncated to uint.
			uint timestamp = (uint)json.GetField("timestamp").f;
			GamestateEvent gEvent = GGTypeParser.ExtractGamestateEvent(json);
			Context gContext = GGTypeParser.ExtractGameContext(json);

			return new WrappedEvent(gEvent, gContext, timestamp, senderID, tags);
		}
	}
}

public static class GGTypeParser
{
	public static GamestateEvent ExtractGamestateEvent(JSONObject json)
	{
		GamestateEvent gamestateEvent = null;

		string typeString = json.GetField("gamestateEventType").str;
		string jstring = json.GetField("gamestateEvent").ToString();

		// Matching uses the exact string from Type.ToString, so an event type not listed here
		// leaves the result null.
		if(typeString == typeof(InputObject).ToString())
		{
			gamestateEvent = GGSerializer.DeserializeFromJSON<InputObject>(jstring);
		}
		else if( typeString == typeof(CursorUpdateEvent).ToString() )
		{
			gamestateEvent = GGSerializer.DeserializeFromJSON<CursorUpdateEvent>(jstring);
		}
		else if(typeString == typeof(InputEvent).ToString())
		{
			gamestateEvent = GGSerializer.DeserializeFromJSON<InputEvent>(jstring);
		}

		return gamestateEvent;
	}

	public static Context ExtractGameContext(JSONObject json)
	{
		Context context = null;

		string typeString = json.GetField("gameContextType").str;
		string jstring = json.GetField("gameContext").ToString();

		if(typeString == typeof(Context).ToString())
		{
			context = GGSerializer.DeserializeFromJSON<Context>(jstring);
		}

		return context;
	}
}
