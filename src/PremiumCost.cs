using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A popcorn pack sold for real money.
/// </summary>
[Serializable]
public class PremiumCost
{
    public string ItemId;
    public string Alias;
    public string ItemName;
    public ObscuredInt Count;
    public ObscuredFloat Cost;
    public string CurrencyCode = "usd";
}
