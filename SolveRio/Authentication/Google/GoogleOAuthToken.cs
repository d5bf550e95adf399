/*
 * Holds the token type, access token and ID token that
 * IGoogleAuthenticationDelegate.OnAuthenticationCompleted receives.
 */
namespace SolveRio.Authentication.Google
{
    public class GoogleOAuthToken
    {
        public string TokenType
        {
            get;
            set;
        }

        public string AccessToken
        {
            get;
            set;
        }

        public string IDToken
        {
            get;
            set;
        }
    }
}
