/*
 * Keeps a store screen's four purchase buttons in step with what the player already owns, using
 * the Soomla store events and WK_InAppManager. While the component is enabled it subscribes to the
 * store's purchase, restore, initialization and balance events, and each handler ends by calling
 * updateInAppPurchaseScreen. Each buy button checks for a network connection, then shows a
 * parental gate whose success callback starts the purchase. updateInAppPurchaseScreen hides
 * buttons for content that is already owned and writes the store price onto the buttons that
 * remain.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System.Collections.Generic;


public class InAppPurchaseManager : MonoBehaviour {
    [SerializeField] GameObject ClaireCupButton;
    [SerializeField] GameObject BabooCupButton;
    [SerializeField] GameObject CharacterBundleButton;
    [SerializeField] GameObject CompleteBundleButton;


    
    private void OnEnable()
    {
        WK_InAppManager.RefreshInAppInfo();

        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnItemPurchased += onItemPurchased;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
        StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
        updateInAppPurchaseScreen();
    }

    /// <summary>
    /// Removes exactly the handlers OnEnable added, so a disabled screen is not updated and
    /// re-enabling does not register each handler twice.
    /// </summary>
    private void OnDisable()
    {
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnItemPurchased -= onItemPurchased;
        StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactionsFinished;
        StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
        StoreEvents.OnGoodBalanceChanged -= onGoodBalanceChanged;
    }

    public void onRestoreTransactionsFinished(bool success)
    {
        if (success)
        {
            Debug.Log("Successful restore.");
        }
        else
        {
            Debug.Log("Unsuccessful restore.");
        }

        // The screen is refreshed whether or not the restore succeeded.
        updateInAppPurchaseScreen();
    }

    
    void OnSoomlaStoreInitialized() {
        // Once the store is ready, a restore is requested; its result comes back through
        // onRestoreTransactionsFinished, which then redraws the buttons.
        SoomlaStore.RestoreTransactions();
    }

    /// <summary>
    /// payload and extra are not read; a completed market purchase only triggers a redraw.
    /// </summary>
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        
        Debug.Log("WK Successful purchase.");


        updateInAppPurchaseScreen();
    }

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
    {        
        Debug.Log("WK Successful purchase. onItemPurchased" + pvi.ItemId);

        updateInAppPurchaseScreen();
    }

    public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
    {
        Debug.Log("WK onGoodBalanceChanged: "+balance);

        updateInAppPurchaseScreen();
    }

    #region Button_purchase

    public void Click_BuyClaireCup()
    {
        // The connection check comes before the parental gate, so an offline player never sees the
        // gate.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            WK_AlertViewManager.Instance.AlertNoNetworkConnection(null);
            return;
        }


        // With a gamepad, the current selection is cleared before the gate opens; the gate's first
        // button is selected afterwards for gamepad and touch alike.
        if (EventSystemController.IsGamepad) EventSystemController.DeselectButton();

        // The first callback buys the item, redraws and returns focus to the menu; the second
        // callback only returns focus to the menu.
        WKParentalGate.Show("MainMenu_Canvas", () => { 
            WK_InAppManager.PurchaseClaireCup();
            // If the purchase completes later, the store events handled above redraw the screen
            // again at that point.
            updateInAppPurchaseScreen();
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        }, () => { 
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        });
        EventSystemController.SelectButton(WKParentalGate.Instance.getButton1().gameObject);
    }

    public void Click_BuyBabooCup()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            WK_AlertViewManager.Instance.AlertNoNetworkConnection(null);
            return;
        }


        if (EventSystemController.IsGamepad) EventSystemController.DeselectButton();

        WKParentalGate.Show("MainMenu_Canvas", () => { 
            WK_InAppManager.PurchaseBabooCup();
            updateInAppPurchaseScreen();
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        }, () => { 
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        });
        EventSystemController.SelectButton(WKParentalGate.Instance.getButton1().gameObject);
    }

    public void Click_BuyCharacterPack()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            WK_AlertViewManager.Instance.AlertNoNetworkConnection(null);
            return;
        }


        if (EventSystemController.IsGamepad) EventSystemController.DeselectButton();

        WKParentalGate.Show("MainMenu_Canvas", () => { 
            WK_InAppManager.PurchaseAllCharacters();
            updateInAppPurchaseScreen();
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        }, () => { 
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        });
        EventSystemController.SelectButton(WKParentalGate.Instance.getButton1().gameObject);
    }

    public void Click_BuyBundle()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            WK_AlertViewManager.Instance.AlertNoNetworkConnection(null);
            return;
        }


        if (EventSystemController.IsGamepad) EventSystemController.DeselectButton();

        WKParentalGate.Show("MainMenu_Canvas", () => { 
            WK_InAppManager.PurchaseBundle1();
            updateInAppPurchaseScreen();
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        }, () => { 
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        });
        EventSystemController.SelectButton(WKParentalGate.Instance.getButton1().gameObject);
    }

    #endregion

    #region Button_restorePurchase

    public void Click_RestorPurchases()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            WK_AlertViewManager.Instance.AlertNoNetworkConnection(null);
            return;
        }


        // Unlike the buy buttons, restoring goes through no parental gate.
        WK_InAppManager.RestorePurchases();

        updateInAppPurchaseScreen();
    }

    #endregion

    private void updateInAppPurchaseScreen()
    {
        Debug.Log("update InAppPurchase-Screen");

        WK_InAppManager.RefreshInAppInfo();

        // A single-item button is shown only when neither that item nor the complete bundle is
        // owned. For example, if only the Claire cup is owned, the Claire and complete-bundle
        // buttons are hidden, while the Baboo and character buttons stay visible.
        ClaireCupButton.SetActive(!WK_InAppManager.IsClaireCupPurchased() && !WK_InAppManager.IsBundle1Purchased());
        BabooCupButton.SetActive(!WK_InAppManager.IsBabooCupPurchased() && !WK_InAppManager.IsBundle1Purchased());
        CharacterBundleButton.SetActive(!WK_InAppManager.IsCharactersPurchased() && !WK_InAppManager.IsBundle1Purchased());
        // The complete bundle is offered only when nothing at all has been bought.
        CompleteBundleButton.SetActive(!WK_InAppManager.IsClaireCupPurchased() && !WK_InAppManager.IsBabooCupPurchased() && !WK_InAppManager.IsCharactersPurchased() && !WK_InAppManager.IsBundle1Purchased());


        // In debug purchase mode, button visibility is still updated, but the price labels keep
        // their current text.
        if (WK_InAppManager.DEBUG_PURCHASE)
            return;

        // Each price label is the first child of the button's third child. Only visible buttons
        // are filled in.
        if (ClaireCupButton.activeSelf)
            ClaireCupButton.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = WK_InAppManager.GetInAppPrice("tinykart.cup.claire");

        if (BabooCupButton.activeSelf)
            BabooCupButton.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = WK_InAppManager.GetInAppPrice("tinykart.cup.baboo");

        if (CharacterBundleButton.activeSelf)
            CharacterBundleButton.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = WK_InAppManager.GetInAppPrice("tinykart.characters");

        if (CompleteBundleButton.activeSelf)
            CompleteBundleButton.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = WK_InAppManager.GetInAppPrice("tinykart.bundle");

    }


}
