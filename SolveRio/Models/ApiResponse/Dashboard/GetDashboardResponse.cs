/*
 * Dashboard response whose DashboardData holds balances, tweet amount limits, payout and payin
 * minimums, support email, links and feature flags. Most amounts arrive as strings, so numeric use
 * needs parsing; AppStorageData has same-named MinPayoutAmount, SUPPORTEMAIL and MinPayinAmount
 * members typed double and string.
 */
using Newtonsoft.Json;
using System;
using MvvmCross.ViewModels;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Dashboard
{
    public class DashboardResponse : BaseResponse
    {
        [JsonProperty("data")]
        public DashboardData Data { get; set; }
    }

    /// <summary>
    /// Derives from MvxViewModel, but its plain auto-properties raise no PropertyChanged events
    /// when set.
    /// </summary>
    public class DashboardData : MvxViewModel
    {
        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("currency_symbol")]
        public string CurrencySymbol { get; set; }

        /// <summary>
        /// Typed object so either a number or a string is accepted; Newtonsoft.Json stores the
        /// parsed primitive, such as a long, double or string.
        /// </summary>
        [JsonProperty("tweet_amount")]
        public object TweetAmount { get; set; }

        [JsonProperty("crypto_balance")]
        public string CryptoBalance { get; set; }


        [JsonProperty("crypto_exchange_value")]
        public string CryptoExchangeValue { get; set; }

        [JsonProperty("total_pending_tweets")]
        public string TotalPendingTweets { get; set; }

        [JsonProperty("total_pending_amount")]
        public string TotalPendingAmount { get; set; }

        [JsonProperty("min_tweet_amount")]
        public string MinTweetAmount { get; set; }

        [JsonProperty("max_tweet_amount")]
        public string MaxTweetAmount { get; set; }

        [JsonProperty("funding_limit")]
        public string FundingLimit { get; set; }

        [JsonProperty("min_payout_amount")]
        public string MinPayoutAmount { get; set; }

        /// <summary>
        /// The JSON key is upper-case SUPPORT_EMAIL, unlike the snake_case keys around it.
        /// </summary>
        [JsonProperty("SUPPORT_EMAIL")]
        public string SUPPORTEMAIL { get; set; }

        [JsonProperty("min_payin_amount")]
        public string MinPayinAmount { get; set; }

        /// <summary>
        /// Converted to a Uri during deserialization; a JSON null stays null.
        /// </summary>
        [JsonProperty("custom_feed_url")]
        public Uri CustomFeedUrl { get; set; }

        [JsonProperty("svd_exchange_rate")]
        public string SvdExchangeRate { get; set; }

        [JsonProperty("bancor_url")]
        public string BancorUrl { get; set; }

        [JsonProperty("cmc_ref_url")]
        public string CmcRefUrl { get; set; }

        [JsonProperty("enabling_payout_btn")]
        public bool EnablingPayoutButton { get; set; }

        /// <summary>
        /// Non-nullable DateTime: a missing key leaves DateTime.MinValue, while a JSON null makes
        /// deserialization throw.
        /// </summary>
        [JsonProperty("oldest_payout_timer")]
        public DateTime OldestPayoutTimer { get; set; }

        [JsonProperty("to_list_locked_tran")]
        public bool ToListLockedTran { get; set; }

        [JsonProperty("allow_wallet_transfer")]
        public bool AllowWalletTransfer { get; set; }

        /// <summary>
        /// These three keys are camelCase, unlike the rest.
        /// </summary>
        [JsonProperty("svdBalance")]
        public string SvdBalance { get; set; }

        [JsonProperty("svdBalanceInEuro")]
        public string SvdBalanceInEuro { get; set; }

        [JsonProperty("allowedEuroToBTCUsingSvd")]
        public string AllowedEuroToBtcUsingSvd { get; set; }
       
        DateTime date2 = DateTime.Now;

        /// <summary>
        /// Has no JsonProperty, so it binds only to a key named DisplayDateTime, matched
        /// case-insensitively.
        /// </summary>
        public string DisplayDateTime { get; set; }
    }
}
