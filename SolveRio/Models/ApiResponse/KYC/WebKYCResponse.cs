/*
 * Response whose data field is a bare string, read into WebKYCLink.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.KYC
{
    public class WebKYCResponse: BaseResponse
    {
        [JsonProperty("data")]
        public string WebKYCLink { get; set; }
    }
}
