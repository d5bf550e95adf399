/*
 * Typed as object, so any "data" shape is accepted; objects and arrays arrive as Newtonsoft
 * JTokens for the caller to convert.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Analytics;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.PersonalDetails;
using SolveRio.Models.ApiResponse.Registration;

namespace SolveRio.Models
{
    public class DataResponse : BaseResponse
    {
        [JsonProperty("data")]
        public object Data { get; set; }
    }
}
