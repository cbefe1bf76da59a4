/*
 * Clicking this object's collider starts an in-app purchase through WK_InAppManager. Start
 * refreshes market details and subscribes handlers to Soomla store events; these handlers only
 * log, except the one for store initialization, which restores earlier transactions.
 */
using UnityEngine;

public class WK_InAppBuyButton : MonoBehaviour 
{
	void Start () 
	{ 
		// Has an effect only if the store is already initialized.
		WK_InAppManager.RefreshInAppInfo();

		Soomla.Store.StoreEvents.OnMarketPurchase += onMarketPurchase;
		Soomla.Store.StoreEvents.OnItemPurchased += onItemPurchased;
		Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		Soomla.Store.StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		Soomla.Store.StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
	}
		
	/// <summary>
	/// Unity calls OnMouseDown for clicks on this GameObject's collider.
	/// </summary>
	void OnMouseDown()
	{
		WK_InAppManager.PurchaseBabooCup();
	}
	
	
	public void onRestoreTransactionsFinished(bool success)
	{
		if(success)
		{
			Debug.Log("Successful restore.");
		}
		else
		{
			Debug.Log("Unsuccessful restore.");
		}
	}

	private void OnSoomlaStoreInitialized()
	{
		// Restores past purchases as soon as the store is ready.
		Soomla.Store.SoomlaStore.RestoreTransactions();
	}
	
	
	public void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string payload, System.Collections.Generic.Dictionary<string, string> extra)
	{
		Debug.Log("ELDETEC Successful purchase.");
	}
	
	public void onItemPurchased(Soomla.Store.PurchasableVirtualItem pvi, string payload)
	{
		Debug.Log("ELDETEC Successful purchase. onItemPurchased"+pvi.ItemId);
	}
	
	public void onGoodBalanceChanged(Soomla.Store.VirtualGood good, int balance, int amountAdded)
	{
		Debug.Log("ELDETEC onGoodBalanceChanged: " +balance);
	}
}
