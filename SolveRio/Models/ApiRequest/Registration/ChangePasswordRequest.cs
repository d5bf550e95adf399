/*
 * Password change body carrying old and new passwords under camelCase keys oldPassword and
 * newPassword.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Registration
{
    public class ChangePasswordRequest
    {
        [JsonProperty("oldPassword")]
        public string OldPassword { get; set; }

        [JsonProperty("newPassword")]
        public string NewPassword { get; set; }

    }
}
