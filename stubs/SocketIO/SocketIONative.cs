// Stand-in for the native (desktop) socket.io client plugin component, on the SocketIOClient package.
// Events arrive on the package's threads and are handed to the handlers on the main thread, from Update.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace SocketIO
{
    public class SocketIONative : MonoBehaviour
    {
        /// <summary>The connection itself.</summary>
        public class Socket
        {
            internal SocketIOClient.SocketIO client;
            public bool IsConnected { get { return client != null && client.Connected; } }
        }

        public Socket socket = new Socket();
        public string sid { get { return socket.client?.Id; } }

        string url;
        string socketPath;
        Task sending = Task.CompletedTask;
        readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        readonly ConcurrentQueue<SocketIOEvent> received = new ConcurrentQueue<SocketIOEvent>();

        /// <summary>Only keeps the address: the server at domain, the socket.io endpoint at path + file.</summary>
        public void Init(string domain, string path, string file)
        {
            url = domain;
            socketPath = path + file;
        }

        /// <summary>Connects (engine start, or a restart after Close).</summary>
        public void Start()
        {
            if (socket.client != null)
                return;
            SocketIOClient.SocketIO client = new SocketIOClient.SocketIO(new Uri(url), new SocketIOClient.SocketIOOptions { Path = socketPath });
            client.OnConnected += (s, e) => received.Enqueue(new SocketIOEvent("connect"));
            client.OnDisconnected += (s, reason) => received.Enqueue(new SocketIOEvent("disconnect"));
            client.OnAny((name, ctx) =>
            {
                received.Enqueue(new SocketIOEvent(name, new JSONObject(ctx.GetValue<JsonElement>(0).GetRawText())));
                return Task.CompletedTask;
            });
            socket.client = client;
            client.ConnectAsync().ContinueWith(t => Debug.LogWarning("Socket connect to " + url + " failed: " + t.Exception.GetBaseException().Message),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public void Close()
        {
            SocketIOClient.SocketIO client = socket.client;
            socket.client = null;
            if (client != null)
                sending = sending.ContinueWith(t => client.DisconnectAsync()).Unwrap().ContinueWith(t => client.Dispose());
        }

        void Update()
        {
            // One at a time, so an event whose handler throws does not take the rest of the queue with it.
            while (received.TryDequeue(out SocketIOEvent e))
            {
                if (handlers.TryGetValue(e.name, out List<Action<SocketIOEvent>> list))
                    foreach (Action<SocketIOEvent> handler in list.ToArray())
                        handler(e);
            }
        }

        void OnDestroy()
        {
            Close();
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.TryGetValue(ev, out List<Action<SocketIOEvent>> list))
                handlers[ev] = list = new List<Action<SocketIOEvent>>();
            list.Add(callback);
        }

        public void Off(string ev, Action<SocketIOEvent> callback)
        {
            if (handlers.TryGetValue(ev, out List<Action<SocketIOEvent>> list))
                list.Remove(callback);
        }

        public void Emit(string ev)
        {
            Send(c => c.EmitAsync(ev));
        }

        public void Emit(string ev, JSONObject data)
        {
            JsonElement payload = JsonDocument.Parse(data.ToString()).RootElement;
            Send(c => c.EmitAsync(ev, new object[] { payload }));
        }

        // Emits go out one after another, in the order they were made.
        void Send(Func<SocketIOClient.SocketIO, Task> emit)
        {
            SocketIOClient.SocketIO client = socket.client;
            if (client == null)
                return;
            sending = sending.ContinueWith(t => emit(client)).Unwrap();
        }
    }
}
