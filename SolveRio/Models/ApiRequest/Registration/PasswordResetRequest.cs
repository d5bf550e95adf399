/*
 * Password reset body carrying the reset code, the new password and its confirmation as code,
 * password and confirm_password.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Registration
{
    public class PasswordResetRequest
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("confirm_password")]
        public string ConfirmPassword { get; set; }

    }
}
