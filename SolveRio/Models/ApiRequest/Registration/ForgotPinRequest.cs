/*
 * Request body sending only the device fingerprint, under the fingerprint key.
 */
using Newtonsoft.Json;
namespace SolveRio.Models.ApiRequest.Registration
{
    public class ForgotPinRequest
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }
    }
}
