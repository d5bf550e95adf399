/*
 * Reads the login reply. LoginData reuses RegisterData's token fields. Its `new` RefreshToken and
 * UserData hide the base properties under the same JSON names. Through a RegisterData-typed
 * reference, the hidden base properties are used instead. UserData holds the user profile, KYC
 * state, country and nationality (both Country records), address proofs under the upper-case key
 * "ADDRESS_PROOFS", and the SVD balance as a string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MvvmCross.ViewModels;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.Dashboard;

namespace SolveRio.Models.ApiResponse.Registration
{
    public class LoginResponse : BaseResponse
    {
        [JsonProperty("data")]
        public LoginData Data { get; set; }
        /// <summary>
        /// Resolves to the Registration ApiErrors (password, email, device_token), not the Payout
        /// class of the same name.
        /// </summary>
        [JsonProperty("errors")]
        public ApiErrors Errors { get; set; }
    }

    public class LoginData : RegisterData
    {
        [JsonProperty("refresh_token")]
        public new string RefreshToken { get; set; }
        [JsonProperty("user_data")]
        public new UserData UserData { get; set; }
    }

    public class UserData
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("firstname")]
        public string Firstname { get; set; }
        [JsonProperty("lastname")]
        public string Lastname { get; set; }
        [JsonProperty("fullname")]
        public string Fullname { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("email_verified")]
        public bool EmailVerified { get; set; }
        [JsonProperty("has_tnc")]
        public bool HasTnc { get; set; }
        [JsonProperty("provider_type")]
        public string ProviderType { get; set; }
        /// <summary>
        /// Typed as object, so a date string, null or any other JSON value is accepted without
        /// parsing.
        /// </summary>
        [JsonProperty("dob")]
        public object Dob { get; set; }
        [JsonProperty("profile_pic")]
        public string ProfilePic { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }
        [JsonProperty("country")]
        public Country Country { get; set; }
        [JsonProperty("nationality")]
        public Country Nationality { get; set; }
        [JsonProperty("kyc_admin_status")]
        public string KycAdminStatus { get; set; }
        [JsonProperty("kyc_message")]
        public string KycMessage { get; set; }
        [JsonProperty("kyc_remarks")]
        public string KycRemark { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("postcode")]
        public string Postcode { get; set; }
        [JsonProperty("ADDRESS_PROOFS")]
        public List<AddressProof> AddressProofs { get; set; }

        [JsonProperty("svd_balance")]
        public string SVDBalance { get; set; }

        /// <summary>
        /// Has no JsonProperty name, so it is filled only if the JSON uses the key "KYCStatus";
        /// otherwise other code sets it.
        /// </summary>
        public KYCStatusResponse KYCStatus { get; set; }
    }
}
