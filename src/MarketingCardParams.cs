using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A marketing card picked as a reward or deal.
/// </summary>
[Serializable]
public class MarketingCardParams
{
    public ObscuredInt CardId;
    public MarketingCardType CardType;
}
