using System;
using System.Net.Sockets;
using UnityEngine;
using SocketIO;

/** 
 * Provides and interface for attaching a socket to a GameObject inside Unity.
 * */
namespace SocketIO
{
    public class SocketInterface : MonoBehaviour
	{
		/// <summary>
		/// Both accessors throw if no interface object has been created yet.
		/// </summary>
		public static bool IsConnected { get { return instance.socketManager.socket.IsConnected; } }

		// SocketID of Active Socket Connection.
		public static string SocketID { get { return instance.socketManager.sid; } }	

		private SocketIONative socketManager;

		public static SocketInterface instance = null;		// We should really only have one of these in a project at a time.

		public string domain = "ws://web1.example"; // Specify domain default here.
		public string webGLDomain = "ws://web1.example";
		public string path = "/apps/socketioBasic/v1";
		public string file = "/socket.io";

		/// <summary>
		/// This re-inits with the current domain, then closes and restarts the socket. Any
		/// connection in progress is dropped.
		/// </summary>
		public void DANGEROUS_Reinit()
		{
			socketManager.Init(domain, path, file);
			socketManager.Close();
			socketManager.Start();
		}

		// Create a Socket to a single web page backend server.
		void Awake()
		{
			print("NETWORK AWAKE");
			// Add this to one of the scripts which stays alive 
			//	at all times to ensure we always have a single network interface.
			bool isFirstNetwork = GGUtils.SetInstance<SocketInterface>(ref instance, this);
			if(!isFirstNetwork)
			{
				throw new Exception("CAN ONLY HAVE ONE NETWORK INTERFACE OBJECT");
			}

			// The native socket component is added onto this object, so it lives and dies with it.
			socketManager = gameObject.AddComponent<SocketIONative>();
			socketManager.Init(domain, path, file);
		}
        
        // API - Register an action.
		public static void On(string event_name, Action<SocketIOEvent> event_callback)
        {
			print(instance);
			print (instance.socketManager);
			instance.socketManager.On(event_name, event_callback);
        }
        
        // API - Unregister a registered action.
        public static void Off(string event_name, Action<SocketIOEvent> event_callback)
        {            
			instance.socketManager.Off(event_name, event_callback);
        }

        // API - Emit without data.
        public static void Emit(string ev)
        {
			instance.socketManager.Emit(ev);
        }

        // API - Emit with data.
        public static void Emit(string ev, JSONObject data)
        {
			instance.socketManager.Emit(ev, data);
		}
    }
}
