// Stand-in for the MobileAppTracking SDK's event (MATSDK.MATEvent): a name with optional revenue.
namespace MATSDK
{
    public class MATEvent
    {
        public string name;
        public double? revenue;
        public string currencyCode;

        public MATEvent(string name)
        {
            this.name = name;
        }
    }
}
