/*
 * Edits the player's nickname and avatar choice as working copies, seeded from PlayerProfile when
 * the panel opens, and sends them to Lobby.UpdatePlayerRecord on save only if either one changed.
 * For non-guests, Start also adds a tile that shows the saved Facebook picture, fetching and
 * saving it first when no saved picture exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class ProfilePanel : MonoBehaviour {

    [SerializeField]
    private GridLayoutGroup avatarPanels;

    [SerializeField]
    private GameObject avatarPanelObj;

    [SerializeField]
    private InputField nameInputField;

    [SerializeField]
    private Text txtError;
    
    private string nickname;

    private int avatarImageIndex;

    void Start () {
        SetFbProfilePic();	
	}

    private void SetFbProfilePic()
    {
        if (!PlayerProfile.IsGuest)
        {
            Sprite sprite = AvatarManager.ReadSaveProfileImg();

            if (sprite != null)
            {
                GameObject go = Instantiate(avatarPanelObj, Vector3.zero, Quaternion.identity) as GameObject;

                Image img = go.transform.GetChild(0).GetChild(0).GetComponent<Image>();
                RectTransform rect = go.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();

                rect.sizeDelta = new Vector2(180, 180);
                img.sprite = sprite;

                // SetParent keeps the world scale by default, so the local scale is reset to one
                // to fit the grid.
                go.transform.SetParent(avatarPanels.transform);
                go.transform.localScale = Vector3.one;
                Button btn = go.GetComponent<Button>();
                btn.onClick.RemoveAllListeners();

                btn.onClick.AddListener(delegate
                {
                    // -1 selects this picture rather than one of the numbered avatars.
                    BtnUpdateAvatarIndex(-1);
                });
            }
            else
            {
                // Once the picture is fetched and saved, the method runs again to build the tile;
                // if reading it back still returns null, it fetches again.
                FBManager.FetchProfilePic(delegate (Texture2D obj)
                {
                    AvatarManager.SaveFbPlayerImg(obj);
                    SetFbProfilePic();
                });
            }
        }
    }

    public void OpenProfilePanel()
    {
        nameInputField.text = PlayerProfile.Nickname;
        nickname = PlayerProfile.Nickname;
        avatarImageIndex = PlayerProfile.AvatarIndex;
        txtError.text = string.Empty;
        BackButtonManager.instance.ShowWindow(gameObject);
    }

    public void OnEndEditNickname(Text txtName)
    {
        string nick = txtName.text;

        // Accepts 3 or more characters that don't start with a digit: "ab" gets the length error,
        // "1abc" gets the digit error, and an empty name also gets the length error.
        if (!string.IsNullOrEmpty(nick) && nick.Length >= 3 && !IsFirstCharNumber(nick))
        {
            nickname = nick;
        }
        else
        {
            // On rejection the working copy falls back to the stored nickname, so an invalid edit
            // is never sent on save.
            nickname = PlayerProfile.Nickname;
            txtError.text = nick.Length < 3 ? "Nickname should be above 2 characters." : IsFirstCharNumber(nick) ?
                                "Nickname can't start with number.": "Nickname is not valid.";
        }
    }

    public void BtnUpdateAvatarIndex(int index)
    {
        avatarImageIndex = index;
    }

    public void BtnSaveChanges()
    {

        if (avatarImageIndex != PlayerProfile.AvatarIndex || PlayerProfile.Nickname != nickname)
        {
            Lobby.instance.UpdatePlayerRecord(nickname, avatarImageIndex);
        }

        BackButtonManager.instance.HideWindow();
    }

    private bool IsFirstCharNumber(string text)
    {
        // In .NET, \d also matches non-ASCII digits, so those count as a leading number too.
        MatchCollection mCol = Regex.Matches(text, @"^\d");
        return mCol.Count > 0 ? true : false;
    }

    private bool IsContainOnlyAlphaNum(string text)
    {
        // Matches only the letters A-Z, digits and square brackets; because of the *, the empty
        // string matches as well.
        MatchCollection mCol = Regex.Matches(text, @"^[A-Za-z0-9\[\]]*$");
        return mCol.Count > 0 ? true : false;
    }
}
