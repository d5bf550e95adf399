/*
 * Social sign-in bodies that inherit the BaseRequest device fields. SocialLoginRequest can carry
 * an access_token or an id_token plus the has_tnc flag, while GoogleLoginRequest replaces
 * access_token with auth_code.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiRequest.Base;

namespace SolveRio.Models.ApiRequest.Registration
{
    public class SocialLoginRequest: BaseRequest
    {
        //Facebook Token
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        //Google Token
        [JsonProperty("id_token")]
        public string IDToken { get; set; }

        [JsonProperty("has_tnc")]
        public bool HasTNC { get; set; }
    }

    public class GoogleLoginRequest : BaseRequest
    {
        /// <summary>
        /// The property is named iOSToken but is written under the auth_code key.
        /// </summary>
        [JsonProperty("auth_code")]
        public string iOSToken { get; set; }

        [JsonProperty("id_token")]
        public string IDToken { get; set; }

        [JsonProperty("has_tnc")]
        public bool HasTNC { get; set; }
    }
}
