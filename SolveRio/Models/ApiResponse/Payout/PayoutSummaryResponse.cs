/*
 * Reads a payout quote: amounts, fees, rates, payee and type in "data", with field errors in this
 * namespace's own ApiErrors. Most amounts are strings, while EuroAmount, TransactionFeePer, the
 * ids and the timestamp are longs.
 */
using System;
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Payout
{
    public class PayoutSummaryResponse : BaseResponse
    {
        [JsonProperty("data")]
        public PayoutSummaryData Data { get; set; }
        [JsonProperty("errors")]
        public ApiErrors Errors { get; set; }
    }

    /// <summary>
    /// A different class from the ApiErrors in the Registration namespace, which has other fields;
    /// the namespace in scope decides which one is read.
    /// </summary>
    public class ApiErrors
    {
        /// <summary>
        /// The JSON key "amount" carries the error text for the amount field and fills
        /// ErrorMessage.
        /// </summary>
        [JsonProperty("amount")]
        public string ErrorMessage { get; set; }

        [JsonProperty("payee_iban")]
        public string PayeeIban { get; set; }
    }
    public class PayoutSummaryData
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("crypto_value")]
        public string CryptoValue { get; set; }

        [JsonProperty("crypto_exchange_value")]
        public string CryptoExchangeValue { get; set; }

        [JsonProperty("transaction_fee")]
        public string TransactionFee { get; set; }
        /// <summary>
        /// TransactionFee, PayoutFeeAmount and TotalPayoutAmount are kept as strings exactly as the
        /// reply sends them.
        /// </summary>
        [JsonProperty("payout_fee_amount")]
        public string PayoutFeeAmount { get; set; }
        [JsonProperty("total_payout_amount")]
        public string TotalPayoutAmount { get; set; }
        [JsonProperty("euro_amount")]
        public long EuroAmount { get; set; }
        [JsonProperty("payee")]
        public string Payee { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("user_id")]
        public long UserId { get; set; }
        [JsonProperty("app_instance_id")]
        public long AppInstanceId { get; set; }
        /// <summary>
        /// A plain long; the code gives it no unit or conversion.
        /// </summary>
        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }
        [JsonProperty("currency_symbol")]
        public string CurrencySymbol { get; set; }
        [JsonProperty("crypto_exchange_rate")]
        public string CryptoExchangeRate { get; set; }
        /// <summary>
        /// A long percentage field, while TransactionFee above is a string.
        /// </summary>
        [JsonProperty("transaction_fee_per")]
        public long TransactionFeePer { get; set; }
        [JsonProperty("svd_exchange_rate")]
        public string SvdExchangeRate { get; set; }
    }
}
