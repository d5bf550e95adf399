using System;
namespace SolveRio.Authentication.Facebook
{
    /// <summary>
    /// Delegates for OAuth2 authentication callback.
    /// </summary>
    public interface IFacebookAuthenticationDelegate
    {
        /// <summary>
        /// On authentication completed async.
        /// </summary>
        /// <param name="token">Token.</param>
        void OnAuthenticationCompletedAsync(FacebookOAuthToken token);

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
