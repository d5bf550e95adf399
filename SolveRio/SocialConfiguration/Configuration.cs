namespace SolveRio.SocialConfiguration
{
    public class Configuration
    {
        // Register your app here: https://developers.facebook.com/apps/
        public const string FacebookClientId = "YOUR_FACEBOOK_CLIENT_ID";
        // Scope is equivalent to permissions in Facebook API
        public const string Scope = "email";

        /// <summary>
        /// Separate client ids per platform, picked by the running OS.
        /// </summary>
        public const string GoogleClientIdAndroid = "YOUR_GOOGLE_CLIENT_ID_ANDROID";
        public const string GoogleClientIdiOS = "YOUR_GOOGLE_CLIENT_ID_IOS";

        /// <summary>
        /// For Google login, configure at https://console.developers.google.com/
        /// </summary>
        public const string GoogleRedirectUrl = "com.example.app:/oauth2redirect";
    }
}
