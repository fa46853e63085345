// Stand-in for the Facebook SDK's AccessToken (Facebook.Unity): the current token is null while signed out.
namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(string userId)
        {
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
    }
}
