/*
 * Verification body sending a numeric code along with the inherited BaseRequest device fields.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiRequest.Base;
namespace SolveRio.Models.ApiRequest.Registration
{
    public class VerifyCodeRequest : BaseRequest
    {
        [JsonProperty("code")]
        public long Code { get; set; }
    }
}
