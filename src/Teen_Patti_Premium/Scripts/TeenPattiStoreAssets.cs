/*
 * Declares the SOOMLA catalog for the game: nine single-use chip packs, each bought through the
 * platform market and grouped in one category, with no virtual currencies or currency packs.
 * StoreManager.InitializeStore passes an instance to SoomlaStore, which reads it through the four
 * getters. Each pack's item id appears three times here (in the good, in its MarketItem and in the
 * category list), and it must also match StoreManager's two switches.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla;

namespace Soomla.Store
{
    public class TeenPattiStoreAssets : IStoreAssets
    {
        /// <summary>
        /// Fixed at 0; SOOMLA uses this number to tell catalog revisions apart.
        /// </summary>
        public int GetVersion()
        {
            return 0;
        }

        /**
         * Virtual Good Definitions
         */

        //store in the array returned by GetGoods()
        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_1 = new SingleUseVG(
                "80 Thousand Chips",
                "Buy 80 Thousand Chips",
				"com.platinum.teenpatti3d.coins.1.65l",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.1.65l", 0.15))
        );

        /// <summary>
        /// The arguments are display name, description, item id and purchase type. The MarketItem
        /// repeats the id and holds a numeric price, while the store screen shows the market's own
        /// price string through StoreManager.GetMarketPrice.
        /// </summary>
        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_2 = new SingleUseVG(
                "14 Lakh Chips",
				"Buy 14 Lakh Chips",
				"com.platinum.teenpatti3d.coins.15l",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.15l", 1.50))
        );

        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_3 = new SingleUseVG(
                "50 Lakh Chips",
				"Buy 50 Lakh Chips",
				"com.platinum.teenpatti3d.coins.30l",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.30l", 3.75))
        );

        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_4 = new SingleUseVG(
                "1.10 Crore Chips",
				"Buy 1.10 Crore Chips",
				"com.platinum.teenpatti3d.coins.99l",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.99l", 7.51))
        );

        /// <summary>
        /// SingleUseVG goods keep a balance that grows with each purchase and can be lowered with
        /// StoreInventory.TakeItem.
        /// </summary>
        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_5 = new SingleUseVG(
                "2.30 Crore Chips",
				"Buy 2.30 Crore Chips",
				"com.platinum.teenpatti3d.coins.2.1cr",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.2.1cr", 15.01))
        );

        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_6 = new SingleUseVG(
                "8.5 Crore Chips",
				"Buy 8.5 Crore Chips",
				"com.platinum.teenpatti3d.coins.5cr",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.5cr", 45.03))
        );

        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_7 = new SingleUseVG(
                "14 Crore Chips",
				"Buy 14 Crore Chips",
				"com.platinum.teenpatti3d.coins.15cr",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.15cr", 75.06))
        );

        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_8 = new SingleUseVG(
                "32 Crore Chips",
				"Buy 32 Crore Chips",
				"com.platinum.teenpatti3d.coins.30cr",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.30cr", 150.12))
        );

        /// <summary>
        /// The display name is free text. The chip count used in code comes from
        /// StoreManager.GetItemAmount for this id.
        /// </summary>
        public static VirtualGood CHIPS_PACK_VIRTUAL_GOOD_9 = new SingleUseVG(
                "150 Crore Chips",
				"Buy 150 Crore Chips",
				"com.platinum.teenpatti3d.coins.66cr",
                new PurchaseWithMarket(new MarketItem("com.platinum.teenpatti3d.coins.66cr", 375.29))
        );

        /** 
        * Virtual Categories
        */
        public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
                "General", new List<string>(new string[] { 
				"com.platinum.teenpatti3d.coins.1.65l", 
				"com.platinum.teenpatti3d.coins.15l", 
				"com.platinum.teenpatti3d.coins.30l", 
				"com.platinum.teenpatti3d.coins.99l", 
				"com.platinum.teenpatti3d.coins.2.1cr",
				"com.platinum.teenpatti3d.coins.5cr",
				"com.platinum.teenpatti3d.coins.15cr",
				"com.platinum.teenpatti3d.coins.30cr",
				"com.platinum.teenpatti3d.coins.66cr"} 
            )
        );

        /// <summary>
        /// Empty, because chips are modelled as goods rather than as a SOOMLA currency.
        /// </summary>
        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[] { };
        }
        /// <summary>
        /// The store screen's slot numbers come from StoreManager.GetItemId, not from the order of
        /// this array.
        /// </summary>
        public VirtualGood[] GetGoods()
        {
            return new VirtualGood[] { CHIPS_PACK_VIRTUAL_GOOD_1, CHIPS_PACK_VIRTUAL_GOOD_2, 
				CHIPS_PACK_VIRTUAL_GOOD_3, CHIPS_PACK_VIRTUAL_GOOD_4, CHIPS_PACK_VIRTUAL_GOOD_5, 
				CHIPS_PACK_VIRTUAL_GOOD_6, CHIPS_PACK_VIRTUAL_GOOD_7, CHIPS_PACK_VIRTUAL_GOOD_8, CHIPS_PACK_VIRTUAL_GOOD_9};
        }
        /// <summary>
        /// There are no currency packs, since no currency exists for them to grant.
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[] { };
        }
        /// <summary>
        /// The single category lists every pack id, so a new pack needs its id added there too.
        /// </summary>
        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[] { GENERAL_CATEGORY };
        }
    }
}
