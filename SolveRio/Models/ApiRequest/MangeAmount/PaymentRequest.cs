/*
 * Payment request bodies: PaymentURLRequest carries the amount due, pending tweet count and
 * amount, currency code and instant-payin flag, and InitiatePaymentRequest inherits all of these
 * and adds a method string.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.MangeAmount
{
    public class PaymentURLRequest
    {
        /// <summary>
        /// Amounts are long, so they hold whole numbers only and any fractional value has to be
        /// converted before assignment.
        /// </summary>
        [JsonProperty("total_amount_due")]
        public long TotalAmountDue { get; set; }

        [JsonProperty("total_pending_tweets")]
        public int TotalPendingTweets { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("instant_payin")]
        public bool InstantPayin { get; set; }

        [JsonProperty("total_pending_amount")]
        public long TotalPendingAmount { get; set; }
    }

    public class InitiatePaymentRequest: PaymentURLRequest
    {
        [JsonProperty("method")]
        public string Method { get; set; }
    }
}
