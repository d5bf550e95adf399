/*
 * Currency change body naming the code being replaced and its replacement, sent as
 * old_currency_code and new_currency_code.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Dashboard
{
    public class ChangeCurrencyRequest
    {
        [JsonProperty("old_currency_code")]
        public string OldCurrencyCode { get; set; } 

        [JsonProperty("new_currency_code")]
        public string NewCurrencyCode { get; set; } 
    }
}
