using System;
using System.Collections.Generic;

/// <summary>
/// A sale offer from the server: popcorn packs, an item bundle or a subscription, with its price and time left.
/// </summary>
[Serializable]
public class SaleActionParams
{
    public int PromoId;
    public string Name;
    public SaleActionType SaleActionType;
    public int DiscountInPercents;
    public float TimeToEnd;
    public int ItemId;
    public string ItemName;
    public float Price;
    public string CurrencyCode = "usd";
    public List<PremiumCost> ItemsList = new List<PremiumCost>();
    public List<ItemPackInfo> SaleItemsPackList = new List<ItemPackInfo>();
}
