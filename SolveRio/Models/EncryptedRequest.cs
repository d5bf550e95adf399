/*
 * Carries one string under the JSON key "data".
 */
using Newtonsoft.Json;

namespace SolveRio.Models
{
    public class EncryptedRequest
    {
        [JsonProperty("data")]
        public string Data { get; set; }
    }
}
