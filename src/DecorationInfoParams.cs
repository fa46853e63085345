using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A decoration picked as a reward or deal.
/// </summary>
[Serializable]
public class DecorationInfoParams
{
    public ObscuredInt DecorationId;
}
