using System;

/// <summary>
/// The bonus of a staff inventory item; useTime counts down, -1 never expires.
/// </summary>
[Serializable]
public class BonusParams
{
    public BonusTypes type;
    public float useTime;
}
