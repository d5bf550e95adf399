/*
 * Reads the reply to a payment request into PaymentURLData. It carries a token and code, a
 * redirect address, an amount, and bank transfer details (beneficiary, IBAN, BIC, reference,
 * currency).
 */
using System;
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.MangeAmount
{
    public class PaymentURLResponse : BaseResponse
    {
        [JsonProperty("data")]
        public PaymentURLData Data { get; set; }

        /// <summary>
        /// Typed as object, so an errors value of any shape is accepted; Newtonsoft gives a JToken
        /// for objects and arrays.
        /// </summary>
        [JsonProperty("errors")]
        public object Errors { get; set; }
    }

    public class PaymentURLData
    {
        [JsonProperty("Token")]
        public string Token { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// The JSON string is turned into a Uri as it is read.
        /// </summary>
        [JsonProperty("RedirectUrl")]
        public Uri RedirectUrl { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("beneficiary")]
        public string Beneficiary { get; set; }

        [JsonProperty("iban")]
        public string IBAN { get; set; }

        [JsonProperty("bic")]
        public string BIC { get; set; }

        [JsonProperty("reference_number")]
        public string ReferenceNumber { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// DisplayAmount and PageTitle have no JsonProperty name, so they are filled only if the
        /// JSON uses these exact property names.
        /// </summary>
        public string DisplayAmount { get; set;}

        public string PageTitle { get; set; }
    }
}
