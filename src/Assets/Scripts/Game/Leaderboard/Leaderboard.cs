using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;

/// <summary>
/// Shows up to MAX_NUMBER_OF_RECORD ranked rows plus a fixed label for the local player.
/// </summary>
public class Leaderboard : MonoBehaviour {

    #region PUBLIC_VARIABLE
    public Image            loadingImage;                                                       //  Loading image refrence
    public MessageBox       msgBox;                                                             //  message box refernce
    public RectTransform    contentHeader;                                                      //  Scroll content refrence
    public GameObject       localPlayerObj;                                                     //  local player lable refrence
    public GameObject       scorePrefab;                                                        //  Score object prefab
    public FadeEffect       fadeEffect;                                                         //  Script to fade the screen it(tween alpha is used)
    #endregion  // PUBLIC_VARIABLE

    #region PRIVATE_VARIABLE
    private long localPlayerWinAmount = -1;                                                            // local player win amount call    
    /// <summary>
    /// Reads "100" until the list arrives. If the win amount arrives first, the label shows this
    /// placeholder rank.
    /// </summary>
    private string localPlayerRank = MAX_NUMBER_OF_RECORD + string.Empty;                                    // local player rank, set once the leaderboard is fetched
    private const int MAX_NUMBER_OF_RECORD = 100;                                                           // number of record fetch form database
    #endregion // PRIVATE_VARIABLE

    #region MONO_BEHAVIOUR_METHODS
    void Awake()
    {   
        fadeEffect.FadeOut(null);
    }

    void Start()
    {
        DatabaseManager.RetrieveLocalPlayerWinAmount(Constants.client,
             (long winAmount) =>
            {
                // The callback can fire after this object is destroyed, for example after BtnBack
                // loads another level; Unity's null check skips it then.
                if (this == null)
                    return;
                localPlayerWinAmount = winAmount;
                // The two requests race. Whichever finishes last sets the label. If the list comes
                // first, it shows -1 until this callback replaces it with the real amount.
                SetLocalPlayerData(localPlayerRank, WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D,100), PlayerProfile.Nickname, winAmount);       // set local player data to leaderboard info lable
            });

