// Stand-in for the Soomla store (app-store billing): catalogue items and how they are paid for.
using System.Globalization;

namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
    }

    /// <summary>A good bought once.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
            PurchaseType = purchaseType;
            // Title and description are copied from the good here, where Soomla fills them from
            // the store's product details.
            if (purchaseType is PurchaseWithMarket market)
            {
                market.MarketItem.MarketTitle = name;
                market.MarketItem.MarketDescription = description;
            }
        }
    }

    public class VirtualCurrency : VirtualItem
    {
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
    }

    public class VirtualCategory
    {
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem();
            MarketItem.ProductId = productId;
            MarketItem.Price = price;
            // This is a fixed dollar text, where Soomla gets it from the store.
            MarketItem.MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The store's view of a product; title and description are the item's name and description.</summary>
    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public string MarketPriceAndCurrency;
        public string MarketTitle = "";
        public string MarketDescription = "";
    }
}
