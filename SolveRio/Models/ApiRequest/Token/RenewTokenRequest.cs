/*
 * Token renewal body pairing the device fingerprint with the token, under fingerprint and token.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Token
{
    public class RenewTokenRequest
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
