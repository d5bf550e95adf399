/*
 * Request body carrying only a platform string, serialized under platform.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Dashboard
{
    public class WebKYCStatus
    {
        [JsonProperty("platform")]
        public string Platform { get; set; }
    }
}
