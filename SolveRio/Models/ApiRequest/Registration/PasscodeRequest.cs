/*
 * Request body pairing a passcode string with the device fingerprint, both under lowercase keys.
 */
using Newtonsoft.Json;
namespace SolveRio.Models.ApiRequest.Registration
{
    public class PasscodeRequest
    {
        [JsonProperty("passcode")]
        public string Passcode { get; set; }

        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }
    }
}
