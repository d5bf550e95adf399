/*
 * Currency change response whose data object returns a currency_code and a tweet_amount, both as
 * strings, on top of the BaseResponse envelope fields.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Dashboard
{
    public class ChangeCurrencyResponse: BaseResponse
    {
        [JsonProperty("data")]
        public ChangeCurrencyData Data { get; set; }
    }

    public class ChangeCurrencyData
    {
        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("tweet_amount")]
        public string TweetAmount { get; set; }
    }
}
