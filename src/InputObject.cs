/*
 * Gamestate event carrying a text string and a Vector2 payload through the event channel.
 */
using UnityEngine;
using System.Xml.Serialization;
using NetBackend;

public class InputObject : GamestateEvent
{
	public Vector2 Ints;
	public string StrData;

	public InputObject(string strData, Vector2 ints = new Vector2())
	{
		StrData = strData;
		Ints = ints;
	}
}
