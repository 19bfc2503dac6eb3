/*
 * Builds a tournament leaderboard from a server message. Each semicolon-separated record is
 * matched by id against the given players and kept with that player's name, picture and winnings.
 * The records are sorted by winnings in descending order and written into preset row objects, and
 * the popup opens after a one-second delay. The isOpen flag makes a second open or close do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine.UI;
using System.Collections;

public class TournamentLeaderboard : MonoBehaviour
{
    public static TournamentLeaderboard _instance;

    public PopUp popUp;
    public Transform[] playerRecordsObject;

    private bool isOpen;

    private List<Details> record = new List<Details>();

    private void Awake()
    {
        // The first object to awaken keeps the instance, but OnDestroy on any object clears it.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    private struct Details
    {
        public Sprite profilePic;
        public string name;
        public int money;
    }

    private void SortRecord()
    {
        
        // Every pair of indices is compared, and a swap happens when record[i] holds more than
        // record[j]. This ends in descending order: [5, 9, 7] becomes [9, 5, 7] and then [9, 7,
        // 5].
        for (int i = 0; i < record.Count; i++)
        {
            for (int j = 0; j < record.Count; j++)
            {
                if (record[i].money > record[j].money)
                {
                    Details temp = record[i];
                    record[i] = record[j];
                    record[j] = temp;
                }
            }
        }
        AddRecordToLeaderboardUI();
    }

    private void AddRecordToLeaderboardUI()
    {
        // Record i goes into row i, so playerRecordsObject needs at least as many rows as there
        // are matched records.
        for (int i = 0; i < record.Count; i++)
        {
            SetRecordToLeaderoard(i, record[i].name, record[i].money, record[i].profilePic);
        }
        StartCoroutine(Show());
    }

    // Fills every record of leadboard with appropriate recived value
    private void SetRecordToLeaderoard(int index, string name, int money, Sprite image)
    {
        // Each row must have an Image under its first child's first child, a name Text as child 1
        // and a money Text as child 2.
        playerRecordsObject[index].GetChild(0).GetChild(0).GetComponent<Image>().sprite = image;
        playerRecordsObject[index].GetChild(1).GetComponent<Text>().text = name;
        playerRecordsObject[index].GetChild(2).GetComponent<Text>().text = money + "";
    }

    private void ShowFreshLeaderboard()
    {
        if (isOpen)
            return;

        isOpen = true;
        popUp.OpenPanel(true);
    }

    private void RemovePreviousRecord()
    {
        record.Clear();
    }

    private IEnumerator Show()
    {
        yield return new WaitForSeconds(1f);
        ShowFreshLeaderboard();
    }
    // --------------------------------- Public Functions ------------------------------- 
    public void ExtractRecordFromMsg(Message msg, Dictionary<int, Player> players)
    {
        RemovePreviousRecord();
        // Field 3 of the message holds the records. In each record, the colon-separated field 0 is
        // the player id and field 2 is the amount won, and both are parsed as ints.
        string[] playerRecord = msg.GetString(3).Split(';');

        for (int i = 0; i < playerRecord.Length; i++)
        {
            if (!string.IsNullOrEmpty(playerRecord[i]))
            {
                int id = int.Parse(playerRecord[i].Split(':')[0]);
                int won = int.Parse(playerRecord[i].Split(':')[2]);

                foreach(KeyValuePair<int,Player> plr in players)
                {
                    Player player = plr.Value;
                    // A record whose id matches no player adds nothing to the list.
                    if (player != null && player.Id == id)
                    {
                        Details rec;
                        rec.name = player.Nickname;
                        rec.money = won;
                        rec.profilePic = player.profileImg;

                        record.Add(rec);
                    }
                }
            }
            // Sorting runs once per record, and each run refills the rows and starts another
            // delayed Show. The isOpen flag keeps the popup from opening twice.
            SortRecord();
        }
    }

    public void ShowLeaderboard()
    {
        ShowFreshLeaderboard();
    }
    public void HideLeaderboard()
    {
        if (!isOpen)
            return;
        isOpen = false;
        popUp.ClosePanel();
    }
}
