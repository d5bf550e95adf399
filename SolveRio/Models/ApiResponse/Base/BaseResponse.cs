/*
 * Envelope that each typed response in these files extends: success flag, numeric code, message,
 * and a beneficiary_email string that stays null when absent.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiResponse.Base
{
    public class BaseResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
        
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("beneficiary_email")]
        public string BeneficiaryEmail { get; set; }
    }
}
