/*
 * Data for one bonus: title, body text and its list of inner items.
 */
using System.Collections.Generic;

public class BonusItem
{
    public int Id;
    public string Title;
    public string Body;
    public List<BunusInnerItem> InnerItems;
}
