/*
 * Static helpers read player and leaderboard records from the Player.IO BigDB and hand them to a
 * caller's callback. Each call is asynchronous: BigDB runs either a success or an error delegate,
 * and both paths report through the same callback, with null, 0 or -1 marking missing or failed
 * data. The player lookup and the local win-amount lookup both add a "simple" prefix to keys that
 * contain "guest" before loading.
 */
using PlayerIOClient;
using UnityEngine;

public class DatabaseManager
{
    public static void GetUserDetails(Client client, string key, Callback<DatabaseObject> callback)
    {
        string tableName = "PlayerObjects";
        // A key such as "guest42" becomes "simpleguest42"; a key that already starts with "simple"
        // is left alone, so the prefix is never doubled. The key must not be null, since Contains
        // is called on it.
        if (key.Contains("guest"))
        {
            if (!key.StartsWith("simple"))
            key = key.Insert(0, "simple");
        }

        Debug.Log("Getting details of " + key);
        //Load user from given table key 
        client.BigDB.Load(tableName, key, delegate (DatabaseObject result)
        {
            if (callback != null)
            {
                callback(result);
            }
        }, delegate (PlayerIOError playerIOError)
        {
            // Error! User could not be loaded.
            Debug.Log("GetUserDetails: " + playerIOError);
            // On failure the caller gets null instead of the error, so it must handle a null
            // record.
            if (callback != null)
                callback(null);
        });
    }
    public static void GetFbUsersDetails(Client client, string[] keys, Callback<DatabaseObject[]> callback)
    {
        string tableName = "PlayerObjects";
        // All keys are loaded in one request; any error gives the caller null rather than a
        // partial array.
        client.BigDB.LoadKeys(tableName, keys, delegate (DatabaseObject[] value)
        {
            if (callback != null)
                callback(value);
        }, delegate (PlayerIOError value)
        {
            if (callback != null)
                callback(null);
        });
    }

   // Leaderboard 

    /// <summary>
    ///     Called in Game Only
    /// </summary>
    /// <param name="client"></param>
    /// <param name="callback"></param>
    public static void RetrieveLocalPlayerWinAmount(Client client, Callback<long> callback)
    {
        // The local player's id is used as the row key, with the same guest prefix rule as
        // GetUserDetails.
        string tableKey = PlayerProfile.UniqueId;
        if (tableKey.Contains("guest"))
        {
            if (!tableKey.StartsWith("simple"))
                tableKey = tableKey.Insert(0,"simple");
        }

        client.BigDB.Load("Leaderboard", tableKey , delegate (DatabaseObject result)
        {
            if (callback != null)
            {
                // A missing row, or a row without a winamount field, reads as 0; -1 is kept for
                // load errors so callers can tell a failure from no winnings.
                if (result != null)
                    callback(result.GetLong("winamount", 0));
                else
                    callback(0);
            }
        }, delegate (PlayerIOError playerIOError)
        {
            Debug.Log("PlayerIOError: " + playerIOError.Message);
            if (callback != null)
                // If error occured return -1
                callback(-1);
        });
    }

    /// <summary>
    ///     Called in MainMenu only
    /// </summary>
    /// <param name="client"></param>
    public static void RetrieveLeaderboard(Client client, int maxLimit, Callback<DatabaseObject[]> callback = null)
    {

        // Up to maxLimit rows are read through the Amount index with no start or stop bound, so
        // they come back in that index's order. The callback may be null, in which case the result
        // is dropped.
        client.BigDB.LoadRange("Leaderboard", "Amount", null, null, null, maxLimit, delegate (DatabaseObject[] scoreList)
        {
            // Do Callback
            if (callback != null)
                callback(scoreList);
        }, delegate (PlayerIOError playerIOError)
        {
            Debug.Log("Leaderboard Error: " + playerIOError.Message);
            if (callback != null)
                callback(null);
        });
    }

    public static void RetriveChipsGrid()
    {
    }
}
