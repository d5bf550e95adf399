/*
 * Reads a reply whose "data" is one plain string, with field errors in the shared Errors class.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Payout
{
    public class CheckSkrillEmailResponse : BaseResponse
    {
        [JsonProperty("data")]
        public string Data { get; set; }
        [JsonProperty("errors")]
        public Errors Errors { get; set; }
    }
}
