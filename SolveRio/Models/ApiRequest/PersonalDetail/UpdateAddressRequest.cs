/*
 * Address update body with street, postcode and city strings plus a numeric country_id, each under
 * its lowercase key.
 */
using Newtonsoft.Json;
namespace SolveRio.Models.ApiRequest.PersonalDetail
{
    public class UpdateAddressRequest
    {
        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("postcode")]
        public string Postcode { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country_id")]
        public long CountryId { get; set; }
    }
}
