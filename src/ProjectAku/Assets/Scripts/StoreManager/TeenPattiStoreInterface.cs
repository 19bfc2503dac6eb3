/*
 * Links in-app purchases made through the Soomla store with a PlayerIO payment room that answers
 * each one. A caller first joins the room with JoinPurchaseRoom, which stores the connection on
 * PlayerProfile.storeConn, and then calls PurchaseProduct. Soomla's purchase event passes the
 * receipt to the callback set by BuyItem, and that callback sends it to the room as a Bought
 * message. The room's Status reply is shown to the player, refreshes the coin display for the
 * current scene and consumes the product. One instance is kept across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Soomla.Store;
using System.Collections.Generic;

public class TeenPattiStoreInterface : MonoBehaviour
{
       #region Events

	#endregion
	#region Class Variables

	/// <summary>
	/// Points to the first instance that ran Awake; OnResponseFromServer consumes products through
	/// it.
	/// </summary>
	public static TeenPattiStoreInterface _instance;
	string consumeProduct = string.Empty;		// To hold the itemid being bought

	/// <summary>
	/// Set by BuyItem and left in place after the purchase ends, so later Soomla purchase, cancel
	/// and error events still reach the last callback until BuyItem replaces it.
	/// </summary>
	private Action<string, PurchaseStatus,Dictionary<string,string> > purchaseCallback;
	private Action<bool> purchaseRoomJoinCallback;

	[SerializeField]
	private string testJson;

	/// <summary>
	/// Public so other scripts can see that a purchase is waiting. It is set true in
	/// PurchaseProduct and cleared on cancel, on failure or on a Status reply.
	/// </summary>
	[HideInInspector]
	public bool isPurchasing = false;

		private static Dictionary<string, int> fs = null;

	#endregion
		
		#region Unity LifeCycle Events

		private void Awake ()
		{
				if (_instance == null) {
						_instance = this;
				}
				// The object survives scene loads even when it is not the one stored in _instance.
				DontDestroyOnLoad (gameObject);
		}

		private void Start ()
		{
				InitializeStore ();
		}

		private void OnDestroy ()
		{
				if (PlayerProfile.storeConn != null && PlayerProfile.storeConn.Connected) {
						PlayerProfile.storeConn.Disconnect ();
				}
				RemoveEventsListener ();
		}

		#endregion

		#region Service Room
		public void InitializeStore ()
		{
				// Handlers are attached before StoreManager.InitializeStore so that any store
				// events raised during initialization reach them.
				AssignEventsListener ();
				StoreManager.InitializeStore ();
		}

		public void JoinPurchaseRoom (Action<bool> callback = null)
		{
				Overlay.instance.Show ();
				purchaseRoomJoinCallback = callback;
				// A missing or dropped connection leads to a fresh join of the service room. The
				// caller is then answered from OnPurchaseRoomJoined or OnPurchaseRoomJoinFailed
				// instead of here.
				if (PlayerProfile.storeConn == null || (PlayerProfile.storeConn != null && !PlayerProfile.storeConn.Connected)) {
						RoomManager.CreateJoinRoom (Constants.client, "$service-room$", "PaymentRoom", false, null, null, OnPurchaseRoomJoined, OnPurchaseRoomJoinFailed);
				} else if (PlayerProfile.storeConn != null && PlayerProfile.storeConn.Connected) {
						// When already connected, the overlay shown above is hidden at once and
						// the caller gets true without a new join.
						Overlay.instance.Hide ();
						if (purchaseRoomJoinCallback != null) {
								purchaseRoomJoinCallback (true);
						}
				}
		}

		#endregion

		//=================================================================================

		#region Internal Methods

		public void BuyItem (string itemId, Action<string, PurchaseStatus, Dictionary<string, string>> callback = null)
		{
				StoreManager.PurchaseItem (itemId);
				purchaseCallback = callback;
		}

		//=====================================================================
		public string GetItemPrice (string productId)
		{
				return StoreManager.GetMarketPrice (productId);
		}
		/****************************************************/
		/*Provide the product ID of the item to be consumed
		 *Call the function after a successful purchase.
		/***************************************************/
		public void ConsumeProduct (string itemId)
		{	
				StoreManager.ConsumeProduct (itemId);
		}
		#endregion

		#region Event Listeners

		public void AssignEventsListener ()
		{
				StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
				StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
				StoreEvents.OnMarketPurchase += OnMarketPurchase;
				StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
				StoreEvents.OnMarketRefund += OnMarketRefund;
				StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
				StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
				StoreEvents.OnUnexpectedStoreError += OnUnexpectedErrorInStore;
		}

		public void RemoveEventsListener ()
		{
				StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
				StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
				StoreEvents.OnMarketPurchase -= OnMarketPurchase;
				StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
				StoreEvents.OnMarketRefund -= OnMarketRefund;
				StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
				StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
				StoreEvents.OnUnexpectedStoreError -= OnUnexpectedErrorInStore;
		}

		#endregion

		#region Event Callbacks

		private void OnMessageHandler (object sender, PlayerIOClient.Message msg)
		{
				EditorDebug.Log (msg.ToString ());
				// Only Status messages are handled; their first value is read as an int and the
				// second as the success flag.
				switch (msg.Type) {
				case "Status":
						OnResponseFromServer (msg.GetInt (0), msg.GetBoolean (1));
						break;
				}
		}

		/// <summary>
		/// Runs for each Status reply. Success and failure both end by consuming the pending
		/// product and clearing consumeProduct.
		/// </summary>
		private void OnResponseFromServer (int coins, bool status)
		{
				if (status) {
						// The amount shown is looked up from the product id saved when the
						// purchase event arrived.
						MessageBox._instance.Show (Constants.CurrencyString (StoreManager.GetItemAmount (consumeProduct)) + " Purchased");
						isPurchasing = false;
						// Only the Game and MainMenu scenes refresh their coin display; in any
						// other scene just the message is shown.
						if (SceneManager.GetActiveScene ().name == "Game") {
								Game._instance.txtlocalPlayerMoney.TweenAmount (PlayerProfile.Coins, 1f);

								//Animate the coin after every succesful purchase in the Game Scene
								Game._instance.OnPurchaseCoinSuccess (80000);
						} else if (SceneManager.GetActiveScene ().name == "MainMenu") {
								Lobby.instance.UpdatePlayerData ();
						}
				} else {
						MessageBox._instance.Show ("Purchase failed.");
						isPurchasing = false;
				}
				_instance.ConsumeProduct (consumeProduct);
				consumeProduct = string.Empty;
		}
		private void OnPurchaseRoomJoined (PlayerIOClient.Connection conn)
		{
				Overlay.instance.Hide ();
				PlayerProfile.storeConn = conn;
				// From here on, messages from the payment room go through OnMessageHandler.
				PlayerProfile.storeConn.OnMessage += OnMessageHandler;
				if (purchaseRoomJoinCallback != null) {
						purchaseRoomJoinCallback (true);
				}
		}
		private void OnPurchaseRoomJoinFailed (PlayerIOClient.PlayerIOError playerIOError)
		{
				// A failed join hides the overlay, tells the player and reports false to the
				// waiting caller.
				Overlay.instance.Hide ();
				MessageBox._instance.Show ("Can't Connect to Store! Try again later");
				if (purchaseRoomJoinCallback != null) {
						purchaseRoomJoinCallback (false);
				}
		}
		public void PurchaseProduct (int itemIndex)
		{
				MessageBox._instance.Show ("Processing...", null, MessageBoxType.WAIT);
				isPurchasing = true;
				// The item id is looked up by index. The lambda becomes purchaseCallback and
				// decides the next step for each purchase outcome.
				BuyItem (StoreManager.GetItemId (itemIndex), (productId, purchaseState, data) => {
						switch (purchaseState) {
						case PurchaseStatus.PURCHASED:
								//acknowledge the item's successful purchase
								consumeProduct = productId; 
								// Needs the connected storeConn from JoinPurchaseRoom. The
								// receipt's originalJson and signature go to the payment room,
								// isPurchasing stays true, and the flow continues in
								// OnResponseFromServer.
								PlayerProfile.storeConn.Send ("Bought", data ["originalJson"], data ["signature"]);
								break;
		
						case PurchaseStatus.CANCELED:
								MessageBox._instance.Show ("Purchase cancelled.");
								isPurchasing = false;
								break;
		
						case PurchaseStatus.FAILED:
								MessageBox._instance.Show ("Purchase failed.");
								isPurchasing = false;
								break;
						}
				});
		}
		private void OnSoomlaStoreInitialized ()
		{
				EditorDebug.Log ("Store Initialized");
		}

		private void OnMarketPurchaseStarted (Soomla.Store.PurchasableVirtualItem pvi)
		{
				EditorDebug.Log ("Market purchase started");
		}

		private void OnMarketPurchase (Soomla.Store.PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
		{
				// Soomla's extra dictionary is passed on as the purchase data, and the
				// PurchaseProduct callback reads originalJson and signature from it.
				if (purchaseCallback != null) {
						purchaseCallback (pvi.ItemId, PurchaseStatus.PURCHASED, extra);
				}
				foreach (KeyValuePair<string, string> kvp in extra) {
						EditorDebug.Log ("Key: " + kvp.Key + "Value: " + kvp.Value);
				}
				EditorDebug.Log ("Purchase Token: " + payload);
		}

		private void OnMarketPurchaseCancelled (Soomla.Store.PurchasableVirtualItem pvi)
		{
				EditorDebug.Log ("Market purchase cancelled");
				if (purchaseCallback != null) {
					// Cancel and error events pass an empty id and null data, so callbacks must
					// not read them for these statuses.
					purchaseCallback (string.Empty, PurchaseStatus.CANCELED, null);
				}
		}

		private void OnUnexpectedErrorInStore (int errorCode)
		{
				// The error code is not passed on; every store error reaches the callback as
				// FAILED.
				if (purchaseCallback != null) {
					purchaseCallback (string.Empty, PurchaseStatus.FAILED, null);
				}
		}

		private void OnMarketRefund (Soomla.Store.PurchasableVirtualItem pvi)
		{
				EditorDebug.Log ("Market refund");
		}

		private void OnRestoreTransactionsStarted ()
		{
				
				EditorDebug.Log ("Market restore transactions started");
		}

		private void OnRestoreTransactionsFinished (bool success)
		{
				
				EditorDebug.Log ("Market restore transactions finished");
		
		}

		#endregion
}
