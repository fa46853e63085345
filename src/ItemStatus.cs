/// <summary>State of a craft part; a part given as a reward starts locked.</summary>
public enum ItemStatus
{
    Locked
}
