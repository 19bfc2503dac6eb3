/*
 * Backs one entry in the friends panel. It holds the friend's name, database key and status, and
 * drives a UI tab whose children are found by index: 0 picture, 1 name, 4 status label, 5 join
 * button, 6 invite button. SetUpFriendTab must run first, because it attaches the GameObject,
 * stores the key, starts the picture download and wires the buttons. Join and invite clicks
 * re-read the nickname and status from DatabaseManager. SetStatus then converts that status into
 * the enum and redraws the buttons for the current scene before FriendManager is told.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Friend {

    string name;//Name of friend.
    string key;//Key of attached database object of friend.
    Status status;//Current status of friend.
    /// <summary>
    /// Filled only when SetStatus sees the Game status; it is passed to FriendManager when joining.
    /// </summary>
    string extraData;//To store extra data sendTo join.

    Button btnInvite, btnJoin;//Reference of buttons.
    Text txtLabel;//Reference of status text label.
    Image profileImg;//Reference of user image profile.

    public Sprite Sprite//To get sprite of profile image.
    {
        get { return profileImg.sprite; }
    }
    public enum Status//Friend's possible status.
    {
        Offline, InLobby, Game
    }

    GameObject gameObject;//GameObject representation of friend to instantiate in friend panel.

    public Friend()
    {
        name = string.Empty;
        status = Status.Offline;
        gameObject = null;
    }

    /// <summary>
    /// status keeps its default, Offline, the enum's first value, and gameObject stays null until
    /// SetUpFriendTab runs.
    /// </summary>
    public Friend(string _name)
    {
        name = _name;
    }

    public string Name//Getter for name.
    { 
        get{ return name; }
    }

    public string Key//Getter for key.
    {
        get{ return key; }
    }

    public Status CurStatus//Getter for current status.
    {
        get { return status; }
    }

    public void SetName(string name)//To set name of friend.
    {
        this.name = name;
    }

    public void SetUpFriendTab(GameObject tabObj, Transform parent, string fbAppScopedId, MonoBehaviour calledScript)//Initialize FriendTab.
    {
        gameObject = tabObj;
        gameObject.transform.SetParent(parent);
        gameObject.transform.localScale = Vector3.one;

        key = fbAppScopedId;
        gameObject.transform.GetChild(1).GetComponent<Text>().text = name;
        // The download runs on calledScript because Friend is not a MonoBehaviour and cannot start
        // coroutines itself.
        calledScript.StartCoroutine(ExtractPictureFromUrl(fbAppScopedId));

        SetupButtons();

    }
    public void SendAutoClick()
    {
        // Clicks only while the button is enabled and the friend is online, so a tab whose invite
        // was already clicked or whose friend is offline is skipped.
        if(btnInvite.interactable && status != Status.Offline)
            btnInvite.onClick.Invoke();
    }
    public void EnableInviteButton()//To enable/reEnable invite button.
    {
        if(gameObject != null)
        {
            // Looks the button up lazily, so these methods still work before SetupButtons has
            // cached it.
            if(btnInvite == null)
            {
                btnInvite = gameObject.transform.GetChild(6).GetComponent<Button>();
            }
            btnInvite.transform.GetChild(0).GetComponent<Text>().text = "invite";
            btnInvite.interactable = true;
        }
    }

    public void DisableInviteButton()//To disable invite button.
    {
        if(gameObject != null)
        {
            if(btnInvite == null)
            {
                btnInvite = gameObject.transform.GetChild(6).GetComponent<Button>();
            }
            btnInvite.interactable = false;
        }
    }

    public void SetSibilingIndex(int newIndex)//To set sibling index of friend tab.
    {
        if(gameObject != null)
        {
            gameObject.transform.SetSiblingIndex(newIndex);
        }
    }

    public void SetupButtons()//To setup UI game objects of Friend Tab.
    {
        btnJoin = gameObject.transform.GetChild(5).GetComponent<Button>();

        btnJoin.onClick.AddListener(() =>
        {
            // The join button stays disabled until the lookup returns. The join is forwarded only
            // if the refreshed status is Game, and SetStatus re-enables the button through
            // UpdatePlayerStatus.
            btnJoin.interactable = false;

            DatabaseManager.GetUserDetails(Constants.client, key, (value) => {
                if (value != null)
                {
                    string nickname = value.GetString("nickname");
                    string _status = value.GetString("status");
                    SetName(nickname);
                    SetStatus(_status);
                }
                if (CurStatus == Friend.Status.Game)
                {
                    FriendManager._instance.EventHandler_BtnJoin(extraData);
                }
            });            
        });

        btnInvite = gameObject.transform.GetChild(6).GetComponent<Button>();

        btnInvite.onClick.AddListener(() =>
        {
            OnSendInvite(btnInvite);
        });

        txtLabel = gameObject.transform.GetChild(4).GetComponent<Text>();
        profileImg = gameObject.transform.GetChild(0).GetComponent<Image>();
    }

    public void UpdateStatusInGame()//To update status when plyer is in game.
    {
        // In the game scene offline friends are hidden completely and joining is never offered.
        gameObject.SetActive(status != Status.Offline);
        txtLabel.gameObject.SetActive(status == Status.Offline);
        btnJoin.gameObject.SetActive(false);

        // Friends already seated in Game._instance.players keep a disabled invite button; other
        // friends see it only while online.
        if(!Game._instance.players.ContainsKey(key))
            btnInvite.gameObject.SetActive(status != Status.Offline);
        else
            btnInvite.interactable = false;
    }

    public void UpdateStatusInMenu()//To update status when player is in menu.
    {
        gameObject.SetActive(true);
        btnInvite.gameObject.SetActive(false);
        btnJoin.interactable = true;
        btnJoin.gameObject.SetActive(status == Friend.Status.Game);
        // Offline and InLobby show their label text. Game shows no label and shows the join button
        // instead.
        txtLabel.text = status == Status.Offline ? "Offline" : (status == Status.InLobby? "InLobby" : string.Empty);
        txtLabel.gameObject.SetActive(status == Status.InLobby || status == Status.Offline);
    }

    public void UpdatePlayerStatus()//To update player's status.
    {
        // Resets both buttons to a hidden, enabled "invite" state first, so the scene-specific
        // method only has to switch on what applies.
        btnJoin.gameObject.SetActive(false);
        btnJoin.interactable = true;

        btnInvite.gameObject.SetActive(false);
        btnInvite.transform.GetChild(0).GetComponent<Text>().text = "invite";
        btnInvite.interactable = true;


        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
        {
            UpdateStatusInGame();
        }
        else
        {
            UpdateStatusInMenu();
        }
    }

    public void SetStatus(string data)//To set status of player.
    {
        // An empty string means Offline, exactly "Lobby" means InLobby, and anything else means
        // Game. For Game the first five characters are dropped and the rest becomes extraData, so
        // a ten-character status leaves five. A non-empty status shorter than five characters
        // makes Remove throw.
        status = data == string.Empty ? Status.Offline : (data == "Lobby" ? Status.InLobby : Status.Game);
        if(status == Status.Game)
        {
            extraData = data.Remove(0,5);
        }
        UpdatePlayerStatus();
    }

    IEnumerator ExtractPictureFromUrl(string id)//To extract user's facebook picture.
    {
        // Drops the two-character "fb" prefix that FBManager adds to friend keys, leaving the raw
        // id for the picture URL.
        id = id.Remove(0, 2);
        WWW www = new WWW("https://graph.facebook.com/" + id + "/picture?width=128&height=128");

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // The rect is fixed at 128x128 to match the requested size; on error the existing
            // sprite is kept.
            Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f), 128);
            profileImg.sprite = sprite;
        }
        www.Dispose();
    }
    public GameObject Clone()//To clone to cache invitable friend's prefab.
    {
        // The copy still acts for this Friend's key. Its invite listeners are replaced so a click
        // disables and relabels the clone's own button, found by name rather than by index.
        GameObject tmpObj = (GameObject)Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity);
        Button cloneBtnInvite = tmpObj.transform.FindChild("BtnInvite").GetComponent<Button>();
        cloneBtnInvite.onClick.RemoveAllListeners();

        cloneBtnInvite.onClick.AddListener(() =>
        {
            OnSendInvite(cloneBtnInvite);
        });

        return tmpObj;
    }

    public void OnSendInvite(Button button)
    {
        // Disabled at once so repeated clicks wait for the lookup. When the lookup succeeds,
        // SetStatus resets the tab's invite button to an enabled "invite", so "Sent" has to be
        // written afterwards. Offline friends get no invite.
        button.interactable = false;
        DatabaseManager.GetUserDetails(Constants.client, key, (value) => {
            if (value != null)
            {
                string nickname = value.GetString("nickname");
                string _status = value.GetString("status");
                SetName(nickname);
                SetStatus(_status);
            }
            if (CurStatus == Friend.Status.InLobby || CurStatus == Friend.Status.Game)
            {
                button.transform.GetChild(0).GetComponent<Text>().text = "Sent";
                FriendManager._instance.EventHandler_BtnInvite(this);
            }
        });
    }
}
