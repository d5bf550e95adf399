/*
 * Logout request body holding only the device token, under device_token.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Dashboard
{
    public class LogoutRequest
    {
        [JsonProperty("device_token")]
        public string Devicetoken { get; set; }
    }
}
