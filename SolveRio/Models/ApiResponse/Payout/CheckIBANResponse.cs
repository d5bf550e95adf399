/*
 * Reads an IBAN check reply: bank details and SEPA reachability in "data", with per-field messages
 * in "errors".
 */
using System;
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Payout
{
    public class CheckIBANResponse : BaseResponse
    {
        [JsonProperty("data")]
        public CheckIBANData Data { get; set; }
        [JsonProperty("errors")]
        public Errors Errors { get; set; }
    }
    public class CheckIBANData
    {
        /// <summary>
        /// Must be a GUID string, or reading the reply fails.
        /// </summary>
        [JsonProperty("requestReference")]
        public Guid RequestReference { get; set; }
        [JsonProperty("bankSwiftCode")]
        public string BankSwiftCode { get; set; }
        [JsonProperty("bankName")]
        public string BankName { get; set; }
        [JsonProperty("sepaReachable")]
        public bool SepaReachable { get; set; }
        [JsonProperty("sepaInstReachable")]
        public bool SepaInstReachable { get; set; }
    }
    /// <summary>
    /// Per-field error text keyed by field name; CheckSkrillEmailResponse in this namespace reuses
    /// it.
    /// </summary>
    public class Errors
    {
        [JsonProperty("iban")]
        public string Iban { get; set; }

        [JsonProperty("recipient_email")]
        public string RecipientEmail { get; set; }
    }
}
