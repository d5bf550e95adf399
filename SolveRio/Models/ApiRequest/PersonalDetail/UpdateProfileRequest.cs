/*
 * Profile update body with first and last names, date of birth, and numeric country and
 * nationality ids.
 */
using Newtonsoft.Json;
namespace SolveRio.Models.ApiRequest.PersonalDetail
{
    public class UpdateProfileRequest
    {
        [JsonProperty("firstname")]
        public string Firstname { get; set; }

        [JsonProperty("lastname")]
        public string Lastname { get; set; }

        /// <summary>
        /// Typed object: the serializer writes whatever is assigned, a string or a DateTime, in
        /// that value's own format.
        /// </summary>
        [JsonProperty("dob")]
        public object Dob { get; set; }

        [JsonProperty("country_id")]
        public long CountryId { get; set; }

        [JsonProperty("nationality_id")]
        public long NationalityId { get; set; }

    }
}
