/*
 * Sign-up body with email, password and confirm_password; unlike LoginRequest it does not inherit
 * the BaseRequest device fields.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Registration
{
    public class RegisterRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("confirm_password")]
        public string ConfirmPassword { get; set; }
    }
}
