/*
 * Request body holding one email address, serialized under the email key.
 */
using Newtonsoft.Json;
namespace SolveRio.Models.ApiRequest.Registration
{
    public class CodeResendRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
