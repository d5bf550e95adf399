/*
 * Two payout bodies sharing a code field: PayoutPaymentSkrill adds skrill_usa and PayoutPaymentCJ
 * adds payee_bank, all sent as strings.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Payout
{
    public class PayoutPaymentSkrill
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("skrill_usa")]
        public string SkrillUsa { get; set; }
    }

    public class PayoutPaymentCJ
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("payee_bank")]
        public string PayeeBank { get; set; }
    }
}
