/*
 * Runs the main menu scene: it shows the player's profile, lets the player swipe between the level
 * buttons, and joins or creates game rooms. Awake fills the button arrays before the swipe handler
 * can use them and subscribes to sceneLoaded, and OnDestroy undoes both. Each game button runs
 * JoinGameRoom behind a connection check; that stores join data on Game, then either joins a
 * matching room or creates one. The callbacks then retry, report the failure, or load the Game
 * scene. Whenever this scene loads, coins from the last match are settled and any pending invite
 * is tried.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using PlayerIOClient;
using System;

public class MainMenu : MonoBehaviour
{

	[SerializeField]
	private GameObject settingPanelObj;

	[SerializeField]
	private GameObject dailyRewardObj;

	[SerializeField]
	private GameObject gameButtonPanel;

	[SerializeField]
	private float tweenTime = 1f;

	/// <summary>
	/// Parallel arrays indexed by child order under gameButtonPanel, filled once in
	/// SetUpLevelButtons.
	/// </summary>
	RectTransform[] levelButtonTransforms;
	Button[] levelButtons;
	TweenRectTransform[] levelButtonTween;

	private int activeButton = 0;
	private Dictionary<string, string> joinData = new Dictionary<string, string>();
	/// <summary>
	/// Counts retries after a failed random join; cleared on success or when giving up.
	/// </summary>
	private int roomJoinAttempt = 0;
	/// <summary>
	/// Set only while an invite join is in flight, so a failure is reported at once instead of
	/// retried.
	/// </summary>
	private bool joiningInvitedRoom = false;
	private int selectedRoomType;
	private bool isVariationPanelActive = false,isVipPanelActive = false;

	void Awake()
	{
		SetUpLevelButtons();
		SetPlayerDetails();
		SceneManager.sceneLoaded += OnSceneWasLoaded;
		AddGestureRecognizers();
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneWasLoaded;
		RemoveGestureRecognizers();
	}

	void OnSceneWasLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		if (scene.name == "MainMenu")
		{
			JoinInvitedRoom();
			// Example: Coins 10000 and CoinsInGame 8500 give -1500, reported as lost 1500 when
			// coming back from the Game scene; the balance is then persisted as 8500.
			PlayerProfile.coinsChange = PlayerProfile.CoinsInGame - PlayerProfile.Coins;
			if (LevelManager.PreviousLevelName == "Game" && PlayerProfile.coinsChange != 0)
			{
				string tmpString = PlayerProfile.coinsChange < 0 ? "lost " : "earn ";
				string msg = string.Format("You {0} {1} in your last match.", tmpString, Constants.CurrencyString(Mathf.Abs(PlayerProfile.coinsChange)));
				MessageBox._instance.Show(msg, null, MessageBoxType.NONE);
				PlayerProfile.coinsChange = 0;
			}
			// Runs on every load of this scene, not only after a match, so CoinsInGame must
			// already hold the true balance.
			PlayerProfile.Coins = PlayerProfile.CoinsInGame;
		}
	}

	void OnBackButtonPressed()
	{
		PlayerProfile.LogOut();
		LevelManager.LoadLevel("Authentication");
	}

	void SetPlayerDetails()
	{
		// Lookups use fixed hierarchy paths, so renaming or moving these objects breaks the menu
		// at Awake.
		GameObject.Find("Button Canvas/Player Profile Panel/Mask/Profile Pic").GetComponent<Image>().sprite = WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D, 100f);
		GameObject.Find("Button Canvas/Player Profile Panel/Lvl Star/Text").GetComponent<Text>().text = "Level " + Constants.GetLevelFromExp(PlayerProfile.Exp);
		GameObject.Find("Button Canvas/Player Profile Panel/ExpBarFill").GetComponent<RectTransform>().localScale = new Vector3(Constants.ExpReqForNextLevel(PlayerProfile.Exp), 1, 1);
		GameObject.Find("Button Canvas/Button Panel/BtnStore/Text").GetComponent<Text>().text = Constants.CurrencyString(PlayerProfile.Coins);
	}

	void AddGestureRecognizers()
	{
		TKSwipeRecognizer swipeRecognizer = new TKSwipeRecognizer(TKSwipeDirection.Horizontal);
		swipeRecognizer.gestureRecognizedEvent += delegate (TKSwipeRecognizer r)
		{
			// A left swipe moves to the next button and a right swipe to the previous one,
			// stopping at either end of the array.
			if (r.completedSwipeDirection == TKSwipeDirection.Left)
			{
				if (activeButton != levelButtons.Length - 1)
				{
					SetActiveButton(activeButton + 1);
				}
			}
			else if (r.completedSwipeDirection == TKSwipeDirection.Right)
			{
				if (activeButton != 0)
				{
					SetActiveButton(activeButton - 1);
				}
			}
		};

		TouchKit.addGestureRecognizer(swipeRecognizer);
	}

	void SetUpLevelButtons()
	{
		// Array sizes come from the panel's child count, so every child must carry RectTransform,
		// Button and TweenRectTransform components.
		levelButtonTransforms = new RectTransform[gameButtonPanel.transform.childCount];
		levelButtons = new Button[gameButtonPanel.transform.childCount];
		levelButtonTween = new TweenRectTransform[gameButtonPanel.transform.childCount];

		for (int i = 0; i < gameButtonPanel.transform.childCount; i++)
		{
			levelButtonTransforms[i] = gameButtonPanel.transform.GetChild(i).GetComponent<RectTransform>();
			levelButtons[i] = gameButtonPanel.transform.GetChild(i).GetComponent<Button>();
			levelButtonTween[i] = gameButtonPanel.transform.GetChild(i).GetComponent<TweenRectTransform>();
		}
	}

	void SetActiveButton(int active)
	{
		for (int i = 0; i < levelButtonTransforms.Length; i++)
		{
			// Buttons are laid out 400 units apart relative to the active one: with active 1,
			// button 0 goes to -400, button 1 to 0 and button 2 to +400.
			levelButtonTween[i].Move(new Vector2((i - active) * 400, 0), tweenTime);

			// Only the centred button is full size and clickable; the others shrink to 0.7 and are
			// disabled.
			if (i == active)
			{
				levelButtonTween[i].Scale(Vector3.one, tweenTime);
				levelButtons[i].interactable = true;
			}
			else
			{
				levelButtonTween[i].Scale(new Vector3(0.7f, 0.7f, 0.7f), tweenTime);
				levelButtons[i].interactable = false;
			}
		}
		activeButton = active;
	}

	void RemoveGestureRecognizers()
	{
		TouchKit.removeAllGestureRecognizers();
	}

	void JoinGameRoom(int gameRoomType)
	{
		// A balance under 2000 blocks every game type before any panel or overlay changes.
		if (PlayerProfile.Coins < 2000)
		{
			MessageBox._instance.Show("You don't have enough money to play.", null, MessageBoxType.NONE);
			return;
		}
		HideActivePanel();
		selectedRoomType = gameRoomType;
		Overlay.instance.Show();
		// A fresh dictionary is built on each attempt, and Game keeps the same reference for the
		// Game scene.
		joinData = new Dictionary<string, string>();
		joinData.Add("nickname", PlayerProfile.UniqueId);
		joinData.Add("roomType", gameRoomType.ToString());

		Game.joinData = joinData;
		Game.gameRoomType = gameRoomType;

		// An existing room matching both type and the player's coin tier is reused; otherwise a
		// new room is created with those two values as room data.
		Room room = RoomManager.instance.IsRoomAvailable(gameRoomType, PlayerProfile.TierIndex);
		if (room != null)
		{
			Game.roomId = room.id;
			RoomManager.JoinRoom(Constants.client, room, joinData, OnRoomJoinSuccess, OnRoomJoinFail);
		}
		else
		{
			Dictionary<string, string> roomData = new Dictionary<string, string>();
			roomData.Add("roomType", gameRoomType.ToString());
			roomData.Add("tier", PlayerProfile.TierIndex.ToString());
			RoomManager.CreateRoom(Constants.client, null, "GameRoom", true, roomData, OnRoomCreated, OnRoomCreationFailed);
		}
	}

	public void JoinInvitedRoom()
	{
		string invitedRoomId = string.Empty;

		// If the app was opened by a non-MAIN intent, the intent data is the invite; otherwise the
		// pending friend invite from FriendManager is used.
		invitedRoomId = CustomUnityActivity.GetIntentAction() != "android.intent.action.MAIN" ? CustomUnityActivity.GetIntentData() : string.IsNullOrEmpty(invitedRoomId) ? FriendManager._instance.friendInviteRoom : invitedRoomId;
		if (!string.IsNullOrEmpty(invitedRoomId))
		{
			if (PlayerProfile.Coins < 2000)
			{
				MessageBox._instance.Show("You don't have enough money to play.", null, MessageBoxType.NONE);
			}
			else
			{
				// The invite is split on colons: part 0 is the room id, part 1 is parsed as an
				// integer, and an optional part 2 is the maximum boot amount.
				string[] roomInfo = invitedRoomId.Split(':');
				int maxBootAmt = -1;
				if (roomInfo.Length > 2)
				{
					maxBootAmt = int.Parse(roomInfo[2]);
				}
				// The player needs eight times the maximum boot, so a boot of 500 requires 4000
				// coins; with no third part the limit is -1, which this check cannot fail.
				if (PlayerProfile.Coins < maxBootAmt * 8)
				{
					MessageBox._instance.Show("You don't have enough coins to join the table. Please purchase coins.", null, MessageBoxType.NONE);
				}
				else
				{
					joiningInvitedRoom = true;
					RoomManager.JoinRoomById(roomInfo[0], int.Parse(roomInfo[1]), OnRoomJoinSuccess, OnRoomJoinFail);
				}
			}
			// Both invite sources are cleared whether or not the join started, so a refused invite
			// is not offered again on the next load.
			CustomUnityActivity.ClearIntentData();
			FriendManager._instance.friendInviteRoom = string.Empty;
		}
	}

	void BtnBack()
	{
		Overlay.instance.Hide();
		OnBackButtonPressed();
	}

	void BtnFindGame()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.CLASSIC));
	}

	void BtnJokerGame()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.SINGLE_JOKER));
	}

	void BtnVariation()
	{
		GameObject canvas = GameObject.Find("Button Canvas");
		_TweenPosition tweenObj = canvas.transform.GetChild(1).GetComponent<_TweenPosition>();
		// Child 1 of the canvas holds the shared slide tween, child 2 the variation panel and
		// child 3 the VIP panel.
		if (isVipPanelActive)
		{
			canvas.transform.GetChild(3).gameObject.SetActive(false);
			// With the VIP panel open, this closes it and, from the reverse tween's callback,
			// re-enters with the VIP flag cleared so the other branch opens the variation panel.
			tweenObj.ReverseTween(() => BtnVariation());
			isVipPanelActive = false;
		}
		else
		{
			canvas.transform.GetChild(2).gameObject.SetActive(false);
			if (isVariationPanelActive)
			{
				tweenObj.ReverseTween(null);
				isVariationPanelActive = false;
			}
			else
			{
				isVariationPanelActive = true;
				// The panel is made visible only after the slide-in tween finishes.
				tweenObj.StartTween(() => canvas.transform.GetChild(2).gameObject.SetActive(true));
			}
		}
	}

	void BtnPackingJoker()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.PACKING_JOKER));
	}

	void BtnRoyal()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.ROYAL));
	}

	void BtnAK47()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.AK47));
	}

	void BtnMuflis()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.MUFLIS));
	}

	void BtnHukam()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.HUKAM));
	}

	void BtnVIPGame()
	{
		GameObject canvas = GameObject.Find("Button Canvas");
		_TweenPosition tweenObj = canvas.transform.GetChild(1).GetComponent<_TweenPosition>();
		if (isVariationPanelActive)
		{
			canvas.transform.GetChild(2).gameObject.SetActive(false);
			// Mirror of BtnVariation: an open variation panel is closed first and this method
			// re-enters from the tween callback to open the VIP panel.
			tweenObj.ReverseTween(() => BtnVIPGame());
			isVariationPanelActive = false;
		}
		else
		{
			canvas.transform.GetChild(3).gameObject.SetActive(false);
			if (isVipPanelActive)
			{
				tweenObj.ReverseTween(null);
				isVipPanelActive = false;
			}
			else
			{
				isVipPanelActive = true;
				tweenObj.StartTween(() => canvas.transform.GetChild(3).gameObject.SetActive(true));
			}
		}
	}

	void BtnVIPClassic()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.VIP_CLASSIC));
	}

	void BtnVIPJoker()
	{
		ConnectionQuery.instance.CheckConnection(() => JoinGameRoom(GameRoomType.VIP_AK47));
	}

	void BtnLeaderboard()
	{
		ConnectionQuery.instance.CheckConnection(() => LevelManager.LoadLevel("Leaderboard"));	
	}

	void BtnStore()
	{
		ConnectionQuery.instance.CheckConnection(() => LevelManager.LoadLevel("Store"));
		
	}
	void BtnBonus()
	{
		dailyRewardObj.GetComponent<DailyReward>().ShowDailyRewardPanel();
	}

	public void BtnSettings()
	{
		settingPanelObj.GetComponent<Settings>().OpenSettingPanel();
	}

	public void BtnFBInvite()
	{
		ConnectionQuery.instance.CheckConnection(() => FBManager.InviteFriend());
	}

	public void BtnWhatsAppShare()
	{
		Application.OpenURL("whatsapp://send?text=" + "https://play.google.com/store/apps/details?id=com.example.teenpatti3d");
	}

	void HideActivePanel()
	{
		// Only the panel contents are hidden; the open flags and the tween position are left as
		// they are.
		if (isVariationPanelActive || isVipPanelActive) 
		{
			GameObject canvas = GameObject.Find("Button Canvas");
			_TweenPosition tweenObj = canvas.transform.GetChild(1).GetComponent<_TweenPosition>();
			canvas.transform.GetChild(2).gameObject.SetActive(false);
			canvas.transform.GetChild(3).gameObject.SetActive(false);
		}
	}
    private void OnRoomCreated(string roomId)
    {
        roomJoinAttempt = 0;
        joiningInvitedRoom = false;
        Game.roomId = roomId;
        // A created room has no connection yet, so the Game scene is flagged to join it itself,
        // unlike the join path, which hands over an open connection.
        Game.joinInGameScene = true;
        LevelManager.LoadLevel("Game");
    }

    private void OnRoomCreationFailed(PlayerIOError playerIoError)
    {
        // Creation failure only removes the overlay and shows no message.
        Overlay.instance.Hide();
    }

    private void OnRoomJoinSuccess(Connection connection)
    {
        roomJoinAttempt = 0;
		joiningInvitedRoom = false;
        Game.gameConnection = connection;
        Game.joinInGameScene = false;
		// The lobby status string has the form "Game:<roomId>:<roomType>".
		Lobby.instance.SendMessageToServer("UpdateStatus", new object[] { "Game:" + Game.roomId + ":" + Game.gameRoomType});

        LevelManager.LoadLevel("Game");
    }

    private void OnRoomJoinFail(PlayerIOError error)
    {
        // Invite joins fail at once; a random join retries through JoinGameRoom, which may pick
        // another room or create one, and gives up when a failure arrives with the counter at 4,
        // after five attempts in all.
        if (joiningInvitedRoom || roomJoinAttempt >= 4)
        {
            Debug.Log(error.Message);
            MessageBox._instance.Show("No Room avaiable.", null, MessageBoxType.NONE);
            Overlay.instance.Hide();
            joiningInvitedRoom = false;
            roomJoinAttempt = 0;
        }
        else
        {
            roomJoinAttempt++;
            JoinGameRoom(selectedRoomType);
        }
    }
}
