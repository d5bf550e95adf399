/*
 * Reads the payout breakdown: fiat and crypto balances plus a list of locked payout transactions.
 * Each transaction is an MvxViewModel that runs its own one-second countdown to its payout time.
 * Deserializing PayoutTimer sets dateRefernce, whose setter starts the timer in CalculateTimeSpan.
 * Each tick takes one second off previousDuration, updates DisplayTimeValue and calls ReloadTable
 * so the owner can redraw.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;
using MvvmCross.ViewModels;
using System.Timers;
using SolveRio.Utility;


namespace SolveRio.Models.ApiResponse.Payout
{
    public class PayOutDetaiilsBreakDownResponce : BaseResponse
    {
        [JsonProperty("data")]
        public PayOutDetaiils PayOutDetaiilsData { get; set; }
    }

    public class PayOutDetaiils
    {
        [JsonProperty("total_balance_fiat_currency")]
        public string TotalBalancefiatCurrency { get; set; }

        [JsonProperty("total_balance_crypto_currency")]
        public string TotalBalanceCryptoCurrency { get; set; }

        [JsonProperty("payout_balance_available_fiat")]
        public string PayoutBalanceAAvailableFiat { get; set; }

        [JsonProperty("payout_balance_available_crypto")]
        public string PayoutBalanceAvailableCrypto { get; set; }

        /// <summary>
        /// An ObservableCollection, so a bound list sees items added or removed later.
        /// </summary>
        [JsonProperty("locked_payout_transactions")]
        public ObservableCollection<LockedPayoutTransaction> LockedPayoutTransactions { get; set; }
    }

    public class LockedPayoutTransaction : MvxViewModel
    {
        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }
        [JsonProperty("crypto_value")]
        public string CryptoValue { get; set; }
        public string DisplayCryptoValue
        {
            get { return "(" + CryptoValue + ")"; }
        }
        [JsonProperty("payout_timer")]
        public DateTime PayoutTimer
        {
            get => _PayoutTimer;
            set
            {
                _PayoutTimer = value;
                // The gap is taken in UTC; a PayoutTimer of Unspecified kind is treated as local
                // time. A payout 90 minutes ahead gives 01:30:00, and a past one gives a negative
                // span.
                dateRefernce = (PayoutTimer.ToUniversalTime() - DateTime.Now.ToUniversalTime());
                RaisePropertyChanged(() => PayoutTimer);
            }
        }

        private DateTime _PayoutTimer;

        [JsonProperty("fiat_value")]
        public decimal FiatValue { get; set; }
        public string DisplayFiatValue { get; set; }
        [JsonIgnore]
        public TimeSpan previousDuration { get; set; }

        /// <summary>
        /// A public field set by the list's owner and invoked on every tick; while it is null,
        /// ticks only update the text.
        /// </summary>
        [JsonIgnore]
        public Action ReloadTable;

        [JsonIgnore]
        public TimeSpan dateRefernce
        {
            get => _dateRefernce;
            set
            {
                _dateRefernce = value;
                RaisePropertyChanged(() => dateRefernce);
                CalculateTimeSpan();
            }
        }
        private TimeSpan _dateRefernce;
        private Timer _timer;

        private void CalculateTimeSpan()
        {
            // This is recomputed from the clock rather than copied from dateRefernce, so it
            // reflects the moment the timer starts.
            var durationTimeStamp = (PayoutTimer.ToUniversalTime() - DateTime.Now.ToUniversalTime());
            durationTimeStamp.ToString("hh\\:mm\\:ss", AppConstants.EngCulture());
            // One countdown an item: setting the timer again replaces the running one.
            _timer?.Dispose();
            _timer = new Timer { Interval = 1000 };
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start();
            // The hours count the days too, so 1.02:00:00 shows 26:00:00.
            DisplayTimeValue = AppUtility.ShowTime(durationTimeStamp);
            previousDuration = durationTimeStamp;

        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this property change and
        /// ReloadTable run off the UI thread.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The countdown ends at zero, and its timer with it.
            if (previousDuration <= TimeSpan.Zero)
            {
                ((Timer)sender).Stop();
                return;
            }
            // The text and the new previousDuration both equal the old value minus one second.
            // From 00:00:02, one tick shows 00:00:01 and the next shows 00:00:00. The tick after
            // that stops the timer. A negative start stops it on the first tick.
            var duration = previousDuration;
            duration = duration.Subtract(new TimeSpan(0, 0, 1));
            DisplayTimeValue = AppUtility.ShowTime(duration);
            duration = previousDuration;
            previousDuration = duration.Subtract(new TimeSpan(0, 0, 1));
            ReloadTable?.Invoke();
        }

        [JsonIgnore]
        public string DisplayValue { get; set; }

        [JsonIgnore]
        public string DisplayTimeValue
        {
            get => _DisplayTimeValue;
            set
            {
                _DisplayTimeValue = value;
                RaisePropertyChanged(() => DisplayTimeValue);
            }
        }
        private string _DisplayTimeValue;
    }
}
