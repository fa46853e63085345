/// <summary>
/// A subscription's promo id, description and length in days.
/// </summary>
public class SubscriptionItem
{
    public string PromoId;
    public string Description;
    public int Days;
}
