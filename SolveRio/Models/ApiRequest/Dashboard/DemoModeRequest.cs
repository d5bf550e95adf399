/*
 * Request body carrying one boolean flag, serialized under demo_mode.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Dashboard
{
    public class DemoModeRequest
    {
        [JsonProperty("demo_mode")]
        public bool DemoMode { get; set; }
    }
}
