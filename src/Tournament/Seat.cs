using UnityEngine;

//A seat of the tournament table; Tournament sends it messages.
public class Seat : MonoBehaviour
{
    [SerializeField]
    private GameObject hand;//Three card sprites.
    [SerializeField]
    private GameObject btnSit;
    [SerializeField]
    private TextMesh txtName;
    [SerializeField]
    private TextMesh txtMoney;
    [SerializeField]
    private SpriteRenderer profileImg;
    [SerializeField]
    private SpriteChatBubble chatBubble;

    private Player player;

    void TookSeat(Player p)
    {
        player = p;
        txtName.text = string.IsNullOrEmpty(p.Nickname) ? p.UniqueId : p.Nickname;
        txtMoney.text = Constants.ShortCurrencyString(p.money);
        profileImg.color = Color.white;
        btnSit.SetActive(false);
        //Others come with their unique id only: the name is in their player object, as PlayerSpot reads it.
        if (p.Nickname == null)
            DatabaseManager.GetUserDetails(Constants.client, p.UniqueId, r =>
            {
                if (r == null) return;
                p.SetNickName(r.GetString("nickname"));
                if (player == p)
                    txtName.text = p.Nickname;
            });
    }

    void EnableSit()
    {
        if (player == null)
            btnSit.SetActive(true);
    }

    void LeftSeat()
    {
        player = null;
        txtName.text = string.Empty;
        txtMoney.text = string.Empty;
        HideHand();
        chatBubble.HideChatBubble();
    }

    void ShowHand()
    {
        hand.SetActive(true);
        SetCards();
    }

    //Card faces where the hand is known, backs otherwise.
    void SetCards()
    {
        for (int i = 0; i < 3; i++)
        {
            int index = player.hand.cards[i].Index;
            hand.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = index < 0 ? Tournament.CardBackSprite : Tournament.CardSprites[index];
        }
    }

    void HideHand()
    {
        hand.SetActive(false);
    }

    //Not enough money to play: the cards go.
    void HideCard()
    {
        HideHand();
    }

    void SetMoney(int amount)
    {
        txtMoney.text = Constants.ShortCurrencyString(amount);
    }

    void DrawTokens(int amount)
    {
        TokenManager._instance.SetTokenForAmount(amount, transform.FindChild("Token").position);
    }

    //New round: the seat plays again.
    void Active()
    {
        profileImg.color = Color.white;
    }

    void TimeOut()
    {
        profileImg.color = new Color(0.35f, 0.35f, 0.35f, 1f);
        HideHand();
    }

    void ShowChatMessage(string msg)
    {
        chatBubble.ShowChatBubble(msg);
    }
}
