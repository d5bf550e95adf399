/*
 * Runs the Skrill payout form in a fixed order, and each check that fails shows one alert and
 * stops. First PayoutValidator checks the fields. Then the amount must parse and reach
 * AppStorageData.MinPayoutAmount. Finally PayoutService must accept the e-mail. Only then is the
 * request built and handed to PayoutSummaryViewModel through the shared INavigationParameter list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Payout;
using SolveRio.Services.PayOut;
using SolveRio.Utility;
using SolveRio.Validator.Payout;

namespace SolveRio.ViewModels.Payout
{
    /// <summary>
    /// Payout to a Skrill account: the e-mail and amount are checked, the server confirms the
    /// Skrill account, and the summary screen gets a request of type "skrill".
    /// </summary>
    public class PayoutSkrillViewModel : BaseViewModel
    {
        private string _skrillEmail;
        private string _enteredAmount;
        private ICommand _backCommand;
        private ICommand _continueCommand;

        #region PROPERTIES

        public string PageTitle => "Payout";

        public string SkrillEmail
        {
            get => _skrillEmail;
            set
            {
                _skrillEmail = value;
                RaisePropertyChanged(() => SkrillEmail);
            }
        }

        public string EnteredAmount
        {
            get => _enteredAmount;
            set
            {
                _enteredAmount = value;
                RaisePropertyChanged(() => EnteredAmount);
            }
        }

        #endregion

        #region COMMANDS

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private async void ProcessContinueCommand()
        {
            try
            {
                ValidationResult result = new PayoutValidator(this).Validate(this);
                if (!result.IsValid)
                {
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage, null, "Ok");
                    return;
                }
                // The amount is parsed with the invariant culture and NumberStyles.Float, which
                // allows no thousands separator. So "10.50" reads as 10.5, while "10,50" fails and
                // gets the same alert as a too-small amount.
                if (!double.TryParse(EnteredAmount, NumberStyles.Float, CultureInfo.InvariantCulture, out var amount) || amount < AppStorageData.MinPayoutAmount)
                {
                    // The minimum is written with its default ToString, so its format follows the
                    // device culture.
                    UserDialogs.Instance.Alert("Amount should be greater than or equal to " + AppStorageData.MinPayoutAmount + " " + CurrencySymbol, "", "OK");
                    return;
                }

                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                ButtonEnabled = false;
                var response = await PayoutService.CheckSkrillEmail(SkrillEmail);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                // The button is re-enabled as soon as the answer arrives, before any navigation.
                ButtonEnabled = true;
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    // Amount in cents and skrill_usa as on the bank path.
                    var payoutRequest = new PayoutSummaryRequest
                    {
                        Amount = Convert.ToInt64(amount * 100),
                        Type = "skrill",
                        BeneficiaryEmail = SkrillEmail,
                        SkrillUsa = "NO_MATCH"
                    };
                    // This replaces any earlier parameters, leaving the request as the only entry
                    // under EnteredPayout.
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.EnteredPayout, payoutRequest)
                    };
                    // The navigation is awaited; the button was already re-enabled above.
                    await NavigationService.Navigate<PayoutSummaryViewModel>();
                }
                else if (response != null)
                {
                    // The server's recipient-email error is preferred over its general message. A
                    // null response shows nothing.
                    UserDialogs.Instance.Alert(response.Errors?.RecipientEmail ?? response.Message, null, OKLabel);
                }
            }
            catch (Exception ex)
            {
                // The exception may come after the loader was shown, so the loader is stopped and
                // the button restored here.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PayoutSkrillViewModel), ex);
            }
        }

        #endregion
    }
}
