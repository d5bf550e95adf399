/*
 * Takes the amount for an instant buy. Continue parses the entered text, rejects anything below
 * the minimum pay-in and records an analytics event. It then passes the amount as a double under
 * InstantPayment to the funding summary page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;

namespace SolveRio.ViewModels.MangeAmount
{
    /// <summary>
    /// Instant buy: an amount of at least the dashboard's minimum pay-in goes to the funding
    /// summary as [InstantPayment], from where the payment continues with InstantPayin set.
    /// </summary>
    public class InstantBuyViewModel : BaseViewModel
    {
        private string _enteredAmount;
        private ICommand _backCommand;
        private ICommand _continueCommand;

        public string PageTitle => "Bitcoin Instant Buy";

        public string EnteredAmount
        {
            get => _enteredAmount;
            set
            {
                _enteredAmount = value;
                RaisePropertyChanged(() => EnteredAmount);
            }
        }

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(() => NavigationService.Close(this));
        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);

        private void ProcessContinueCommand()
        {
            try
            {
                // Parsing uses the invariant culture with a dot as the decimal separator. An empty
                // entry, a non-numeric one or a comma decimal such as 10,5 fails and gets the same
                // alert as a too-small amount; with a minimum of 10, 9.99 is rejected and 10
                // passes.
                if (!double.TryParse(EnteredAmount, NumberStyles.Float, CultureInfo.InvariantCulture, out var amount) || amount <= 0 || amount < AppStorageData.MinPayinAmount)
                {
                    UserDialogs.Instance.Alert("Amount should be greater than or equal to " + AppStorageData.MinPayinAmount + " " + CurrencySymbol, "", OKLabel);
                    return;
                }
                // Tracked only after the amount has passed the check.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.TypeAmounEvent);
                // Replaces all navigation entries with the amount, boxed as a double.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.InstantPayment, amount)
                };
                NavigationService.Navigate<FundingSummaryViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(InstantBuyViewModel), ex);
            }
        }
    }
}
