/*
 * Checks that GetCostView groups digits in threes with spaces and ends with a space.
 */
using Xunit;

public class HelperTests
{
    [Fact]
    public void GetCostViewGroupsDigitsInThreesFromTheRight()
    {
        Assert.Equal("1 234 567 ", Helper.GetCostView(1234567));
        Assert.Equal("999 ", Helper.GetCostView(999));
    }
}
