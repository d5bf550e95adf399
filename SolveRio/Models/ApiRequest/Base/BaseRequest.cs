/*
 * Device fields that login-style requests inherit, written by Newtonsoft.Json under snake_case
 * keys; device_token is left out of the JSON whenever Devicetoken is null.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Base
{
    public class BaseRequest
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("os_version")]
        public string OsVersion { get; set; }

        [JsonProperty("device_token", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Devicetoken { get; set; }
    }
}
