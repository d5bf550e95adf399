/*
 * KYC status response whose data object gives status, comment, review and admin status strings
 * plus demo_mode and kyc_completed booleans.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Dashboard
{
    public class KYCStatusResponse : BaseResponse
    {
        [JsonProperty("data")]
        public KYCData Data { get; set; }
    }

    public class KYCData
    {
        [JsonProperty("kyc_status")]
        public string KycStatus { get; set; }

        [JsonProperty("kyc_comment")]
        public string KycComment { get; set; }

        [JsonProperty("kyc_review")]
        public string KycReview { get; set; }

        [JsonProperty("admin_status")]
        public string AdminStatus { get; set; }

        /// <summary>
        /// Both booleans default to false when their key is absent from the payload.
        /// </summary>
        [JsonProperty("demo_mode")]
        public bool DemoMode { get; set; }

        [JsonProperty("kyc_completed")]
        public bool KycCompleted { get; set; }
    }
}
