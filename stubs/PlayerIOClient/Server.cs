// Stand-in for PlayerIO's game servers: an in-process server whose replies come from the host or a test (not PlayerIO's API).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlayerIOClient
{
    public static class Server
    {
        const string ServiceRoom = "$service-room$";
        static readonly List<RoomInfo> rooms = new List<RoomInfo>();
        static readonly Dictionary<string, List<DatabaseObject>> tables = new Dictionary<string, List<DatabaseObject>>();
        static readonly List<string> sent = new List<string>();
        static int roomCount;

        public static IEnumerable<RoomInfo> Rooms
        {
            get { return rooms; }
        }

        // Every "[RoomType] <- Type args" line the clients sent, in order.
        public static IReadOnlyList<string> Sent
        {
            get { return sent; }
        }

        // Forgets rooms (their connections go closed, silently), BigDB and the sent lines.
        public static void Reset()
        {
            foreach (RoomInfo room in rooms)
                foreach (Connection c in room.connections)
                    c.Connected = false;
            rooms.Clear();
            tables.Clear();
            sent.Clear();
            roomCount = 0;
        }

        // The server sends a message to every open connection of the rooms of that type; returns how many got it.
        public static int Push(string roomType, string type, params object[] args)
        {
            Message message = new Message(type, args);
            Console.WriteLine("[" + roomType + "] -> " + message);
            int n = 0;
            foreach (RoomInfo room in rooms.Where(r => r.RoomType == roomType).ToList())
                foreach (Connection c in room.connections.ToList())
                    if (c.Connected)
                    {
                        c.Deliver(message);
                        n++;
                    }
            return n;
        }

        // BigDB holds that object (a new put of a key replaces the old one and goes last).
        public static void PutObject(string table, string key, Dictionary<string, object> fields)
        {
            List<DatabaseObject> list = Table(table);
            list.RemoveAll(o => o.Key == key);
            list.Add(new DatabaseObject(key, fields));
        }

        // The server holds that visible room (another player's table); it stays until someone joins and all leave.
        public static void OpenRoom(string roomType, string roomId, Dictionary<string, string> roomData)
        {
            if (Find(roomId, roomType) == null)
                Create(roomId, roomType, true, roomData);
        }

        internal static List<DatabaseObject> Table(string table)
        {
            List<DatabaseObject> list;
            if (!tables.TryGetValue(table, out list))
                tables[table] = list = new List<DatabaseObject>();
            return list;
        }

        // A service room is one per room type; roomType null matches any.
        internal static RoomInfo Find(string roomId, string roomType)
        {
            return rooms.FirstOrDefault(r => r.Id == roomId && (roomId != ServiceRoom || roomType == null || r.RoomType == roomType));
        }

        internal static RoomInfo Create(string roomId, string roomType, bool visible, Dictionary<string, string> roomData)
        {
            if (string.IsNullOrEmpty(roomId))
                do roomId = "room" + ++roomCount; while (Find(roomId, null) != null);
            RoomInfo room = new RoomInfo { Id = roomId, RoomType = roomType, Visible = visible, RoomData = new Dictionary<string, string>(roomData ?? new Dictionary<string, string>()) };
            rooms.Add(room);
            return room;
        }

        // The room closes when its last connection leaves.
        internal static void Leave(Connection connection)
        {
            connection.Room.connections.Remove(connection);
            if (connection.Room.connections.Count == 0)
                rooms.Remove(connection.Room);
        }

        internal static void Record(string roomType, Message message)
        {
            string line = "[" + roomType + "] <- " + message;
            sent.Add(line);
            Console.WriteLine(line);
        }
    }
}
