/*
 * Email-and-password login body; inheriting BaseRequest adds fingerprint, platform, os_version
 * and, when non-null, device_token.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiRequest.Base;

namespace SolveRio.Models.ApiRequest.Registration
{
    public class LoginRequest : BaseRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
