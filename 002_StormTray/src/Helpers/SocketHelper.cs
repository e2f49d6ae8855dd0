using Quobject.SocketIoClientDotNet.Client;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Storm.Tray.Helpers
{
    /// <summary>
    /// Extension methods that join topic rooms on a socket and remember every room joined during
    /// this process.
    /// </summary>
    public static class SocketHelper
    {
        /// <summary>
        /// Room ids already joined; ExistsTopic looks in it.
        /// </summary>
        private static readonly ConcurrentBag<string> Rooms = new ConcurrentBag<string>();
        /// <summary>
        /// Each socket and topic that ListenTopic&lt;T&gt; has added a handler for.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Socket, string>, bool> Listened = new ConcurrentDictionary<Tuple<Socket, string>, bool>();
        public static void JoinRoom(this Socket socket, string roomId)
        {
            if (!string.IsNullOrEmpty(roomId))
            {
                try
                {
                    socket.Emit(RoomEvent.roomJoin.ToString(), roomId);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex, true);
                }

                // A room is recorded even when the emit throws.
                if (Rooms?.ToList()?.Any(x => x == roomId) == false)
                {
                    Rooms.Add(roomId);
                }
            }
        }

        /// <summary>
        /// Sends only the rejoin event; it adds no room and no handler.
        /// </summary>
        public static void ReJoinRoom(this Socket socket, string roomId)
        {
            if (!string.IsNullOrEmpty(roomId))
            {
                try
                {
                    socket.Emit(RoomEvent.reJoinRoom.ToString(), roomId);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex, true);
                }
            }
        }

        /// <summary>
        /// Always joins and adds a handler, so calling it twice for one topic runs fn twice per
        /// update.
        /// </summary>
        public static void ListenTopic(this Socket socket, string topic, Action<object> fn)
        {
            JoinRoom(socket, topic);
            // Updates for a topic arrive on the event named "roomUpdated:" followed by the topic.
            socket.On($"{RoomEvent.roomUpdated}:{topic}", (json) =>
            {
                fn(json);
            });
        }

        public static void ListenTopic<T>(this Socket socket, string topic, Action<T> fn)
        {
            // A topic this socket already listens to here only gets a rejoin, so the handler added
            // the first time stays the only one.
            if (!Listened.TryAdd(Tuple.Create(socket, topic), true))
            {
                ReJoinRoom(socket, topic);
                return;
            }
            JoinRoom(socket, topic);
            socket.On($"{RoomEvent.roomUpdated}:{topic}", (json) =>
            {
                try
                {
                    // Parse failures are logged and swallowed, so one bad payload does not stop
                    // later updates.
                    var data = JsonHelper.Deserialize<T>(json.ToString());
                    fn(data);
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex, true);
                }
            });
        }

        public static bool ExistsTopic(string topic)
        {
            return Rooms.Contains(topic);
        }
    }
}
