/*
 * Fills a player's profile panel with picture, level, experience bar, chips won, hand counts and
 * money, then opens it through BackButtonManager. The stored player's seat is used later to send a
 * gift or a private message.
 */
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UserInfoPanel : MonoBehaviour
{

    [SerializeField]
    private Image profilePic;
    [SerializeField]
    private Text txtLevel;
    [SerializeField]
    private Text txtChipsWon;
    [SerializeField]
    private Text txtHandsWon;
    [SerializeField]
    private RectTransform expBarFill;
    [SerializeField]
    private Button btnSendGift;
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Text txtMoney;

    private Player player;

    public void Show(Player p)
    {
        player = p;
        // The smaller of handWon and handPlayed goes first and the larger second, so won 7 and
        // played 5 is shown as 5/7.
        int hw = player.handWon < player.handPlayed ? player.handWon : player.handPlayed;
        int hp = player.handWon > player.handPlayed ? player.handWon : player.handPlayed;

        profilePic.sprite = player.profileImg;
        txtChipsWon.text = Constants.CurrencyString(player.amountWon);
        txtHandsWon.text = hw + "/" + hp;
        txtLevel.text = Constants.GetLevelFromExp(player.exp) + "";
        txtMoney.text = Constants.CurrencyString(player.money);
        // The bar fills by scaling its x axis by the value that Constants.ExpReqForNextLevel
        // returns for the player's experience.
        expBarFill.localScale = new Vector3(Constants.ExpReqForNextLevel(player.exp), 1, 1);


        if (player.seat == 3)
        {
            inputField.interactable = false;
        }
        else
        {
            inputField.interactable = true;
        }

        BackButtonManager.instance.ShowWindow(gameObject);
    }

    public void BtnSendGift()
    {
        GiftManager.instance.OpenGiftBox(player.seat);
    }

    public void SendPrivateMessage()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            return;
        }
        // The Game component is looked up on the object named GameLogic on every send. An empty
        // input field sends nothing.
        GameObject.Find("GameLogic").GetComponent<Game>().BtnSendPrivateMessage(player.seat, inputField.text);
    }

    public void Hide()
    {
        BackButtonManager.instance.HideWindow();
    }
}
