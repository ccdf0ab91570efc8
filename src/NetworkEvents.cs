using System;
using System.Collections.Generic;
using UnityEngine;

// The major Elements to sending/recieving a network message via the networking
[Serializable]
public class Context
{

}

[Serializable]
public class GamestateEvent
{

}

/// <summary>
/// The properties here are not fields, so JsonUtility does not serialize this class directly.
/// GGSerializer sends its parts one by one.
/// </summary>
[Serializable]
public class WrappedEvent 
{
	public GamestateEvent GamestateEvent{ get; private set; }
	public Context GameContext{ get; private set; }
	public uint Timestamp{ get; private set; }
	public List<string> Tags{ get; private set; }
	public string SenderID{ get; private set; }

	/// <summary>
	/// Leaves Tags null, and HasTag or GetTagsAsString on an instance built this way throws.
	/// </summary>
	public WrappedEvent(){}

	/// <summary>
	/// Stores the list reference as given, without copying it.
	/// </summary>
	public WrappedEvent(GamestateEvent gse, Context context, uint timestamp, string senderID, List<string> tags)
	{
		this.GamestateEvent = gse;
		GameContext = context;
		Timestamp = timestamp;
		Tags = tags;
		SenderID = senderID;
	}

	// Create a wrapped event object
	public WrappedEvent(GamestateEvent gse, Context context, uint timestamp, string senderID, string tags = "")
	{
		this.GamestateEvent = gse;
		GameContext = context;
		Timestamp = timestamp;
		SenderID = senderID;
		Tags = new List<string>();
		// Tags are split on single spaces, so an empty string yields one empty tag and a double
		// space yields an empty tag between.
		string[] splitTags = tags.Split(' ');
		for(int i = 0; i < splitTags.Length; i++)
		{
			Tags.Add(splitTags[i]);
		}
	}

	// Check if this event contains the specified tag, case sensitivity optional
	public bool HasTag(string tag, bool caseSensitive = false)
	{
		if(Tags.Count < 1)
		{
			return false;
		}

		if(caseSensitive)
		{
			return Tags.Contains(tag);
		}
		else 
		{
			for(int i = 0; i < Tags.Count; i++)
			{
				if(Tags[i].ToLower() == tag.ToLower())
				{
					return true;
				}
			}
		}

		return false;
	}

	// Assign a timestamp to this object.
	public void Stamp()
	{
		// Milliseconds since startup, truncated to uint. Both peers use their own clocks, so
		// timestamps from different clients do not line up.
		Timestamp = (uint)(Time.realtimeSinceStartup * 1000);
	}

	// Get the tags as a string
	public string GetTagsAsString()
	{
		// This is the inverse of the splitting constructor: tags joined with single spaces.
		string tagsAsString = string.Empty;
		for(int i = 0; i < Tags.Count; i++)
		{
			if(i == 0)
			{
				tagsAsString += Tags[i];
			}
			else
			{
				tagsAsString += " " + Tags[i];
			}
		}

		return tagsAsString;
	}
}