        DatabaseManager.RetrieveLeaderboard(Constants.client, MAX_NUMBER_OF_RECORD, OnLeaderboardRetrive);                             // fetch leader board data from datebase
    }
    #endregion  // MONO_BEHAVOUR_METHODS

    #region PUBLIC_METHODS
    public void BtnBack()
    {
        // Stops FetchingRecord; callbacks already sent are stopped by their own destroyed-object
        // check.
        StopAllCoroutines();
        fadeEffect.FadeIn(() =>
        {
            LevelManager.LoadLevel("MainMenu");
        }, null,0.8f);
    }

    #endregion // PUBLIC_METHODS

    #region CALLBACK_METHODS
    /// <summary>
    /// called when leaderboard data form datatbase
    /// </summary>
    /// <param name="scoreList"></param>
    void OnLeaderboardRetrive(DatabaseObject[] scoreList)
    {       
        bool localRecord = false;
        loadingImage.gameObject.SetActive(false);

        // A null list is treated as a connection failure; no rows are built.
        if (scoreList == null)
        {
            msgBox.Show("Please check your internet connection.", null, MessageBoxType.NONE);
            return;
        }

        for (int i = 0; i < scoreList.Length; i++)                                                                                      // Itterate throw all record that .. is  local data
        {        
            string uniqueId;
            // Guest keys carry a "simple" prefix on the leaderboard, e.g. "guest42" is matched as
            // "simpleguest42".
            if (PlayerProfile.UniqueId.Contains("guest"))
                uniqueId = PlayerProfile.UniqueId.Insert(0, "simple");
            else
                uniqueId = PlayerProfile.UniqueId;

            // Rank is the 1-based position in the returned list.
            if (scoreList[i].Key == uniqueId )
            {
                localRecord = true;
                SetLocalPlayerData(localPlayerRank = (i + 1) + string.Empty, WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D, 100), PlayerProfile.Nickname, localPlayerWinAmount);
                break;
            }
        }

        // When absent, the rank shown is one past the last entry: 100 records give "101", an empty
        // list gives "1".
        if (!localRecord)                                                                                                                                  // if local player is not presetn in first MAX_NUMBER_OF_RECORD
            SetLocalPlayerData(localPlayerRank = scoreList.Length + 1 + string.Empty, WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D, 100), PlayerProfile.Nickname, localPlayerWinAmount);
        
        StartCoroutine(FetchingRecord(scoreList));
    }

    /// <summary>
    /// Begin fetching record one by one its start from player presnet at rank '0' -> 'n',where n is MAX_NUMBER_OF_RECORD or total number of records
    /// </summary>
    /// <param name="scoreList"></param>
    /// <returns></returns>
    IEnumerator FetchingRecord(DatabaseObject[] scoreList)
    {
        // Only one GetUserDetails request is in flight at a time. The loop checks each frame
        // whether the last one has returned.
        bool fetching = false;
        int rank = 0;
        while (rank < scoreList.Length)
        {
            if (!fetching)
            {
                fetching = true;
                DatabaseManager.GetUserDetails(Constants.client, scoreList[rank].Key, (DatabaseObject result) =>                       // fetch profile details from database 
                {
                    if (this == null)
                        return;

                    // Keys starting with "simple" are guests: their avatar index and nickname come
                    // from the player object.
                    if (result != null && scoreList[rank].Key.StartsWith("simple"))                                                                           //if player is guest and hasn't uilized link account / fb 
                    {       
                        // fetch and arrange available profile parameters
                        SetGuestPlayerDetails(rank + 1,
                                              result.GetInt("avatar"),
                                              result.GetString("nickname"),
                                              scoreList[rank].GetLong("winamount"));
                    }
                    else if (result != null)        // if player is linked; a record with no player object is passed over
                    {
                        SetFbPlayerDetails(rank + 1, result.GetString("nickname"), scoreList[rank].GetLong("winamount"),scoreList[rank].Key);     // else order for facebook serch and put 
                        
                    }
                    // rank advances even when result is null, so that record is skipped, not
                    // retried. Later rows keep their list position, leaving a gap in displayed
                    // ranks.
                    rank += 1;
                    fetching = false;
                    /*-----------------------------------------------------------
                     * It is importaint to be one request is fetched at a time because 
                     * according to the database we cannot use on same connection either
                     * read or write database at a time..... ***/
                });
            }
            // Rows are added in rank order because each waits for the previous request.
            yield return null;
        }
    }

    /// <summary>
    /// Arranging guest player data if he doesn't utilize link account/facebook
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="avatarIndex"></param>
    /// <param name="name"></param>
    /// <param name="amount"></param>
    void SetGuestPlayerDetails(int rank,int avatarIndex, string name, long amount)
    {
        // The local variable shadows the field; this.scorePrefab is the prefab and scorePrefab is
        // the new row.
        GameObject scorePrefab = Instantiate(this.scorePrefab, Vector3.zero, Quaternion.identity) as GameObject;                                        // create gameobject clone of score prefab
        scorePrefab.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = rank + string.Empty;                                                  // fill rank
        scorePrefab.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = AvatarManager.GetMaskedSprite(avatarIndex);                        // fill avatar profile pic of player / or avatar acquired
        scorePrefab.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = name;                                                                 // fill name
        scorePrefab.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = Constants.CurrencyString((double)amount);                                          // fill win amount


        scorePrefab.GetComponent<RectTransform>().SetParent(contentHeader);                                                                             // set parent in score list content holder
        scorePrefab.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);                                                                   // If the parent was scaled, sets the local scale back to 1 so its effect can be seen

    }

    /// <summary>
    /// Arranging linked player data if he utilize link account/facebook
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="name"></param>
    /// <param name="amount"></param>
    /// <param name="id"></param>
    void SetFbPlayerDetails(int rank, string name, long amount,string id)
    {
        GameObject scorePrefab = Instantiate(this.scorePrefab, Vector3.zero, Quaternion.identity) as GameObject;                                        // create gameobject clone of score prefab
        scorePrefab.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = rank+string.Empty;                                                  // fill rank
        scorePrefab.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = name;                                                                 // fill name
        scorePrefab.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = Constants.CurrencyString((double)amount);                               // fill amount

        scorePrefab.GetComponent<RectTransform>().SetParent(contentHeader);                                                                             // set parent in score list content holder
        scorePrefab.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);                                                                 // If the parent was scaled, sets the local scale back to 1 so its effect can be seen

        Debug.Log(id.Substring(2));
        // The key's first two characters are dropped before it is used as the picture id. Keys
        // shorter than two characters throw here.
        WebImageManager.LoadPicture(id.Substring(2),null,this, (Texture2D img) => {                                                                     // load web picture
            // The picture loads later; until then the row keeps the prefab's default avatar.
            scorePrefab.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = AvatarManager.GetMaskedSprite(img,64);                          // set mask to it 
        },128,128);
    }

    /// <summary>
    /// Set up local player details or last lable at the end of leaderboard
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="playerSprite"></param>
    /// <param name="name"></param>
    /// <param name="amount"></param>
    void SetLocalPlayerData( string rank, Sprite playerSprite, string name, long amount)
    {
        // The label's layout differs from a score row: the sprite, name and amount sit directly on
        // children 1, 2 and 3.
        localPlayerObj.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = rank;
        localPlayerObj.transform.GetChild(1).GetComponent<Image>().sprite = playerSprite;
        localPlayerObj.transform.GetChild(2).GetComponent<Text>().text = name;
        localPlayerObj.transform.GetChild(3).GetComponent<Text>().text = Constants.CurrencyString((double)amount);
    }
    #endregion  // CALLBACK_METHODS
}
