/*
 * Defines the store catalogue of four lifetime goods, each bought through the market by product
 * ID, plus static helpers to buy them, check ownership, restore purchases and read market details.
 * With DEBUG_PURCHASE set, buying and checking use in-memory flags and never touch the store.
 * Otherwise a buy does nothing, and a check reports false, until SoomlaStore is initialized. An
 * instance is handed to SoomlaStore.Initialize as its IStoreAssets source.
 */
using UnityEngine;
using Soomla.Store;

public class WK_InAppManager : IStoreAssets
{
	public const string IN_APP_PURCHASES_ENABLED = "IN_APP_PURCHASES_ENABLED";
    public const string IN_APP_PURCHASED = "IN_APP_PURCHASED";

	public static bool DEBUG_PURCHASE = false;
	
	/// <summary>
	/// Read only in debug mode; being static fields, they start false again on every launch.
	/// </summary>
	static bool isClaireCupPurchased = false;
	static bool isBabooCupPurchased = false;
	static bool isCharactersPurchased = false;
	static bool isBundlePurchased = false;
	
	/// <summary>
	/// Returned by GetVersion as the catalogue version.
	/// </summary>
	private const int VERSION = 0;
	
	public const string IAP_BABOO_CUP_PRODUCT_ID = "tinykart.cup.baboo";
	public const string IAP_CLAIRE_CUP_PRODUCT_ID = "tinykart.cup.claire";
	public const string IAP_ALL_CHARACTERS_PRODUCT_ID = "tinykart.characters";
	public const string IAP_BUNDLE_1_PRODUCT_ID = "tinykart.bundle";
	
	/// <summary>
	/// A lifetime good stays owned once bought, so a balance above zero means ownership.
	/// </summary>
	private static VirtualGood BABOO_CUP = new LifetimeVG(
		"Tiny Kart - Baboo Cup",
		"Baboo Cup",
		IAP_BABOO_CUP_PRODUCT_ID,
		new PurchaseWithMarket(IAP_BABOO_CUP_PRODUCT_ID, 1.99));
	
	private static VirtualGood CLAIRE_CUP = new LifetimeVG(
		"Tiny Kart - Claire Cup",
		"Claire Cup",
		IAP_CLAIRE_CUP_PRODUCT_ID,
		new PurchaseWithMarket(IAP_CLAIRE_CUP_PRODUCT_ID, 1.99));
	
	private static VirtualGood ALL_CHARACTERS = new LifetimeVG(
		"Tiny Kart - All Characters",
		"All Characters",
		IAP_ALL_CHARACTERS_PRODUCT_ID,
		new PurchaseWithMarket(IAP_ALL_CHARACTERS_PRODUCT_ID, 1.99));
	
	/// Bundle Virtual Good
	private static VirtualGood BUNDLE_1 = new LifetimeVG(
		"Tiny Kart - Full Bundle",
		"Full Bundle",
		IAP_BUNDLE_1_PRODUCT_ID,
		new PurchaseWithMarket(IAP_BUNDLE_1_PRODUCT_ID, 1.99));
		
	
	public static void PurchaseBabooCup()
	{
		if(DEBUG_PURCHASE)
		{
			isBabooCupPurchased = true;
			return;
		}
		
		// Before initialization the purchase request is dropped with no error.
		if(SoomlaStore.Initialized)
		{
			SoomlaStore.BuyMarketItem(IAP_BABOO_CUP_PRODUCT_ID, "Bought Item");
		}
	}
	
	public static void PurchaseClaireCup()
	{
		if(DEBUG_PURCHASE)
		{
			isClaireCupPurchased = true;
			return;
		}
		
		if(SoomlaStore.Initialized)
		{
			SoomlaStore.BuyMarketItem(IAP_CLAIRE_CUP_PRODUCT_ID, "Bought Item");
		}
	}
	
	public static void PurchaseAllCharacters()
	{
		if(DEBUG_PURCHASE)
		{
			isCharactersPurchased = true;
			return;
		}
		
		if(SoomlaStore.Initialized)
		{
			SoomlaStore.BuyMarketItem(IAP_ALL_CHARACTERS_PRODUCT_ID, "Bought Item");
		}
	}
	
	public static void PurchaseBundle1()
	{
		if(DEBUG_PURCHASE )
		{
			isBundlePurchased = true;
			return;
		}
		
		if(SoomlaStore.Initialized)
		{
			SoomlaStore.BuyMarketItem(IAP_BUNDLE_1_PRODUCT_ID, "Bought Item");
		}
	}
	
	public static void RestorePurchases()
	{
		if(SoomlaStore.Initialized)
		{
			SoomlaStore.RestoreTransactions();
		}
	}
	
	public static bool IsBabooCupPurchased()
	{
		if(DEBUG_PURCHASE)
			return isBabooCupPurchased;
		
		// Ownership means a balance above zero; before initialization this reports false.
		return SoomlaStore.Initialized? StoreInventory.GetItemBalance(IAP_BABOO_CUP_PRODUCT_ID) >0 : false ;
	}
	
	public static bool IsClaireCupPurchased()
	{
		if(DEBUG_PURCHASE)
			return isClaireCupPurchased;
		
		return SoomlaStore.Initialized? StoreInventory.GetItemBalance(IAP_CLAIRE_CUP_PRODUCT_ID) >0 : false ;
	}
	
	public static bool IsCharactersPurchased()
	{
		if(DEBUG_PURCHASE)
			return isCharactersPurchased;
		
		return SoomlaStore.Initialized? StoreInventory.GetItemBalance(IAP_ALL_CHARACTERS_PRODUCT_ID) >0 : false ;
	}

	public static bool IsBundle1Purchased()
	{
		if(DEBUG_PURCHASE)
			return isBundlePurchased;
		
		return SoomlaStore.Initialized? StoreInventory.GetItemBalance(IAP_BUNDLE_1_PRODUCT_ID) >0 : false ;
	}
	
	/** (IStoreAssets) **/
	public int GetVersion() {
		return VERSION;
	}
	
	/// <summary>
	/// Returns the virtual currencies you want to use int he game.
	/// </summary>
	public VirtualCurrency[] GetCurrencies() {
		// No currencies, packs or categories are defined; only goods are.
		return new VirtualCurrency[]{};
	}
	
	/// <summary>
	/// Returns the virtual goods you want to use int he game.
	/// </summary>
	public VirtualGood[] GetGoods() {
		// Registers all four goods with the store.
		return new VirtualGood[] { BABOO_CUP, CLAIRE_CUP, ALL_CHARACTERS, BUNDLE_1 };
	}
	
	/// <summary>
	/// Returns the virtual currency packs you want to use in the game.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {  };
	}
	
	/// <summary>
	/// Returns the virtual categories you want to use in the game.
	/// </summary>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] { };
	}

	
	
	private static MarketItem GetInAppInfo(string _productID)
	{
		PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId( _productID );
		// The cast holds for each good defined here, since all four are bought with
		// PurchaseWithMarket.
		MarketItem item = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
		
		return item;
	}
	
	public static string GetInAppPrice(string _productID) {
		// The price text comes from the market, formatted together with its currency.
		return GetInAppInfo(_productID).MarketPriceAndCurrency;
	}
	
	public static string GetInAppTitle(string _productID) {
		return GetInAppInfo(_productID).MarketTitle;
	}
	
	public static string GetInAppDescription(string _productID) {
		return GetInAppInfo(_productID).MarketDescription;
	}
	
	public static void RefreshInAppInfo() {
		if(SoomlaStore.Initialized){
			SoomlaStore.RefreshMarketItemsDetails();
		}
	}
}
