/*
 * Builds the gift shop panel, lets the local player pick a gift for the player in a chosen seat or
 * for everyone, and animates gifts moving between seats. Start fills the panel from the gifts
 * array and scales each price. Clicking an item calls SendGift, which passes the choice to
 * Game._instance and closes the window that OpenGiftBox opened. SendGiftToSeat plays the tween for
 * a gift that has been sent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GiftManager : MonoBehaviour {


    public static GiftManager instance;

    [SerializeField]
    Gift[] gifts;

    [SerializeField]
    PlayerSpot[] playerSpot;

    [SerializeField]
    GameObject uiWindow;

    Player receiver;

    bool sendToAll;

    [SerializeField]
    Transform giftPanel;

    [SerializeField]
    Transform giftItemPrefab;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SetupGiftItemPanel();
    }


    /// <summary>
    /// Each receiving seat's spot tweens the gift from the sender's spot position; seat numbers
    /// index playerSpot directly.
    /// </summary>
    public void SendGiftToSeat(int senderSeat, int[] recieversSeat, string giftId)
    {
        Vector3 senderPosition = playerSpot[senderSeat].transform.position;

        for (int i = 0; i < recieversSeat.Length; i++)
        {
           
            playerSpot[recieversSeat[i]].TweenGift(senderPosition, GetGift(giftId));
        }
    }

    public void SendGift(int giftIndex)
    {
        // Ids that start with fb or contain simple pass unchanged; any other id gets the simple
        // prefix, so 123 becomes simple123.
        string id = receiver.UniqueId;
        if (receiver.UniqueId.StartsWith("fb"))
            id = receiver.UniqueId;
        else if (receiver.UniqueId.Contains("simple"))
            id = receiver.UniqueId;
        else
            id = "simple" + receiver.UniqueId;

        Game._instance.BtnSendGift(sendToAll, id, gifts[giftIndex].giftId, gifts[giftIndex].price);
        CloseGifeBox();
    }

    public void OpenGiftBox(int seatIndex)
    {
        // Remembers the seat's player for SendGift; the fixed child path leads to the Text that
        // shows the local player's money.
        receiver = playerSpot[seatIndex].GetPlayer();
        uiWindow.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = Constants.CurrencyString(Game._instance.GetLocalPlayer().money);    
        BackButtonManager.instance.ShowWindow(uiWindow);
    }

    public void CloseGifeBox()
    {
        receiver = null;
        BackButtonManager.instance.HideWindow();
    }

    public Gift GetGift(string giftId)
    {
        Gift gift = new Gift();
        // Searches linearly by id; an unknown id returns a default new Gift().
        for (int i = 0; i < gifts.Length; i++)
        {
            if (giftId == gifts[i].giftId)
            {
                gift = gifts[i];
                break;
            }
        }
        return gift;
    }  

    public void ToggelSendToAll()
    {
        sendToAll = sendToAll ? false : true;
    }


    void SetupGiftItemPanel()
    {
        for (int i = 0; i < gifts.Length; i++)
        {
            Transform itemObj = Instantiate(giftItemPrefab, Vector3.zero,Quaternion.identity) as Transform;
            // Scales each price once at setup; with a price of 10 and a multiplier of 5, the panel
            // shows 50 and SendGift passes 50.
            gifts[i].price = Grid.GetGiftGrid() * gifts[i].price;
            itemObj.SetParent(giftPanel, false);

            itemObj.GetChild(0).GetComponent<Image>().sprite = gifts[i].sprite;
            itemObj.GetChild(1).GetComponent<Text>().text = gifts[i].price.ToString();
            itemObj.GetComponent<Button>().onClick.AddListener(() => {
                // The item's sibling index picks the gift, so the panel's children must stay in
                // the same order as gifts.
                SendGift(itemObj.GetSiblingIndex());
            });

           itemObj.localScale = Vector3.one; ;
        }
    }

}
