/*
 * Signs a user in against the backend by email and password or with a Facebook, Google or Apple
 * token, and returns the server's LoginResponse. Each method builds a RestRequest for its endpoint
 * path from AppConstants.RestApi. It attaches a JSON body that pairs the credential with device
 * details from AppUtility and the device token held by IPersistData, then awaits
 * BaseWebService.ExecutePost. Any exception on the way is logged under the class name and turned
 * into a null result, so callers must treat null as a failed login rather than wait for an
 * exception.
 */
using MvvmCross;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Registration;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Base;
using SolveRio.Utility;
using RestSharp.Portable;
using System.Threading.Tasks;

namespace SolveRio.Services.Registration
{
    public static class LoginService
    {
        /// <summary>
        /// Method to hit the email login service
        /// </summary>
        /// <returns>The to login.</returns>
        /// <param name="EmailAddress">Email address.</param>
        /// <param name="Password">Password.</param>
        public async static Task<LoginResponse> ProcessToLogin(string EmailAddress, string Password)
        {
            // The try also covers building the body, so a failure resolving IPersistData or
            // reading device info ends in the catch with a null result, not only a failed network
            // call.
            try
            {
                var request = new RestRequest(AppConstants.RestApi.Login);

                // On iOS, AppUtility.GetDeviceId writes a generated id to IPersistData the first
                // time it runs, so even a login that then fails can leave a stored device id
                // behind.
                request.AddJsonBody(new LoginRequest
                {
                    Email = EmailAddress,
                    Password = Password,
                    Platform = AppUtility.GetDeviceType(),
                    Fingerprint = AppUtility.GetDeviceId(),
                    OsVersion = AppUtility.GetOSVersion(),
                    Devicetoken = Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceToken()
                });

                // The second argument is true only for this email login; the three token logins
                // pass false.
                return await BaseWebService.ExecutePost<LoginResponse>(request, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(LoginService).Name, ex);
                // Null is the only failure signal the caller gets; the exception itself survives
                // only in the debug log.
                return null;
            }
        }

        /// <summary>
        /// Method to hit facebook login api
        /// </summary>
        /// <returns>The to facebook login.</returns>
        /// <param name="Token">Token.</param>
        /// <param name="IsTermAgree">If set to <c>true</c> is term agree.</param>
        public async static Task<LoginResponse> ProcessToFacebookLogin(string Token, bool IsTermAgree = false)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.FacebookLogin);

                // Agreement to the terms travels as HasTNC; a caller that omits IsTermAgree sends
                // false.
                request.AddJsonBody(new SocialLoginRequest
                {
                    AccessToken = Token,
                    HasTNC = IsTermAgree,
                    Platform = AppUtility.GetDeviceType(),
                    Fingerprint = AppUtility.GetDeviceId(),
                    OsVersion = AppUtility.GetOSVersion(),
                    Devicetoken = Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceToken()
                });

                return await BaseWebService.ExecutePost<LoginResponse>(request, false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(LoginService).Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Same flow as the Facebook login, but the token goes into IDToken of a
        /// GoogleLoginRequest.
        /// </summary>
        public async static Task<LoginResponse> ProcessToGoogleLogin(string Token, bool IsTermAgree = false)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.GoogleLogin);

                request.AddJsonBody(new GoogleLoginRequest
                {
                    IDToken = Token,
                    HasTNC = IsTermAgree,
                    Platform = AppUtility.GetDeviceType(),
                    Fingerprint = AppUtility.GetDeviceId(),
                    OsVersion = AppUtility.GetOSVersion(),
                    Devicetoken = Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceToken()
                });

                return await BaseWebService.ExecutePost<LoginResponse>(request, false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(LoginService).Name, ex);
                return null;
            }
        }

        public async static Task<LoginResponse> ProcessToAppleLogin(string Token, bool IsTermAgree = false)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.AppleLogin);

                // Apple sign-in also builds a GoogleLoginRequest, but the token goes into iOSToken
                // and IDToken is not set here.
                request.AddJsonBody(new GoogleLoginRequest
                {
                    iOSToken = Token,
                    HasTNC = IsTermAgree,
                    Platform = AppUtility.GetDeviceType(),
                    Fingerprint = AppUtility.GetDeviceId(),
                    OsVersion = AppUtility.GetOSVersion(),
                    Devicetoken = Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceToken()
                });

                return await BaseWebService.ExecutePost<LoginResponse>(request, false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(LoginService).Name, ex);
                // As in the other three methods, null stands for any failure.
                return null;
            }
        }
    }
}
