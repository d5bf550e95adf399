/*
 * Handles the account flows: registration, email code verification and resend, forgotten and reset
 * passwords, password change, setting, verifying and resetting the device passcode, and accepting
 * terms. Each network call builds one AppConstants route, fills a request model and runs it
 * through BaseWebService; any exception is logged under the class name and becomes null. Encrypt
 * and Decrypt form a standalone pair: RSA-OAEP with SHA-256 over UTF-8 text, keys and ciphertext
 * carried as base64 strings, and an empty string in place of any failure.
 */
using System;
using System.Threading.Tasks;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Registration;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Base;
using SolveRio.Utility;
using RestSharp.Portable;
using PCLCrypto;
using System.Text;
using MvvmCross;
using System.Linq;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Services.Registration
{
    public static class RegisterService
    {
        public static async Task<RegisterResponse> ProcessToRegister(string EmailAddress, string Password,string CPassword)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.Register);
                // Email, password and confirmation go into the JSON body as given, with no check
                // here that the two passwords match.
                RegisterRequest body = new RegisterRequest
                {
                    Email = EmailAddress,
                    Password = Password,
                    ConfirmPassword = CPassword
                };

                request.AddJsonBody(body);
               
                // Passing false as the second argument is shared only with
                // ProcessToForgottPassword; the other posts in this class pass true.
                return await BaseWebService.ExecutePost<RegisterResponse>(request, false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }

        public static async Task<RegisterResponse> ProcessToVerifyCode(long code)
        {
            try
            {
                var request = new RestSharp.Portable.RestRequest(AppConstants.RestApi.VerifyCode);
                // Collects the code with device details: platform, device id as Fingerprint, OS
                // version and the device token kept by IPersistData. The query keys below are the
                // JSON names these properties serialize to, so renaming a property or its JSON
                // attribute changes the request.
                var body = new VerifyCodeRequest
                {
                    Code = code,
                    Platform = AppUtility.GetDeviceType(),
                    Fingerprint= AppUtility.GetDeviceId(),
                    OsVersion= AppUtility.GetOSVersion(),
                    Devicetoken = Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceToken()
                };
                // A GET carries no body, so the fields go in the query string.
                foreach (var field in Newtonsoft.Json.Linq.JObject.FromObject(body).Properties())
                    request.AddQueryParameter(field.Name, field.Value.ToString());
                // Each value goes as its JSON text, so a Code of 123456 is sent as the string
                // 123456 under the serialized name of Code.
                return await BaseWebService.ExecuteGet<RegisterResponse>(request,true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }

        public static async Task<RegisterResponse> ProcessToResendCode(string EmailAddress)
        {
            try
            {
                var request = new RestSharp.Portable.RestRequest(AppConstants.RestApi.Resend);
                // Only the email is sent; the reply reuses RegisterResponse.
                var body = new CodeResendRequest
                {
                    Email = EmailAddress
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<RegisterResponse>(request,true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }

        public static async Task<RegisterResponse> ProcessToForgottPassword(string EmailAddress)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.ForgotPassword);
                // Reuses RegisterRequest with only Email set, leaving Password and ConfirmPassword
                // unassigned in the body.
                var body = new RegisterRequest
                {
                    Email = EmailAddress
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<RegisterResponse>(request,false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }

        public static async Task<RegisterResponse> ProcessToResetPassword(string Code,string PassWord,string CPassword)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.ResetPassword);
                // Code is a string here, unlike the long taken by ProcessToVerifyCode, and it is
                // sent with the new password and its confirmation in one JSON body.
                var body = new PasswordResetRequest
                {
                    Code = Code,
                    Password = PassWord,
                    ConfirmPassword = CPassword
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<RegisterResponse>(request,true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }

        }

        //Open pcl crypto

        public static string Encrypt(string plainString, string serverPublicKeyString)
        {
            // Starts empty and stays empty if any step below throws, since the catch swallows the
            // exception.
            string encrypted = string.Empty;

            try
            {
                // RSA with OAEP padding and SHA-256. Decrypt must use the same algorithm, or
                // decryption throws and yields an empty string.
                var asymAlgorithmName = AsymmetricAlgorithm.RsaOaepSha256;
                var asym = WinRTCrypto.AsymmetricKeyAlgorithmProvider.OpenAlgorithm(asymAlgorithmName);

                // The text is encoded as UTF-8, which Decrypt mirrors when it rebuilds the string.
                var plainBinary = Encoding.UTF8.GetBytes(plainString);
                //Convert from base64 string;
                var serverPublicKeyBinary = Convert.FromBase64String(serverPublicKeyString);
                //Import the server's public key

                var serverPublicKey = asym.ImportPublicKey(serverPublicKeyBinary, CryptographicPublicKeyBlobType.Pkcs1RsaPublicKey);
                //Encrypt using the server's public key

                encrypted = Convert.ToBase64String(WinRTCrypto.CryptographicEngine.Encrypt(serverPublicKey, plainBinary));
                
            }
            catch (Exception)
            {
            }

            // Returns base64 ciphertext on success, or an empty string on any failure, such as a
            // key string that is not valid base64 or a message too long for the key. With a
            // 2048-bit key, OAEP with SHA-256 fits at most 190 bytes, so longer UTF-8 text fails.
            return encrypted;
        }

        public static string Decrypt(string encryptedString, string serverPrivateKey)
        {
            // Same contract as Encrypt in reverse: an empty string on any failure.
            string decrypted = string.Empty;
            try
            {
                var asymAlgorithmName = AsymmetricAlgorithm.RsaOaepSha256;

                var asym = WinRTCrypto.AsymmetricKeyAlgorithmProvider.OpenAlgorithm(asymAlgorithmName);
                //Convert from base64 string;
                var serverPrivateKeyBinary = Convert.FromBase64String(serverPrivateKey);
                //Import the server's private key

                var serverPrivateKeys = asym.ImportKeyPair(serverPrivateKeyBinary, CryptographicPrivateKeyBlobType.Pkcs1RsaPrivateKey);

                //Convert the encrypted base64 string, as Encrypt gives it, into a byte array
                byte[] encryptedBytes = Convert.FromBase64String(encryptedString);

                //reassemble the message - we use the server's private keys
                var decryptedBytes = WinRTCrypto.CryptographicEngine.Decrypt(serverPrivateKeys, encryptedBytes);
                // Decodes the plaintext bytes as UTF-8, matching Encrypt. The key must be a base64
                // PKCS#1 RSA private key blob, the counterpart of the PKCS#1 public key given to
                // Encrypt.
                decrypted = Encoding.UTF8.GetString(decryptedBytes, 0, decryptedBytes.Length);
            }
            catch (Exception)
            {
            }
            // An empty result cannot be told apart from a message that was itself empty.
            return decrypted;
        }

        //Close pcl crypto

        public static async Task<RegisterResponse> ProcessToChangePassword(string oldPassWord,string newPassword)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.ChangePassword);
                var body = new ChangePasswordRequest
                {
                    OldPassword = oldPassWord,
                    NewPassword = newPassword
                };
                request.AddJsonBody(body);
                // Sent as a PUT, unlike the POSTs used for the other password flows, with the old
                // and new passwords in the JSON body.
                return await BaseWebService.ExecutePut<RegisterResponse>(request, true, false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }

        private static string GenerateHash(string input, string key)
        {

            IMacAlgorithmProvider macAlgorithmProvider = WinRTCrypto.MacAlgorithmProvider.OpenAlgorithm(MacAlgorithm.HmacSha1);
            byte[] keyMaterial = WinRTCrypto.CryptographicBuffer.ConvertStringToBinary(key, Encoding.UTF8);
            ICryptographicKey macKey = macAlgorithmProvider.CreateKey(keyMaterial);

            byte[] resultBytes = WinRTCrypto.CryptographicEngine.Sign(macKey, WinRTCrypto.CryptographicBuffer.ConvertStringToBinary(input, Encoding.UTF8));
            return WinRTCrypto.CryptographicBuffer.EncodeToBase64String(resultBytes);
        }

        public static async Task<BaseResponse> ProcessToSetPasscode(string Passcode)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.SetPasscode);
                // The device id goes with the passcode as Fingerprint, so the same passcode sent
                // from another device arrives with a different fingerprint.
                var body = new PasscodeRequest
                {
                    Passcode = Passcode,
                    Fingerprint = AppUtility.GetDeviceId()
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<BaseResponse>(request, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }

        public static async Task<BaseResponse> ProcessToVerifiedPasscode(string Passcode)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.VerifyPasscode);
                // Sends the same PasscodeRequest shape as ProcessToSetPasscode: the passcode plus
                // the device id.
                var body = new PasscodeRequest
                {
                    Fingerprint = AppUtility.GetDeviceId(),
                    Passcode = Passcode
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<BaseResponse>(request, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }
        
        public static async Task<BaseResponse> AcceptTermCondition()
        {
            try
            {
                // Sends a POST with no body, passing true like the passcode calls.
                var request = new RestRequest(AppConstants.RestApi.AcceptTermCondition);
                return await BaseWebService.ExecutePost<BaseResponse>(request, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }

        public static async Task<BaseResponse> ProcessToForgottPasscode()
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.ForgotPasscode);
                // Carries only the device id, so the reset request names the device rather than
                // the user.
                var body = new ForgotPinRequest
                {
                    Fingerprint = AppUtility.GetDeviceId()
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<BaseResponse>(request, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(RegisterService).Name, ex);
                return null;
            }
        }
    }
}
