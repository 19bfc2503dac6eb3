// Stand-in for PlayerIO's client SDK (PlayerIOClient): rooms, connections and messages, served by the in-process Server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PlayerIOClient
{
    public delegate void MessageReceivedEventHandler(object sender, Message e);
    public delegate void DisconnectEventHandler(object sender, string message);

    public class Multiplayer
    {
        /// <summary>
        /// This endpoint is never read here; in the real SDK, setting it makes rooms connect to a
        /// local development server.
        /// </summary>
        public ServerEndpoint DevelopmentServer;

        public void CreateRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Callback<string> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // Every callback in this stub runs at once, inside the call; the real SDK calls back
            // only after a network round trip.
            if (!string.IsNullOrEmpty(roomId) && Server.Find(roomId, roomType) != null)
                errorCallback?.Invoke(new PlayerIOError(ErrorCode.RoomAlreadyExists, "Room already exists: " + roomId));
            else
            {
                string id = Server.Create(roomId, roomType, visible, roomData).Id;
                successCallback?.Invoke(id);
            }
        }

        public void JoinRoom(string roomId, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // The join data are ignored here, while the real SDK passes them to the room's server
            // code.
            RoomInfo room = Server.Find(roomId, null);
            if (room == null)
                errorCallback?.Invoke(new PlayerIOError(ErrorCode.UnknownRoom, "Unknown room: " + roomId));
            else
            {
                Connection connection = new Connection(room);
                successCallback?.Invoke(connection);
            }
        }

        public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            RoomInfo room = (string.IsNullOrEmpty(roomId) ? null : Server.Find(roomId, roomType)) ?? Server.Create(roomId, roomType, visible, roomData);
            Connection connection = new Connection(room);
            successCallback?.Invoke(connection);
        }

        // Visible rooms of that type whose room data hold every search criterion.
        public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset, Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
        {
            IEnumerable<RoomInfo> found = Server.Rooms.Where(r => r.RoomType == roomType && r.Visible
                && (searchCriteria == null || searchCriteria.All(c => r.RoomData.TryGetValue(c.Key, out string v) && v == c.Value))).Skip(resultOffset);
            if (resultLimit > 0)
                found = found.Take(resultLimit);
            successCallback?.Invoke(found.ToArray());
        }
    }

    public class RoomInfo
    {
        public string Id;
        public string RoomType;
        public bool Visible;
        public Dictionary<string, string> RoomData;
        internal readonly List<Connection> connections = new List<Connection>();

        public int OnlineUsers
        {
            get { return connections.Count; }
        }
    }

    public class Connection
    {
        public readonly RoomInfo Room;
        public event MessageReceivedEventHandler OnMessage;
        public event DisconnectEventHandler OnDisconnect;

        public bool Connected { get; internal set; }

        internal Connection(RoomInfo room)
        {
            Room = room;
            Connected = true;
            room.connections.Add(this);
        }

        public void AddOnMessage(MessageReceivedEventHandler handler)
        {
            OnMessage += handler;
        }

        public void AddOnDisconnect(DisconnectEventHandler handler)
        {
            OnDisconnect += handler;
        }

        public void Send(string type, params object[] parameters)
        {
            Send(new Message(type, parameters));
        }

        public void Send(Message message)
        {
            // The message goes to Server.Record with the room type instead of over the network to
            // the room's server code.
            if (Connected)
                Server.Record(Room.RoomType, message);
        }

        public void Disconnect()
        {
            if (!Connected)
                return;
            Connected = false;
            Server.Leave(this);
            // A real connection reports the disconnect later, from the network: here at the next frame.
            UnityEngine.Engine.nextFrame.Add(() =>
            {
                if (OnDisconnect != null)
                    OnDisconnect(this, "Disconnected");
            });
        }

        internal void Deliver(Message message)
        {
            if (OnMessage != null)
                OnMessage(this, message);
        }
    }

    public class Message
    {
        public string Type;
        readonly List<object> values;

        public Message(string type, params object[] parameters)
        {
            Type = type;
            values = new List<object>(parameters ?? new object[0]);
        }

        public static Message Create(string type, params object[] parameters)
        {
            return new Message(type, parameters);
        }

        public string GetString(uint index)
        {
            return Convert.ToString(values[(int)index], CultureInfo.InvariantCulture);
        }

        public int GetInt(uint index)
        {
            return Convert.ToInt32(values[(int)index], CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(uint index)
        {
            string s = values[(int)index] as string;
            return s == null ? Convert.ToBoolean(values[(int)index]) : s == "1" || (s != "0" && bool.Parse(s));
        }

        // "Type arg arg ...", an argument with spaces quoted as the host reads it.
        public override string ToString()
        {
            return string.Join(" ", new[] { Type }.Concat(values.Select(v =>
            {
                string s = v is bool ? v.ToString().ToLowerInvariant() : Convert.ToString(v, CultureInfo.InvariantCulture);
                return s == "" || s.Contains(' ') ? "\"" + s + "\"" : s;
            })));
        }
    }
}
