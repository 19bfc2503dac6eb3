// Stand-in for the Soomla store (Soomla.Store): keeps the assets and balances; the market never takes payment here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public class SoomlaStore
    {
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.items.Clear();
            foreach (VirtualItem item in storeAssets.GetCurrencies().Cast<VirtualItem>().Concat(storeAssets.GetGoods()).Concat(storeAssets.GetCurrencyPacks()))
                StoreInfo.items[item.ItemId] = item;
            if (StoreEvents.OnSoomlaStoreInitialized != null)
                StoreEvents.OnSoomlaStoreInitialized();
        }

        // Stand-in only, for tests: the pending purchase of that item goes through (no cancel), the item is given
        // and OnMarketPurchase is raised with the receipt in extra ("originalJson", "signature").
        public static void CompletePurchaseForTest(string itemId)
        {
            StoreEvents.pendingCancels.Remove(itemId);
            StoreInventory.GiveItem(itemId, 1);
            Dictionary<string, string> extra = new Dictionary<string, string>
            {
                { "originalJson", "{\"productId\":\"" + itemId + "\",\"purchaseToken\":\"test-token\",\"purchaseState\":0}" },
                { "signature", "test-signature" }
            };
            if (StoreEvents.OnMarketPurchase != null)
                StoreEvents.OnMarketPurchase(StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem, "", extra);
        }
    }

    public class StoreInfo
    {
        internal static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        /// <summary>
        /// An unknown id gives null here; Soomla's StoreInfo throws VirtualItemNotFoundException.
        /// </summary>
        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            items.TryGetValue(itemId, out item);
            return item;
        }
    }

    public class StoreInventory
    {
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        // Nobody pays here: the market answers "cancelled" on a later frame.
        public static void BuyItem(string itemId)
        {
            // Unlike Soomla, no OnMarketPurchaseStarted is raised and no market is asked.
            StoreEvents.Runner();
            StoreEvents.pendingCancels.Add(itemId);
        }

        /// <summary>
        /// Unknown ids read 0 here; Soomla throws VirtualItemNotFoundException.
        /// </summary>
        public static int GetItemBalance(string itemId)
        {
            int balance;
            balances.TryGetValue(itemId, out balance);
            return balance;
        }

        public static void GiveItem(string itemId, int amount)
        {
            balances[itemId] = GetItemBalance(itemId) + amount;
        }

        public static void TakeItem(string itemId, int amount)
        {
            balances[itemId] = Math.Max(0, GetItemBalance(itemId) - amount);
        }
    }

    // As Soomla's own StoreEvents object, it hands the market's answers to the game on a later frame (dropped if the engine is reset).
    public class StoreEvents : MonoBehaviour
    {
        public static Action OnSoomlaStoreInitialized;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action<PurchasableVirtualItem> OnMarketRefund;
        public static Action OnRestoreTransactionsStarted;
        public static Action<bool> OnRestoreTransactionsFinished;
        public static Action<int> OnUnexpectedStoreError;

        internal static readonly List<string> pendingCancels = new List<string>();
        static StoreEvents instance;

        internal static void Runner()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("StoreEvents");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StoreEvents>();
                pendingCancels.Clear();
            }
        }

        void Update()
        {
            string[] now = pendingCancels.ToArray();
            pendingCancels.Clear();
            foreach (string itemId in now)
                if (OnMarketPurchaseCancelled != null)
                    OnMarketPurchaseCancelled(StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem);
        }
    }
}
