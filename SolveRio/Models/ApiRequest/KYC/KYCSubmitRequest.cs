/*
 * KYC submission body with a passport flag, country and nationality codes and an address proof
 * string, each mapped to a snake_case key.
 */
using Newtonsoft.Json;
namespace SolveRio.Models.ApiRequest.KYC
{
    public class KYCSubmitRequest
    {
        [JsonProperty("has_passport")]
        public bool HasPassport { get; set; }

        [JsonProperty("country_code")]
        public string CountryCode { get; set; }

        [JsonProperty("nationality_code")]
        public string NationalityCode { get; set; }

        [JsonProperty("address_proof")]
        public string AddressProof { get; set; }

    }
}
