using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.norvalix.teenpatti3d;
using Facebook.Unity;
using PlayerIOClient;

public class Authentication : MonoBehaviour
{
	private enum LoginState : byte
	{
		None,
		LoggingIn,
		NewProfile,
		Failed
	}

	[SerializeField] private bool isTest = true;
	[SerializeField] private string testIPAddress = "192.168.43.143";

	private LoginState			curState;
	private string[]			loginMessage = new string[] { "Connecting to server...", "Checking details...", "Joining Lobby..." };
	[SerializeField] private GameObject uiOverlayObj,guestRegstrationPanel;
	[SerializeField] private SignUp signUpForm;

	private Connection loginConnection;

	private bool isProfileFetched;
	void Awake ()
	{
		PlayerIO.UseSecureApiRequests = true;
	}

	void Start()
	{
		CheckLastLogin();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	private void ChangeState( LoginState newState )
	{
		if( curState == newState ) return;

		switch( newState )
		{
			case LoginState.None		: break;
			case LoginState.LoggingIn	: ShowOverlay(); break;
			case LoginState.Failed		: HideOverlay(); break;
		}

		curState = newState;
	}

	private void CheckLastLogin()
	{
		ConnectionQuery.instance.CheckConnection(delegate {
			if( LevelManager.PreviousLevelName == "_PreLoader" )
			{
				if (FBManager.IsLoggedIn)
					BtnOnLoginViaFb ();
				else if (PlayerProfile.AnyGuestAccountFound)
					BtnOnLoginViaGuest ();
			}
		});
	}

	private IEnumerator AuthenticationComplete()
	{
		while( !isProfileFetched )
		{
			yield return null;
		}

		loginConnection.Disconnect();

		if( FBManager.IsLoggedIn )
			FriendManager._instance.InitializeFriendRoom();
		
		LevelManager.LoadLevel( "MainMenu" );
	}

	#region MESSAGE BOX BUTTON CLICK EVENT
	void OnMessageBoxButtonClicked( MessageBoxResult msgResult )
	{
		if( msgResult == MessageBoxResult.YES )
			Application.Quit();
		else if( msgResult == MessageBoxResult.NO )
			BackButtonManager.instance.HideWindow();
	}
	#endregion

	#region Overlay options

	private void ShowOverlay()
	{
		uiOverlayObj.SetActive( true );

		StartCoroutine( "ShowLoginText" );
	}

	private void HideOverlay()
	{
		StopCoroutine( "ShowLoginText" );

		uiOverlayObj.SetActive( false );

		MessageBox._instance.Show( "Login Failed", null, MessageBoxType.NONE );
	}

	private IEnumerator ShowLoginText()
	{
		for( int i = 0; i < loginMessage.Length; i ++ )
		{
			uiOverlayObj.transform.GetChild( 0 ).GetComponent<Text>().text = loginMessage[ i ];
			yield return new WaitForSeconds( 3 );
		}
	}

	#endregion
	
	/// <summary>
	/// This function is ready to use. Just ned to attach it Butotn component
	/// </summary>
	public void BtnOnLoginViaFb()
	{
		ConnectionQuery.instance.CheckConnection(delegate {
			if (PlayerProfile.AnyGuestAccountFound)
				PlayerPrefs.DeleteAll ();

			AuthUserFacebook();
		});
	}

	/// <summary>
	/// This function is ready to use. Just ned to attach it Butotn component
	/// </summary>
	public void BtnOnLoginViaGuest()
	{
		ConnectionQuery.instance.CheckConnection(delegate {
			if (FBManager.IsLoggedIn) {
				FBManager.LogOut ();
				PlayerPrefs.DeleteAll ();
			}

			if (PlayerProfile.AnyGuestAccountFound) {
				PlayerIOGuestAuth ();
			} else {
				signUpForm.onFormFill = OnRegistrationFormFilled;
				BackButtonManager.instance.ShowWindow (guestRegstrationPanel);
			}
		});
	}

	/// <summary>
	/// This function is called by BackButtonManager
	/// </summary>
	public void OnBackButtonPressed()
	{
		MessageBox._instance.Show( "Are you sure?", OnMessageBoxButtonClicked, MessageBoxType.YESNO );
	}
					
	void OnFbInitComplete()
	{
		if( FBManager.IsLoggedIn )
			PlayerIOFBAutheUser();
		else
			FBManager.Login( OnFBLoginComplete );
	}
	void OnFBLoginComplete(bool isLoggedIn)
	{
		if( isLoggedIn )
		{
			ChangeState( LoginState.LoggingIn );
			PlayerIOFBAutheUser();

			FriendManager._instance.FetchFriendsList();
		}
		else
		{
			ChangeState( LoginState.Failed );
		}
	}

	void OnFBProfileNameFetched(string name, string email)
	{
		if(string.IsNullOrEmpty(name))
		{
			ChangeState( LoginState.Failed );
		}
		else
		{
            loginConnection.Send("CreateProfile", name, -1, email);
		}
	}

	void OnFBProfilePicFetched( Texture2D pic )
	{
		PlayerProfile.profileTexture2D = pic;
		AvatarManager.SaveFbPlayerImg( pic );

		isProfileFetched = true;
	}

	void AuthUserFacebook()
	{
		if( !FBManager.IsInitialized )
			FBManager.Init( OnFbInitComplete );
		
		else if( !FBManager.IsLoggedIn )
			FBManager.Login( OnFBLoginComplete );
		
		else
			OnFBLoginComplete( true );
	}

	void OnRegistrationFormFilled( string nickname, int avatarIndex )
	{
        signUpForm.onFormFill = null;
        PlayerPrefs.DeleteAll ();

		PlayerProfile.Nickname = nickname;
		PlayerProfile.AvatarIndex = avatarIndex;

		GuestRegistration.RegisterNewGuest(( bool result ) => {
            if (result)
                JoinLoginRoom ();
            else
                ChangeState (LoginState.Failed);
        });

		ChangeState( LoginState.LoggingIn );
	}

    void PlayerIOFBAutheUser()
	{
		PlayerIO.QuickConnect.FacebookOAuthConnect(
			Constants.gameId, FBManager.Access_token.TokenString, string.Empty, null,
			OnAuthSuccess, OnAuthFail);
	}

	void PlayerIOGuestAuth()
	{
		ChangeState( LoginState.LoggingIn );

		System.Collections.Generic.Dictionary<string, string> authData = new System.Collections.Generic.Dictionary<string, string>();
		authData.Add("username", PlayerPrefsManager.GetGuestId());
		authData.Add("password", PlayerPrefsManager.GetGuestPassword());

		PlayerIO.Authenticate( Constants.gameId, "public", authData, null, OnAuthSuccess, OnAuthFail );
	}
		
	#region PLAYERIO AUTHENTICATION

	void OnAuthSuccess(Client client)
	{
		Constants.client = client;

		RoomManager.instance.FetchGameRooms();

		#if UNITY_EDITOR
		if(isTest)
		{
			// Connect to local development server
			Constants.client.Multiplayer.DevelopmentServer = new ServerEndpoint(testIPAddress, 8184);
		}
		#elif DEBUG_APK
		if(isTest)
		{
			// Connect to local development server
			Constants.client.Multiplayer.DevelopmentServer = new ServerEndpoint(testIPAddress, 8184);
		}
		#endif

		JoinLoginRoom();
	}

	void OnAuthFail(PlayerIOError playerIOError)
	{
		ChangeState( LoginState.Failed );

		EditorDebug.Log( playerIOError.Message );
	}
	#endregion

	#region LOGIN ROOM CONNECTION
	void JoinLoginRoom()
	{
		Constants.client.Multiplayer.CreateJoinRoom(
			"$service-room$",
			Constants.LOGIN_ROOM_TYPE,
			false,
			null,
			null,
			OnRoomJoined,
			OnRoomJoinedFailed);
	}

	void OnRoomJoined(Connection conn)
	{
		loginConnection = conn;

		// Add OnMessage callback
		loginConnection.AddOnMessage(OnMessage);
	}

	void OnRoomJoinedFailed(PlayerIOError playerIOError)
	{
		ChangeState( LoginState.Failed );

		EditorDebug.Log( playerIOError.Message );
	}

	void OnMessage(object sender, Message message)
	{
		EditorDebug.Log( message.ToString() );

		switch(message.Type)
		{
				case "GotProfile":
				PlayerProfile.Nickname = message.GetString(0);
				PlayerProfile.Coins = message.GetInt(1);
				PlayerProfile.CoinsInGame = PlayerProfile.Coins;
				PlayerProfile.AvatarIndex = message.GetInt(2);
				PlayerProfile.Exp = message.GetInt(3);
				PlayerProfile.HandWon = message.GetInt(4);
				PlayerProfile.HandPlayed = message.GetInt(5);
				PlayerProfile.BestWonAmount = message.GetInt(6);
				PlayerProfile.BestHand = message.GetString(7);

				Grid.SetUpTiers( message.GetString(8) );

				if (PlayerProfile.AvatarIndex == -1)
				{
					if (FBManager.IsLoggedIn)
						FBManager.FetchProfilePic (OnFBProfilePicFetched);
				}
				else
				{
					PlayerProfile.fbProfilePicFetched = true;
					PlayerProfile.profileTexture2D = AvatarManager.GetAvatarTexture (PlayerProfile.AvatarIndex);
					isProfileFetched = true;

					PlayerProfile.AnyGuestAccountFound = !FBManager.IsLoggedIn;
				}

				StartCoroutine( AuthenticationComplete() );

				break;

			case "CreateProfile":
				if ( FBManager.IsLoggedIn )
					FBManager.FetchUserProfile( OnFBProfileNameFetched );
				else
					loginConnection.Send("CreateProfile", PlayerProfile.Nickname, PlayerProfile.AvatarIndex, string.Empty);

				break;

			case "NoProfile":
				break;
		}
	}
	#endregion
}
