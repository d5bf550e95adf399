/*
 * Pending tweet item used both as deserialization target and bindable row: tweet_id, timestamp,
 * tweet_no and type come from JSON, while the selected amount, BTC amount, timestamp text, display
 * name and type image are display fields that raise PropertyChanged. It does not extend
 * BaseResponse, so it carries no envelope fields.
 */
using System;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;
namespace SolveRio.Models.ApiResponse.MangeAmount
{
    public class PendingTweet : MvxViewModel
    {
        /// <summary>
        /// Int, the same type as tweet_id in DeleteTweetRequest; a missing key leaves 0.
        /// </summary>
        [JsonProperty("tweet_id")]
        public int TweetId { get; set; }

        [JsonProperty("timestamp")]
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Each display setter assigns and then raises PropertyChanged unconditionally, so setting
        /// the same value again still refreshes bound views.
        /// </summary>
        private string _selectedAmountValue;
        public string SelectedAmountValue
        {
            get { return _selectedAmountValue; }
            set
            {
                _selectedAmountValue = value;
                RaisePropertyChanged(() => SelectedAmountValue);
            }
        }

        private string _BTCAmount;
        public string BTCAmount
        {
            get { return _BTCAmount; }
            set
            {
                _BTCAmount = value;
                RaisePropertyChanged(() => BTCAmount);
            }
        }

        private string _displayTimestamp;
        public string DisplayTimestamp
        {
            get { return _displayTimestamp; }
            set
            {
                _displayTimestamp = value;
                RaisePropertyChanged(() => DisplayTimestamp);
            }
        }

        private string _displayName;
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged(() => DisplayName);
            }
        }

        /// <summary>
        /// A string key, separate from the integer TweetId.
        /// </summary>
        [JsonProperty("tweet_no")]
        public string TweetNo { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Has no JSON key of its own; Type holds the server value.
        /// </summary>
        private string _typeImage;
        public string TypeImage
        {
            get { return _typeImage; }
            set
            {
                _typeImage = value;
                RaisePropertyChanged(() => TypeImage);
            }
        }
    }

}
