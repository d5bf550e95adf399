/*
 * Reads the pending tweet summary from "data": a per-tweet amount, pending count and total,
 * currency symbol, BTC value, and the array of pending items.
 */
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.MangeAmount
{
    public class PendingTweetResponse : BaseResponse
    {
        [JsonProperty("data")]
        public PendingTweetData Data { get; set; }
    }
    public class PendingTweetData
    {
        [JsonProperty("tweet_amount")]
        public string TweetAmount { get; set; }

        /// <summary>
        /// A long here, while FundSummaryData reads the same key into an int.
        /// </summary>
        [JsonProperty("total_pending_tweets")]
        public long TotalPendingTweets { get; set; }

        [JsonProperty("total_pending_amount")]
        public string TotalPendingAmount { get; set; }

        [JsonProperty("currency_symbol")]
        public string CurrencySymbol { get; set; }

        [JsonProperty("btc_value")]
        public string BtcValue { get; set; }

        [JsonProperty("pending_tweets")]
        public PendingTweet[] PendingTweets { get; set; }
    }
}
