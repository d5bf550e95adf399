/*
 * Shows the funding summary that comes before a payment and builds the payment request from it.
 * The constructor reads the InstantPayment amount from the shared navigation parameter and starts
 * loading the summary from the server without waiting. Continue checks that the loaded total is
 * positive and within any funding limit, converts the amounts to cents, and passes the request to
 * the payment options page through the navigation parameter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.MangeAmount;
using SolveRio.Models.ApiResponse.MangeAmount;
using SolveRio.Services.MangeAmount;
using SolveRio.Utility;

namespace SolveRio.ViewModels.MangeAmount
{
    /// <summary>
    /// Funding summary. [InstantPayment] is the amount of an instant buy, or 0 to convert the
    /// pending amount; the server computes fees and the total for it. Continue hands the payment
    /// request to PaymentConfirmOptionViewModel as [PaymentInitiated].
    /// </summary>
    public class FundingSummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Stays 0 when the parameter is absent or unreadable, which selects the convert-pending
        /// title and request.
        /// </summary>
        private double _instantPayment;
        private FundSummaryData _summary;
        private ICommand _backCommand;
        private ICommand _continueCommand;

        #region PROPERTIES

        public string PageTitle => _instantPayment > 0 ? "Bitcoin Instant Buy" : "Convert pending amount";

        public FundSummaryData Summary
        {
            get => _summary;
            set
            {
                _summary = value;
                RaisePropertyChanged(() => Summary);
            }
        }

        #endregion

        public FundingSummaryViewModel()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter?.Parameters != null)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.InstantPayment))
                            _instantPayment = Convert.ToDouble(item.Item2);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(FundingSummaryViewModel), ex);
            }
            // Not awaited, so Summary stays null until the server answers, and Continue does
            // nothing until then.
            LoadSummary().GetAwaiter();
        }

        #region COMMANDS

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(() => NavigationService.Close(this));
        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);

        /// <summary>
        /// Amounts go on in cents, as the payout amounts do.
        /// </summary>
        private void ProcessContinueCommand()
        {
            try
            {
                // Null while loading or after a failed load.
                if (Summary == null)
                    return;
                // Summary amounts arrive as text and are parsed with EngCulture; text that does
                // not parse throws into the catch, and the page stays as it is.
                double totalDue = Convert.ToDouble(Summary.TotalAmountDue, EngCulture);
                if (totalDue <= 0)
                {
                    UserDialogs.Instance.Alert("There is no amount to pay.", null, OKLabel);
                    return;
                }
                // The limit applies only when HasFundingLimit is set. With a limit of 500, for
                // example, 520 due shows the alert while 500 due passes.
                if (Summary.HasFundingLimit && totalDue > Convert.ToDouble(Summary.LimitBalance, EngCulture))
                {
                    UserDialogs.Instance.Alert("The amount exceeds your funding limit of " + Summary.LimitBalance + " " + Summary.CurrencySymbol, null, OKLabel);
                    return;
                }

                var request = new InitiatePaymentRequest
                {
                    TotalAmountDue = Convert.ToInt64(totalDue * 100),
                    TotalPendingTweets = Summary.TotalPendingTweets,
                    CurrencyCode = CurrentUser?.CurrencyCode ?? "EUR",
                    InstantPayin = _instantPayment > 0,
                    TotalPendingAmount = Convert.ToInt64(Convert.ToDouble(Summary.TotalPendingAmount, EngCulture) * 100)
                };
                // Replaces all navigation entries; the next page reads PaymentInitiated from here.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.PaymentInitiated, request)
                };
                NavigationService.Navigate<PaymentConfirmOptionViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(FundingSummaryViewModel), ex);
            }
        }

        #endregion

        private async Task LoadSummary()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                var response = await FundService.ProcessToGetFundSummary(_instantPayment);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                // Data is shown when present; a response without data shows its message, and a
                // null response shows nothing here.
                if (response?.Data != null)
                    Summary = response.Data;
                else if (response != null)
                    UserDialogs.Instance.Alert(response.Message, null, OKLabel);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(FundingSummaryViewModel), ex);
            }
        }
    }
}
