/*
 * Finds, creates and joins PlayerIO rooms for the game. One persistent RoomManager keeps the list
 * of visible game rooms, fetched again whenever MainMenu loads. IsRoomAvailable takes a matching
 * room that is not full out of that list, so a second call does not return it again until the next
 * fetch. The static helpers wrap the PlayerIO client calls: JoinRoomById also records the room id,
 * type and join data on Game before joining, and PollRoomList starts a listing on a caller's
 * coroutine one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    public static RoomManager instance = null;
    private List<RoomInfo> gameRooms = new List<RoomInfo>();//Visible game rooms last fetched.

    void Awake()
    {
        // A second copy, such as one in a scene loaded again, destroys itself, so instance keeps
        // pointing at the first.
        if (instance != null)
        {
            Destroy(gameObject);//One manager lives across scenes.
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    //Keeps the list current: fetched again each time the menu loads.
    void OnLevelWasLoaded(int levelIndex)
    {
        // Skipped until a client exists, since FetchGameRooms uses Constants.client directly.
        if (Application.loadedLevelName == "MainMenu" && Constants.client != null)
            FetchGameRooms();
    }

    public void FetchGameRooms()
    {
        // Lists game rooms with no search criteria, passing 0 for the result limit and offset.
        // Success replaces the whole list, so rooms taken by IsRoomAvailable come back if they are
        // still listed; on error the old list stays.
        Constants.client.Multiplayer.ListRooms(Constants.GAME_ROOM_TYPE, null, 0, 0,
            (RoomInfo[] rooms) => { gameRooms = new List<RoomInfo>(rooms); },
            (PlayerIOError error) => { Debug.Log("FetchGameRooms: " + error.Message); });
    }

    //Gives a kept room of that type and tier that is not full, and drops it from the list.
    public Room IsRoomAvailable(int roomType, int tier)
    {
        for (int i = 0; i < gameRooms.Count; i++)
        {
            RoomInfo info = gameRooms[i];
            string type, roomTier;
            // A missing key leaves the string null, which never equals the number's text, so rooms
            // without roomType or tier data are passed over. For example, roomType 2 and tier 1
            // match only the values "2" and "1".
            info.RoomData.TryGetValue("roomType", out type);
            info.RoomData.TryGetValue("tier", out roomTier);
            if (type == roomType.ToString() && roomTier == tier.ToString() && info.OnlineUsers < Constants.MAX_PLAYERS)
            {
                // Removing the room and returning at once keeps the loop index valid.
                gameRooms.RemoveAt(i);
                return new Room(info.Id, roomType);
            }
        }
        return null;
    }

    public static void JoinRoom(Client client, int roomType, string roomId, Dictionary<string, string> joinData,
        Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
    {
        // A negative roomType or a null dictionary leaves the join data as given; otherwise any
        // roomType already in it is overwritten.
        if (roomType >= 0 && joinData != null)
            joinData["roomType"] = roomType.ToString();
        client.Multiplayer.JoinRoom(roomId, joinData, successCallback, errorCallback);
    }

    public static void JoinRoom(Client client, Room room, Dictionary<string, string> joinData,
        Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
    {
        JoinRoom(client, room.roomType, room.id, joinData, successCallback, errorCallback);
    }

    //Joins with the player's join data; Game and MainMenu read Game.roomId and Game.gameRoomType after.
    public static void JoinRoomById(string roomId, int roomType, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
    {
        // This dictionary is the one stored in Game.joinData, so the roomType key that JoinRoom
        // adds also shows there.
        Dictionary<string, string> joinData = new Dictionary<string, string>();
        joinData.Add("nickname", PlayerProfile.UniqueId);
        Game.roomId = roomId;
        Game.gameRoomType = roomType;
        Game.joinData = joinData;
        JoinRoom(Constants.client, roomType, roomId, joinData, successCallback, errorCallback);
    }

    public static void CreateRoom(Client client, string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
        Callback<string> successCallback, Callback<PlayerIOError> errorCallback)
    {
        client.Multiplayer.CreateRoom(roomId, roomType, visible, roomData, successCallback, errorCallback);
    }

    public static void CreateJoinRoom(Client client, string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
        Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
    {
        client.Multiplayer.CreateJoinRoom(roomId, roomType, visible, roomData, joinData, successCallback, errorCallback);
    }

    //Lists the rooms on the runner's coroutine.
    public static void PollRoomList(MonoBehaviour runner, Client client, string roomType, Dictionary<string, string> searchCriteria,
        Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
    {
        // StartCoroutine needs the runner's GameObject to be active; if the runner is stopped or
        // destroyed before the next frame, the listing never runs.
        runner.StartCoroutine(ListRooms(client, roomType, searchCriteria, successCallback, errorCallback));
    }

    private static IEnumerator ListRooms(Client client, string roomType, Dictionary<string, string> searchCriteria,
        Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
    {
        // Waits one frame, so the listing starts on the next frame and not inside the caller's
        // call.
        yield return null;
        client.Multiplayer.ListRooms(roomType, searchCriteria, 0, 0, successCallback, errorCallback);
    }
}
