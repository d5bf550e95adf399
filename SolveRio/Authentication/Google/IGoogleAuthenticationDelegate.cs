using System;
namespace SolveRio.Authentication.Google
{
    /// <summary>
    /// Delegates for OAuth2 authentication callback.
    /// </summary>
    public interface IGoogleAuthenticationDelegate
    {
        /// <summary>
        /// On authentication completed.
        /// </summary>
        /// <param name="token">Token.</param>
        void OnAuthenticationCompleted(GoogleOAuthToken token);

        /// <summary>
        /// On authentication failed.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="exception">Exception.</param>
        void OnAuthenticationFailed(string message, Exception exception);

        /// <summary>
        /// On authentication canceled.
        /// </summary>
        void OnAuthenticationCanceled();
    }
}
