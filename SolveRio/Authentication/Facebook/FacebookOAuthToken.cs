/*
 * Holds the Facebook access token passed to IFacebookAuthenticationDelegate when authentication
 * completes.
 */
namespace SolveRio.Authentication.Facebook
{
    public class FacebookOAuthToken
    {
        public string AccessToken
        {
            get;
            set;
        }
    }
}
