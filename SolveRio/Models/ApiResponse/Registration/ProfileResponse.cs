/*
 * Here "data" is the user record itself, not wrapped in user_data as at login.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Registration
{
    public class ProfileResponse : BaseResponse
    {
        [JsonProperty("data")]
        public UserData UserData { get; set; }
    }
}
