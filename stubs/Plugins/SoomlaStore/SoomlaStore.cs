// Stand-in for the Soomla store (app-store billing): a store that is never paid, so nothing is ever bought or restored.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>The game's catalogue (implemented by WK_InAppManager).</summary>
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets assets;

        static SoomlaStore()
        {
            // A reset engine is a new app run: the store must be initialized again.
            StandIn.Engine.OnReset += () =>
            {
                assets = null;
                Initialized = false;
            };
        }

        public static bool Initialized { get; private set; }

        /// <summary>Keeps the catalogue and raises OnSoomlaStoreInitialized.</summary>
        public static bool Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            Initialized = true;
            StoreEvents.RaiseSoomlaStoreInitialized();
            return true;
        }

        /// <summary>The purchase is never paid: no event follows.</summary>
        public static void BuyMarketItem(string productId, string payload)
        {
        }

        /// <summary>Finishes at once with nothing restored.</summary>
        public static void RestoreTransactions()
        {
            StoreEvents.RaiseRestoreTransactionsFinished(true);
        }

        /// <summary>Prices and titles stay as the catalogue gives them.</summary>
        public static void RefreshMarketItemsDetails()
        {
        }
    }

#pragma warning disable CS0067 // purchase and balance events: an unpaid store never raises them
    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<bool> OnRestoreTransactionsFinished;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;

        internal static void RaiseSoomlaStoreInitialized()
        {
            OnSoomlaStoreInitialized?.Invoke();
        }

        internal static void RaiseRestoreTransactionsFinished(bool success)
        {
            OnRestoreTransactionsFinished?.Invoke(success);
        }
    }
#pragma warning restore CS0067

    public static class StoreInventory
    {
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            int balance;
            return balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        /// <summary>Only tests call this (nothing is ever bought): sets what GetItemBalance returns. Kept across engine resets, like a stored purchase.</summary>
        public static void SetBalanceForTests(string itemId, int balance)
        {
            balances[itemId] = balance;
        }
    }

    public static class StoreInfo
    {
        /// <summary>The catalogue's good sold under productId, or null.</summary>
        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
        {
            if (SoomlaStore.assets == null)
            {
                return null;
            }
            foreach (VirtualGood good in SoomlaStore.assets.GetGoods())
            {
                if (good.PurchaseType is PurchaseWithMarket market && market.MarketItem.ProductId == productId)
                {
                    return good;
                }
            }
            return null;
        }
    }
}
