using System;

/// <summary>
/// One daily deal of the shop: its kind, price, amount, decoration and whether it was bought.
/// </summary>
[Serializable]
public class DailyDealInfo
{
    public DailyDealType DealType;
    public int Price;
    public int Amount;
    public int DecorId;
    public bool Used;
}
