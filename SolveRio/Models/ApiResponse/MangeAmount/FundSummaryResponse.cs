/*
 * Reads the reply that sums up what a user owes. BaseResponse supplies the shared fields, and
 * Newtonsoft.Json fills FundSummaryData from the "data" object using the JsonProperty names. Most
 * money values are strings, so formatting or arithmetic on them is left to whatever code reads
 * them.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.MangeAmount
{
    public class FundSummaryResponse: BaseResponse
    {
        [JsonProperty("data")]
        public FundSummaryData Data { get; set; }
    }

    public class FundSummaryData
    {
        [JsonProperty("currency_symbol")]
        public string CurrencySymbol { get; set; }
        [JsonProperty("total_pending_tweets")]
        public int TotalPendingTweets { get; set; }
        [JsonProperty("total_pending_amount")]
        public string TotalPendingAmount { get; set; }
        [JsonProperty("crypto_exchange_rate")]
        public string CryptoExchangeRate { get; set; }
        /// <summary>
        /// A whole number (long), unlike the string TransactionFeeAmount next to it.
        /// </summary>
        [JsonProperty("transaction_fee")]
        public long TransactionFee { get; set; }
        [JsonProperty("transaction_fee_amount")]
        public string TransactionFeeAmount { get; set; }
        [JsonProperty("total_amount_due")]
        public string TotalAmountDue { get; set; }
        [JsonProperty("has_funding_limit")]
        public bool HasFundingLimit { get; set; }
        [JsonProperty("limit_balance")]
        public string LimitBalance { get; set; }
        [JsonProperty("svd_exchange_rate")]
        public string SvdExchangeRate { get; set; }
    }
}
