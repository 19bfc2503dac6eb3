/*
 * Lets the player create or join a private room whose boot stake is a multiple of 250 chosen on a
 * slider. ShowPrivateTable caps the slider from the player's coins, and the amount buttons step it
 * while held. OnBootAmountChange turns the slider value into the boot and its limits. On success,
 * both creating and joining store room data in Game and load the Game scene; failures hide the
 * Overlay and show a message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using PlayerIOClient;

public class PrivateTableUI : MonoBehaviour {

    private const int BOOT_AMOUNT = 250;
    [SerializeField]
    private Text txtBootAmount;

    [SerializeField]
    private Text txtChaalLimit;

    [SerializeField]
    private Text txtPotLimit;

    [SerializeField]
    private Slider bootSlider;

    [SerializeField]
    private GameObject joinPanel;

    /// <summary>
    /// Set by the amount buttons and read by the repeating step in UpdateBootAmount.
    /// </summary>
    private bool btnPressed;
    private int dir;

    private int bootAmount = BOOT_AMOUNT;

    private string roomId;

    public void ShowPrivateTable()
    {
        // The allowed boot is 2% of coins, counted in steps of 250. With 100000 coins it is 2000,
        // the loop runs seven times down to 250, and the slider spans 1 to 8, which is boots of
        // 250 to 2000. With 12500 coins or fewer, the range stays at 1, so only 250 is possible.
        int allowedBoot = Mathf.RoundToInt(PlayerProfile.Coins * 0.02f);
        int maxStep = 0;
        while (allowedBoot > BOOT_AMOUNT)
        {
            allowedBoot -= BOOT_AMOUNT;
            maxStep++;
        }

        bootSlider.minValue = 1;
        bootSlider.maxValue = maxStep + 1;
        bootSlider.value = 1;

        BackButtonManager.instance.ShowWindow(gameObject);
    }

    private void UpdateBootAmount()
    {
        if (btnPressed)
        {
            // Slider values are clamped to its min and max, and the method schedules itself again
            // every 0.15 seconds until OnAmountBtnUp clears btnPressed.
            bootSlider.value += dir;
            Invoke("UpdateBootAmount", 0.15f);
        }
    }

    private void CreateRoom()
    {
        Overlay.instance.Show();
        Dictionary<string, string> joinInfo = new Dictionary<string, string>();
        joinInfo.Add("roomType", "9");
        joinInfo.Add("bootAmount", bootAmount.ToString());
        joinInfo.Add("tier", PlayerProfile.TierIndex.ToString());
        // Stored on Game as well as sent to the server in joinInfo.
        Game.customBootAmount = bootAmount;

        RoomManager.CreateRoom(Constants.client, string.Empty, "GameRoom", false, joinInfo
                                    , new PlayerIOClient.Callback<string>(OnRoomCreated)
                                    , new PlayerIOClient.Callback<PlayerIOError>(OnRoomCreateFailed));
    }

    private void JoinRoom()
    {
        if (string.IsNullOrEmpty(roomId))
        {
            MessageBox._instance.Show("Please enter a valid code.");
            return;
        }

        Overlay.instance.Show();
        Dictionary<string, string> joinInfo = new Dictionary<string, string>();
        joinInfo.Add("nickname", PlayerProfile.UniqueId);
        joinInfo.Add("roomType", "9"); // For matching room type

        RoomManager.JoinRoom(Constants.client, -1, roomId
                                , joinInfo
                                , new PlayerIOClient.Callback<PlayerIOClient.Connection>(OnRoomJoin)
                                , new PlayerIOClient.Callback<PlayerIOClient.PlayerIOError>(OnRoomJoinFailed));
    }

    public void OnStartPrivateTable()
    {
        CreateRoom();
    }

    public void OnClosePrivateTable()
    {
        // A join panel at full scale is taken as open, so HideWindow is called one extra time.
        if (joinPanel.transform.localScale == Vector3.one)
        {
            BackButtonManager.instance.HideWindow();
        }

        BackButtonManager.instance.HideWindow();
    }

    public void OnJoinTable()
    {
        BackButtonManager.instance.ShowWindow(joinPanel);
    }

    public void OnJoinTableCancel()
    {
        BackButtonManager.instance.HideWindow();
    }

    public void OnStartJoin()
    {
        JoinRoom();
    }

    public void OnRoomCodeChange(string code)
    {
        roomId = code;
    }

    public void OnAmountBtnDown(int dir)
    {
        btnPressed = true;
        this.dir = dir;
        UpdateBootAmount();
    }

    public void OnAmountBtnUp()
    {
        btnPressed = false;
    }

    public void OnBootAmountChange(Slider slider)
    {
        // The boot is the slider value times 250, the chaal limit is 128 boots and the pot limit
        // is 1024 boots. A slider value of 3 gives a boot of 750, a chaal limit of 96000 and a pot
        // limit of 768000.
        bootAmount = Mathf.RoundToInt(BOOT_AMOUNT * slider.value);
        txtBootAmount.text = Constants.CurrencyString(bootAmount);
        txtChaalLimit.text = Constants.ShortCurrencyString(bootAmount * 128);
        txtPotLimit.text = Constants.ShortCurrencyString(bootAmount * 1024);
    }

    /// <summary>
    /// No connection is made here. The room id, the creator flag and a nickname/roomType join
    /// dictionary are stored in Game, and joinInGameScene is set, before the Game scene loads.
    /// </summary>
    private void OnRoomCreated(string roomId)
    {
        Game.roomId = roomId;
        Game.isCreater = true;
        Game.gameRoomType = GameRoomType.PRIVATE;
        Dictionary<string, string> joinInfo = new Dictionary<string, string>();
        joinInfo.Add("nickname", PlayerProfile.UniqueId);
        joinInfo.Add("roomType", "9"); // For matching room type
        Game.joinData = joinInfo;
        Game.joinInGameScene = true;

        LevelManager.LoadLevel("Game");
    }

    private void OnRoomCreateFailed(PlayerIOError playerIOError)
    {
        Overlay.instance.Hide();
        MessageBox._instance.Show("Please check your internet connection.");       
    }

    /// <summary>
    /// A joiner already holds a connection, which goes to Game along with the typed room id.
    /// </summary>
    private void OnRoomJoin(Connection connection)
    {
        Game.gameConnection = connection;
        Game.roomId = roomId;
        Game.gameRoomType = GameRoomType.PRIVATE;
        LevelManager.LoadLevel("Game");
    }

    private void OnRoomJoinFailed(PlayerIOError playerIOError)
    {
        Overlay.instance.Hide();

        // Only RoomIsFull gets its own text. Unknown room and unknown server type share one
        // message, and every other code gets the connection hint.
        if (playerIOError.ErrorCode == PlayerIOClient.ErrorCode.RoomIsFull)
        {
            MessageBox._instance.Show("Room is full.");
        }
        else if (playerIOError.ErrorCode == PlayerIOClient.ErrorCode.UnknownRoom)
        {
            MessageBox._instance.Show("Can't connect to server.");
        }
        else if (playerIOError.ErrorCode == PlayerIOClient.ErrorCode.UnknownServerType)
        {
            MessageBox._instance.Show("Can't connect to server.");
        }
        else
        {
            MessageBox._instance.Show("Please check your internet connection.");
        }
    }

}
