/*
 * Response whose data object reports three boolean milestones, kyc_completed, kyc_started and
 * first_top_up, alongside the inherited BaseResponse envelope fields.
 */
using SolveRio.Models.ApiResponse.Base;
using Newtonsoft.Json;
namespace SolveRio.Models.ApiResponse.Analytics
{
    public class EventListResponse : BaseResponse
    {
        [JsonProperty("data")]
        public EventListData Data { get; set; }
    }

    public class EventListData
    {
        [JsonProperty("kyc_completed")]
        public bool KycCompleted { get; set; }

        [JsonProperty("kyc_started")]
        public bool KycStarted { get; set; }

        [JsonProperty("first_top_up")]
        public bool FirstTopUp { get; set; }
    }
}
