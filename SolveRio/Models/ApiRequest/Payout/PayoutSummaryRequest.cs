/*
 * Payout summary request bodies. PayoutSummarySkrillRequest and PayoutSummaryCJRequest share
 * amount, currency_code and type but differ in destination fields, and PayoutSummaryRequest
 * extends the CJ shape so one object can carry the fields of both.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.ApiRequest.Payout
{
    public class PayoutSummarySkrillRequest
    {
        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("beneficiary_email")]
        public string BeneficiaryEmail { get; set; }
    }

    public class PayoutSummaryCJRequest
    {
        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("skrill_usa")]
        public string SkrillUsa { get; set; }

        [JsonProperty("payee_iban")]
        public string PayeeIban { get; set; }
    }

    /// <summary>
    /// Inherits amount, currency_code, type, skrill_usa and payee_iban, so its JSON holds seven
    /// keys in all.
    /// </summary>
    public class PayoutSummaryRequest: PayoutSummaryCJRequest
    {
        [JsonProperty("beneficiary_email")]
        public string BeneficiaryEmail { get; set; }

        /// <summary>
        /// This key is camelCase, unlike the snake_case keys around it.
        /// </summary>
        [JsonProperty("bankSwiftCode")]
        public string BankSwiftCode { get; set; }
    }
}
