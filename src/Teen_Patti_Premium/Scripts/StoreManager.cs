/*
 * Wraps SOOMLA store calls. InitializeStore registers the TeenPattiStoreAssets catalog, and the
 * other methods buy, give, take or price goods by item id. GetItemId turns a one-based slot into
 * an id and GetItemAmount turns an id into a chip count, so both switches must stay in step with
 * each other and with the catalog.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

public class StoreManager
{
    public static void InitializeStore()
    {
        SoomlaStore.Initialize(new TeenPattiStoreAssets());
    }

    public static void PurchaseItem(string itemId)
    {
        StoreInventory.BuyItem(itemId);
    }

    public static void ConsumeProduct(string itemId)
    {
        if(StoreInventory.GetItemBalance(itemId) > 0)
            StoreInventory.TakeItem(itemId, 0);
    }

    public static string GetMarketPrice(string itemId)
    {
        string price = string.Empty;

        // This throws if the id is not in the catalog or if its purchase type is not a market
        // purchase, because both casts use as and the result is dereferenced.
        PurchaseWithMarket purchaseType = (StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem).PurchaseType as PurchaseWithMarket;

        if (!string.IsNullOrEmpty(purchaseType.MarketItem.MarketPriceAndCurrency))
        {
            price = purchaseType.MarketItem.MarketPriceAndCurrency;
            // For rupees it drops the first character and the last three, then prefixes ₹, so a
            // string such as "X150.00" becomes "₹150". The string needs at least four characters.
            if (purchaseType.MarketItem.MarketCurrencyCode == "INR")
            {
                price = price.Remove(0, 1);
                price = price.Remove(price.Length - 3, 3);
                price = price.Insert(0, "₹");
            }
        }

        return price;
    }

    public static string GetItemId(int itemIndex)
    {
        switch (itemIndex)
        {
            case 1: return "com.platinum.teenpatti3d.coins.1.65l";
            case 2: return "com.platinum.teenpatti3d.coins.15l";
            case 3: return "com.platinum.teenpatti3d.coins.30l";
            case 4: return "com.platinum.teenpatti3d.coins.99l";
            case 5: return "com.platinum.teenpatti3d.coins.2.1cr";
            case 6: return "com.platinum.teenpatti3d.coins.5cr";
            case 7: return "com.platinum.teenpatti3d.coins.15cr";
            case 8: return "com.platinum.teenpatti3d.coins.30cr";
            case 9: return "com.platinum.teenpatti3d.coins.66cr";
        }

        // Any index outside 1 to 9 yields an empty id.
        return string.Empty;
    }

    public static int GetItemAmount(string itemId)
    {
        switch (itemId)
        {
            case "com.platinum.teenpatti3d.coins.1.65l": return 165000;
            case "com.platinum.teenpatti3d.coins.15l": return 1500000;
            case "com.platinum.teenpatti3d.coins.30l": return 3000000;
            case "com.platinum.teenpatti3d.coins.99l": return 9900000;
            case "com.platinum.teenpatti3d.coins.2.1cr": return 21000000;
            case "com.platinum.teenpatti3d.coins.5cr": return 50000000;
            case "com.platinum.teenpatti3d.coins.15cr": return 150000000;
            case "com.platinum.teenpatti3d.coins.30cr": return 300000000;
            case "com.platinum.teenpatti3d.coins.66cr": return 660000000;
        }

        // Unknown ids give 0. For example, slot 5 maps to the 2.1cr id, which maps to 21000000
        // chips.
        return 0;
    }

    public static void GiveItem(string itemId, int amount)
    {
        StoreInventory.GiveItem(itemId, amount);
    }

    public static void TakeItem(string itemId, int amount)
    {
        StoreInventory.TakeItem(itemId, amount);
    }
}
