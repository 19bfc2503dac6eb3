/*
 * Drives one seat at a card table. While the seat is empty it shows sit or invite buttons; once
 * someone sits it shows their name, avatar, turn label, chip animations, gifts and a win crown.
 * Start caches child objects by path, so most methods rely on it having run first. TookSeat and
 * LeftSeat flip isSeatEmpty, which gates the buttons and gift tweens. Profile data arrives
 * asynchronously from DatabaseManager and is dropped if the seat changed occupant meanwhile; card
 * actions go to CardDealer keyed by the player's seat number.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSpot : MonoBehaviour
{
    public Texture2D defaultImg;
    public Texture2D maskImg;
    public GameObject chatBubble;

    [SerializeField]
    private GameObject token;

    /// <summary>
    /// DrawTokens uses entries 0 and 1 as the two legs of the chip animation, so this needs at
    /// least two positions.
    /// </summary>
    [SerializeField]
    private Vector3[] tokenTweenPositions;

    [SerializeField]
    private Vector3[] tipTokenTweenPositions;

    [SerializeField]
    private UserInfoPanel userInfoPanel;

    /// <summary>
    /// Starts true and turns false only at the end of TookSeat; LeftSeat sets it back to true.
    /// </summary>
    private bool isSeatEmpty = true;
    private GameObject hand;
    private GameObject btnSit;
    private GameObject btnInvite;
    private GameObject btnSendGift;

    private GameObject tokenObj;
    private GameObject crown;

    private SpriteRenderer profileImg;
    private TextMesh playerNameTextMesh;
    private TextMesh turnTypeTextMesh;
    private SpriteTimer timer;
    private Sprite defaultGift;

    private Player player;
    private bool isCardInHand;
    /// <summary>
    /// Set only by the database callbacks for the current occupant and cleared in LeftSeat;
    /// ShowUserInfoPanel does nothing while it is false.
    /// </summary>
    private bool isProfileFetched = false;
    /// <summary>
    /// World position of the gift button captured in Start, used as the end point of every gift
    /// tween.
    /// </summary>
    private Vector3 giftPostion;

    void Start()
    {
        hand = transform.FindChild("Hand").gameObject;
        profileImg = transform.FindChild("Profile Details/PlayerImg").GetComponent<SpriteRenderer>();
        playerNameTextMesh = transform.FindChild("Profile Details/txtName").GetComponent<TextMesh>();
        turnTypeTextMesh = transform.FindChild("Profile Details/txtType").GetComponent<TextMesh>();
        tokenObj = transform.FindChild("Token").gameObject;
        timer = transform.FindChild("imgTimer").GetComponent<SpriteTimer>();

        btnSit = transform.FindChild("btnSit").gameObject;
        btnInvite = transform.FindChild("btnInvite").gameObject;
        btnSendGift = transform.FindChild("btnSendGift").gameObject;
        defaultGift = btnSendGift.GetComponent<SpriteRenderer>().sprite;
        // The default sprite is read before the button is hidden so that LeftSeat can restore it
        // after a gift has replaced it.
        btnSendGift.SetActive(false);
        giftPostion = btnSendGift.transform.position;

        EnableInviteButton();
        // Clicks on the avatar stay disabled while the seat is empty; SetProfileImage turns the
        // collider back on.
        profileImg.GetComponent<CircleCollider2D>().enabled = false;

        crown = transform.FindChild("crown").gameObject;
        crown.gameObject.SetActive(false);
    }

    public void EnableInviteButton()
    {
        if (!isSeatEmpty)
            return;

        btnSit.SetActive(false);

        // The seat at sibling index 3 never gets an invite button; LeftSeat may show the sit
        // button there instead.
        if (gameObject.transform.GetSiblingIndex() == 3)
            return;

		// The invite button shows in any non-private room, and in a private room only for its
		// creator.
		if (Game.gameRoomType != GameRoomType.PRIVATE ||
			(Game.gameRoomType == GameRoomType.PRIVATE && Game.isCreater))
	        btnInvite.SetActive(true);
	    btnSit.SetActive(false);
    }

    public void DisableInviteButton()
    {
        btnInvite.SetActive(false);
    }

    public void EnableSitButton()
    {
        if (!isSeatEmpty)
            return;

        btnSit.SetActive(true);
        btnInvite.SetActive(false);
    }

    public void DisableSitButton()
    {
        btnSit.SetActive(false);
    }

    /// <summary>
    /// Shows "New Player" until a name is known. For another user, a stock avatar 0 is shown first
    /// and SetPlayerDetails fills in name and image later. For the local user, name and image come
    /// straight from PlayerProfile, with stock avatar 0 when no profile texture exists.
    /// </summary>
    public void TookSeat(Player p)
    {
        player = p;

        playerNameTextMesh.text = "New Player";
        turnTypeTextMesh.text = string.Empty;

        DisableSitButton();
        DisableInviteButton();
        btnSendGift.SetActive(true);

        if (p.UniqueId != PlayerProfile.UniqueId)
        {
            SetProfileImage(AvatarManager.GetMaskedSprite(0));
            SetPlayerDetails();
        }
        else
        {
            playerNameTextMesh.text = PlayerProfile.Nickname;

            if (PlayerProfile.profileTexture2D != null)
            {
                if (PlayerProfile.IsGuest)
                    SetProfileImage(AvatarManager.GetMaskedSprite(PlayerProfile.AvatarIndex));
                else
                    SetProfileImage(WebImageManager.GetImageSprite(TextureMask.CreateUsingMaskAlpha(PlayerProfile.profileTexture2D, maskImg), 56f));
            }
            else
                SetProfileImage(AvatarManager.GetMaskedSprite(0));

            // Only the stats are refreshed here, and the player == p check discards a reply that
            // arrives after the seat has changed hands.
            DatabaseManager.GetUserDetails(Constants.client, player.UniqueId, delegate(PlayerIOClient.DatabaseObject result)
            {
                if (result != null && player == p)
                {
                    player.SetProfileDetails(result.GetString("nickname"), result.GetInt("handplayed"), result.GetInt("handwon"), result.GetInt("amount"), result.GetInt("exp"));
                    isProfileFetched = true;
                }
            });
        }

        // Set last, so the buttons disabled above are not re-enabled by the isSeatEmpty checks in
        // the enable methods.
        isSeatEmpty = false;
    }

    public void LeftSeat(int seat)
    {
        isSeatEmpty = true;

        playerNameTextMesh.text = string.Empty;

        // The sit button appears only when the local player has no seat (-1) and this is the
        // index-3 seat; otherwise the invite rules apply.
        if (Game._instance.GetLocalPlayer().seat == -1 &&
			gameObject.transform.GetSiblingIndex() == 3)
            EnableSitButton();
        else
            EnableInviteButton();

        profileImg.GetComponent<CircleCollider2D>().enabled = false;
        timer.StopTimer();

        Debug.Log("LeftUser Seat: " + seat);
        // Uses the seat argument because player is cleared just below.
        CardDealer.instance.ReturnCardToDeck(seat);
        isCardInHand = false;
        player = null;

        btnSendGift.GetComponent<SpriteRenderer>().sprite = defaultGift;
        btnSendGift.SetActive(false);

        chatBubble.GetComponent<SpriteChatBubble>().HideChatBubble();

        // The crown is shrunk and stopped as well as hidden, matching the reset done in
        // StartingNewRound.
        crown.transform.localScale = Vector3.zero;
        crown.SetActive(false);
        crown.GetComponent<CrownOscillate>().enabled = false;

        isProfileFetched = false;
    }

    /// <summary>
    /// Stores the sprite on the Player as well as the renderer and enables avatar clicks; player
    /// must already be set.
    /// </summary>
    private void SetProfileImage(Sprite sprite)
    {
        player.profileImg = sprite;
        profileImg.sprite = sprite;
        profileImg.GetComponent<CircleCollider2D>().enabled = true;
    }

    private void ImageCallback(Texture2D tex)
    {
        SetProfileImage(AvatarManager.GetMaskedSprite(tex, 64));
    }

    /// <summary>
    /// The occupant is captured in p so that the callback can ignore a reply once the seat has
    /// changed. An avatar index of -1 loads a web picture for ids without "guest", using the id
    /// minus its first two characters (e.g. "ab123" becomes "123"); a guest keeps the stock avatar.
    /// </summary>
    private void SetPlayerDetails()
    {
        Player p = player;
        DatabaseManager.GetUserDetails(Constants.client, p.UniqueId, delegate(PlayerIOClient.DatabaseObject result)
        {
            if (result == null || player != p) return;

            isProfileFetched = true;
            playerNameTextMesh.text = result.GetString("nickname");
            player.SetProfileDetails(result.GetString("nickname"), result.GetInt("handplayed"), result.GetInt("handwon"), result.GetInt("amount"), result.GetInt("exp"));

            int index = result.GetInt("avatar");

            if (index == -1)
            {
                if (!this.player.UniqueId.Contains("guest"))
                    WebImageManager.LoadPicture(this.player.UniqueId.Remove(0,2), defaultImg, this, ImageCallback, 128, 128);
            }
            else
                SetProfileImage(AvatarManager.GetMaskedSprite(index));
        });
    }

    /// <summary>
    /// Ignored on an empty seat, so isCardInHand stays false there.
    /// </summary>
    public void OnCardDealComplete()
    {
        if (player == null)
            return;

        this.isCardInHand = true;
    }

    /// <summary>
    /// This and the following card actions read player.seat, so they need an occupied seat.
    /// </summary>
    public void ActivateHand()
    {
        CardDealer.instance.SetPlayerCardActive(player.seat, true);
    }

    public void Packed()
    {
        CardDealer.instance.ReturnCardToDeck(player.seat);
        UpdateTurnType("Pack", string.Empty);
        isCardInHand = false;
    }

    public void TimedOut()
    {
        // The grey tint stays until StartingNewRound restores white.
        profileImg.color = new Color(0.35f, 0.35f, 0.35f, 1f);
        Packed();
    }

    public void TurnCards(bool sideShow = false)
    {
        CardDealer.instance.TurnCard(player.seat, player, sideShow);
    }

    public void StartingNewRound()
    {
        profileImg.color = Color.white;
        turnTypeTextMesh.text = string.Empty;
        crown.transform.localScale = Vector3.zero;
        crown.GetComponent<CrownOscillate>().enabled = false;
    }

    public Player GetPlayer()
    {
        return this.player;
    }

    /// <summary>
    /// Ignored on an empty seat or for a gift with no id. The gift sprite flies from the sender to
    /// giftPostion in 0.5 s, and its sound plays only when the tween finishes.
    /// </summary>
    public void TweenGift(Vector3 senderPosition, Gift gift)
    {
        if (isSeatEmpty)
            return;

        if (string.IsNullOrEmpty(gift.giftId))
            return;

        btnSendGift.GetComponent<SpriteRenderer>().sprite = gift.sprite;

        AudioSource giftAudio = gameObject.GetComponent<AudioSource>();
        giftAudio.clip = gift.audio;

        TweenPosition tween = btnSendGift.GetComponent<TweenPosition>();

        tween.StartTween(senderPosition, giftPostion, 0.5f, delegate()
        {
            giftAudio.Play();
        });
    }

    /// <summary>
    /// Reuses one token object. It snaps to the local origin, shows the short amount, moves 0.25 s
    /// to the first position and 0.5 s to the second, then hides. A new call during the animation
    /// restarts it from the origin.
    /// </summary>
    public void DrawTokens(int amount)
    {
        turnTypeTextMesh.text = player.blind ? "Blind" : "Seen";

        tokenObj.transform.localPosition = Vector3.zero;

        TextMesh tokenValueLabel = tokenObj.transform.GetChild(0).GetComponent<TextMesh>();
        tokenValueLabel.text = Constants.ShortCurrencyString(amount);

        _TweenPosition tween = tokenObj.GetComponent<_TweenPosition>();
        tokenObj.SetActive(true);

        tween.StartTween(Vector3.zero, tokenTweenPositions[0], 0.25f, delegate()
        {
            tween.StartTween(tokenObj.transform.localPosition, tokenTweenPositions[1], 0.5f, delegate()
            {
                tokenObj.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Spawns a fresh token on each call, so overlapping tips animate independently. Each shows a
    /// fixed 200 and is destroyed after its two-leg tween.
    /// </summary>
    public void DrawTokenToDealer()
    {
        GameObject tObj = Instantiate(token, Vector3.zero, Quaternion.identity) as GameObject;
        tObj.transform.SetParent(transform, false);
        tObj.transform.localPosition = Vector3.zero;

        TextMesh tokenValueLabel = tObj.transform.GetChild(0).GetComponent<TextMesh>();
        tokenValueLabel.text = Constants.CurrencyString(200);

        _TweenPosition tween = tObj.GetComponent<_TweenPosition>();
        tObj.SetActive(true);

        tween.StartTween(Vector3.zero, tipTokenTweenPositions[0], 0.25f, delegate()
        {
            tween.StartTween(tObj.transform.localPosition, tipTokenTweenPositions[1], 0.5f, delegate()
            {
                Destroy(tObj);
            });
        });
    }

    public void UpdateTurnType(string turnType, string curStake)
    {
        // The stake goes on a second line; Packed passes an empty stake, leaving only "Pack".
        turnTypeTextMesh.text = turnType + "\n" + curStake;
    }

    public void ShowChatMessage(string msg)
    {
        ShowChatBubble(msg);
    }

    private void ShowChatBubble(string text)
    {
        chatBubble.GetComponent<SpriteChatBubble>().ShowChatBubble(text);
    }

    public void ShowWinCrown()
    {
        crown.gameObject.SetActive(true);
        crown.GetComponent<_TweenScale>().StartTween(null);
        crown.GetComponent<CrownOscillate>().enabled = true;
    }

    public void ShowUserInfoPanel()
    {
        // Stays closed until a database reply for the current occupant has arrived.
        if (!isProfileFetched) return;

        userInfoPanel.Show(player);
    }

    public void OpenGiftPanel()
    {
        // The gift box is opened for this seat's number, so the seat must be occupied.
        GiftManager.instance.OpenGiftBox(player.seat);
    }
}
