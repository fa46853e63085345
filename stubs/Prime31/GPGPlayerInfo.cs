// Stand-in for the Google Play Games plugin's player record (Prime31.GPGPlayerInfo).
namespace Prime31
{
    public class GPGPlayerInfo
    {
        public string playerId;
        public string name;
    }
}
