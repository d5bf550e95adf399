/*
 * Reads the registration reply: token details and user_data in "data", with field errors in
 * ApiErrors.
 */
using Newtonsoft.Json;
using MvvmCross.ViewModels;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Registration
{
    public class RegisterResponse : BaseResponse
    {
        [JsonProperty("data")]
        public RegisterData Data { get; set; }
        [JsonProperty("errors")]
        public ApiErrors Errors { get; set; }
    }
    public class ApiErrors
    {
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// The key may be absent, and a null value is skipped, so the property keeps its current
        /// value; on writing, a null is left out.
        /// </summary>
        [JsonProperty("device_token", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceToken { get; set; }
    }

    public class RegisterData
    {
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
        /// <summary>
        /// A long, read as is; the code gives it no unit.
        /// </summary>
        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
        [JsonProperty("user_data")]
        public UserData UserData { get; set; }
    }
}
