using UnityEngine;
using System.Collections.Generic;

namespace NetBackend
{
	// The NetChannel interface hides network code from the broker to provide a 
	// Direct access of network objects such as event lists.
	public static class NetChannelInterface
	{
		/// <summary>
		/// Received events are kept in ascending Timestamp order by AddWEvent, and GetNextEvent
		/// pops from the front.
		/// </summary>
		static List<WrappedEvent> recieved_ = new List<WrappedEvent>();

		// Delayed is a vip lane for objects being sent to ourselves
		static List<WrappedEvent> delayed_ = new List<WrappedEvent>();
		static bool networkActive_ = false;
		static bool logMatches_ = false;
		static public uint delayMS_ = 0;

		/// <summary>
		/// Online, it moves everything the broker has received into recieved_. Offline with a
		/// delay, it releases events older than delayMS_.
		/// </summary>
		public static void Update()
		{
			// Update events if we're online
			if(networkActive_)
			{
				// Draining stops at the first null, including an invalid event queued by the
				// broker, and anything behind it waits for the next frame.
				WrappedEvent nextWEvent = NetBroker.Instance.GetNextEvent();

				// Add recieved events to the local channel
				while(nextWEvent != null)
				{
					AddWEvent(nextWEvent);
					nextWEvent = NetBroker.Instance.GetNextEvent();
				}
			}
			// If we aren't online, but we are delaying
			else if(delayMS_ > 0)
			{
				// The loop walks backwards so RemoveAt does not skip items. delayed_ is filled at
				// the front, so the oldest event is released first. Example: with a delay of 200
				// and a stamp of 1000, the event is released once now - 1000 > 200, for instance
				// at 1201 ms.
				for(int i = delayed_.Count - 1; i >= 0; i--)
				{
					// This is unsigned subtraction. If the timestamp is later than now, it wraps
					// to a huge value and the event is released at once.
					if(((uint)(Time.realtimeSinceStartup * 1000)) - delayed_[i].Timestamp > delayMS_)
					{
						recieved_.Add(delayed_[i]);
						delayed_.RemoveAt(i);
					}
				}
			}
		}

		// API - SendData - sends the message off using the desired transport layer.
		public static void SendData(WrappedEvent wrappedEvent)
		{
			// Offline mode activated
			if(!networkActive_)
			{
				// Offline events are stamped with local time so the delay and the ordering work;
				// online events are sent with the timestamp they already have.
				wrappedEvent.Stamp();
				if(delayMS_ > 0)
				{
					// Events still waiting stay in delayed_ if the channel goes online, because
					// Update then only pulls from the broker.
					delayed_.Insert(0, wrappedEvent);
				}
				else
				{
					recieved_.Add(wrappedEvent);
				}
			}
			else
			{
				NetBroker.Instance.SendGameEvent(wrappedEvent);
			}

			if(logMatches_)
			{
				NetBroker.Instance.LogOnServer(wrappedEvent);
			}
		}

		// API - Gets the next event in the event queue.
		public static WrappedEvent GetNextEvent()
		{
			if(recieved_.Count > 0)
			{
				WrappedEvent nextEvent = recieved_[0];
				recieved_.RemoveAt(0);
				return nextEvent;
			}
			else
			{
				return null;
			}
		}

		// API - Adds the wrapped event to the event queue.
		public static void AddWEvent(WrappedEvent wrappedEvent)
		{
			// Inserts before the first event with a later timestamp, so equal timestamps keep
			// their arrival order.
			if(recieved_.Count > 0)
			{
				for(int i = 0; i < recieved_.Count; i++)
				{
					if(recieved_[i].Timestamp > wrappedEvent.Timestamp)
					{
						recieved_.Insert(i, wrappedEvent);
						return;
					}
				}
			}

			// push back
			recieved_.Add(wrappedEvent);
		}

		public static void AddWEvent(WrappedEvent[] wEvents)
		{
			for (int i = 0; i < wEvents.Length; i++) {
				AddWEvent(wEvents[i]);
			}
		}

		/// <summary>
		/// NetManager calls this every frame from OfflineMode, so a value set elsewhere is
		/// overwritten.
		/// </summary>
		public static void SetActive(bool isActive){ networkActive_ = isActive;}
		public static void SetDelay(uint delay){ delayMS_ = delay;}
		public static void SetLogMatchesActive(bool isActive){ logMatches_ = isActive;}
	}
}
