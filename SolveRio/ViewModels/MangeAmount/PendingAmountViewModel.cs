/*
 * Lists the pending tweets and their total and lets the user remove them or pay for them. The
 * constructor starts loading the first page without waiting. Single and bulk deletes both run
 * through Delete, which calls the service and reloads the list on success. Convert puts an
 * InstantPayment of 0 into the shared navigation parameter and opens the funding summary, which
 * treats 0 as converting the pending amount.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.MangeAmount;
using SolveRio.Services.MangeAmount;
using SolveRio.Utility;

namespace SolveRio.ViewModels.MangeAmount
{
    /// <summary>
    /// Pending tweets not yet paid for: lists them, deletes one or all (the list is then reloaded),
    /// and converts the pending amount through the funding summary.
    /// </summary>
    public class PendingAmountViewModel : BaseViewModel
    {
        private ObservableCollection<PendingTweet> _pendingTweets;
        /// <summary>
        /// Holds display text: the amount and the currency symbol joined by a space.
        /// </summary>
        private string _totalPendingAmount;
        private ICommand _backCommand;
        private ICommand _deleteTweetCommand;
        private ICommand _deleteAllCommand;
        private ICommand _convertCommand;

        #region PROPERTIES

        public string PageTitle => "Pending";

        public ObservableCollection<PendingTweet> PendingTweets
        {
            get => _pendingTweets;
            set
            {
                _pendingTweets = value;
                RaisePropertyChanged(() => PendingTweets);
            }
        }

        public string TotalPendingAmount
        {
            get => _totalPendingAmount;
            set
            {
                _totalPendingAmount = value;
                RaisePropertyChanged(() => TotalPendingAmount);
            }
        }

        #endregion

        public PendingAmountViewModel()
        {
            LoadPendingTweets().GetAwaiter();
        }

        #region COMMANDS

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(() => NavigationService.Close(this));
        public ICommand DeleteTweetCommand => _deleteTweetCommand = _deleteTweetCommand ?? new MvxCommand<PendingTweet>(ProcessDeleteTweetCommand);
        public ICommand DeleteAllCommand => _deleteAllCommand = _deleteAllCommand ?? new MvxCommand(ProcessDeleteAllCommand);
        public ICommand ConvertCommand => _convertCommand = _convertCommand ?? new MvxCommand(ProcessConvertCommand);

        private async void ProcessDeleteTweetCommand(PendingTweet tweet)
        {
            Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.DeleteSingleTweetEvent);
            // The event is tracked before the deletion, so it is recorded even when the call
            // fails.
            await Delete(() => FundService.ProcessToDeleteTweet(tweet.TweetId));
        }

        private async void ProcessDeleteAllCommand()
        {
            // Asks first; cancelling does nothing and sends no event.
            var ok = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
            {
                Title = "Delete all",
                Message = "Do you want to delete all pending tweets?",
                OkText = YesTitle,
                CancelText = CancelTitle
            });
            if (ok)
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.DeleteAllEvent);
                await Delete(FundService.ProcessToDeleteAllTweet);
            }
        }

        private void ProcessConvertCommand()
        {
            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
            {
                new Tuple<string, object>(AppConstants.NavigationParamKeys.InstantPayment, 0)
            };
            NavigationService.Navigate<FundingSummaryViewModel>();
        }

        #endregion

        /// <summary>
        /// Shared by both deletes. It shows the indicator around the call, reloads on
        /// AppConstants.SuccessCode and shows the server message for any other code. A null
        /// response gets nothing more.
        /// </summary>
        private async Task Delete(Func<Task<BaseResponse>> deleteCall)
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                var response = await deleteCall();
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response?.Code == AppConstants.SuccessCode)
                    await LoadPendingTweets();
                else if (response != null)
                    UserDialogs.Instance.Alert(response.Message, null, OKLabel);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PendingAmountViewModel), ex);
            }
        }

        /// <summary>
        /// Loads the first page and fills each row's display texts.
        /// </summary>
        private async Task LoadPendingTweets()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // Always page 1; further pages are not requested here.
                var response = await FundService.ProcessToGetPendingTweet(1);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                var data = response?.Data;
                // Without data, the current list and total stay as they were.
                if (data == null)
                    return;
                TotalPendingAmount = data.TotalPendingAmount + " " + data.CurrencySymbol;
                // Every row gets the same amount and BTC value from the response, as the per-tweet
                // rate, and its timestamp in device local time in dd MMM yyyy, HH:mm form.
                foreach (var tweet in data.PendingTweets ?? new PendingTweet[0])
                {
                    tweet.DisplayName = "Tweet #" + tweet.TweetNo;
                    tweet.DisplayTimestamp = tweet.Timestamp.LocalDateTime.ToString("dd MMM yyyy, HH:mm", EngCulture);
                    tweet.SelectedAmountValue = data.TweetAmount + " " + data.CurrencySymbol;
                    tweet.BTCAmount = "(" + data.BtcValue + " BTC)";
                }
                // A null tweet array gives an empty list rather than a null one.
                PendingTweets = new ObservableCollection<PendingTweet>(data.PendingTweets ?? new PendingTweet[0]);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PendingAmountViewModel), ex);
            }
        }
    }
}
