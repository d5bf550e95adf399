/*
 * Lets the user pay a pending payment request by bank transfer or by card, starting from a request
 * that the previous screen left in the shared INavigationParameter store. The constructor pulls
 * that request out under the PaymentInitiated key and picks the page title from its InstantPayin
 * flag. Each payment command sets a method code on the same request object and sends it to
 * FundService.ProcessToInitiatePayment. When the response carries what the next screen needs, the
 * command replaces the shared parameters and navigates to the bank-transfer or gateway screen.
 * Otherwise it shows the server's message in an alert.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.MangeAmount;
using SolveRio.Services.MangeAmount;
using SolveRio.Utility;

namespace SolveRio.ViewModels.MangeAmount
{
    public class PaymentConfirmOptionViewModel : BaseViewModel
    {
        #region Members

        /// <summary>
        /// Set only in Init from the navigation parameters. Both payment commands write its Method
        /// before sending, so after a second tap the same object goes out with the last chosen
        /// method.
        /// </summary>
        private InitiatePaymentRequest _initiatePaymentRequestValue;
        private bool _showCreditCardCommand;
        private string _pageTitle;

        #endregion

        #region Properties

        public InitiatePaymentRequest InitiatePaymentRequestValue
        {
            get { return _initiatePaymentRequestValue; }
            set
            {
                _initiatePaymentRequestValue = value;
                RaisePropertyChanged(() => InitiatePaymentRequestValue);
            }
        }
        public bool ShowCreditCardCommand
        {
            get { return _showCreditCardCommand; }
            set
            {
                _showCreditCardCommand = value;
                RaisePropertyChanged(() => ShowCreditCardCommand);
            }
        }
        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(() => PageTitle);
            }
        }

        #endregion

        #region Commands

        private ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance; the other command getters follow the same pattern.
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        private ICommand _bankTransferCommand;
        public ICommand BankTransferCommand
        {
            get
            {
                _bankTransferCommand = _bankTransferCommand ?? new MvxCommand(ProcessBankTransferCommand);
                return _bankTransferCommand;
            }
        }

        private ICommand _creditCardCommand;
        public ICommand CreditCardCommand
        {
            get
            {
                _creditCardCommand = _creditCardCommand ?? new MvxCommand(ProcessCreditCardCommand);
                return _creditCardCommand;
            }
        }

        #endregion

        #region Constructor

        public PaymentConfirmOptionViewModel()
        {
            try
            {
                // Because Init runs inside the constructor, the caller must put the request into
                // the INavigationParameter store before this view model is created.
                Init();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PaymentConfirmOptionViewModel), ex);
            }
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            try
            {
                var navParams = Mvx.IoCProvider.Resolve<INavigationParameter>();
                // With a null or empty list, or no matching key, InitiatePaymentRequestValue and
                // PageTitle stay null, and the first line of either payment command that uses the
                // request throws into its catch.
                if (navParams != null && navParams.Parameters != null && navParams.Parameters.Count > 0)
                {
                    foreach (var tuple in navParams.Parameters)
                    {
                        // Every entry is checked, so if the key appears twice, the last matching
                        // entry wins. The cast throws if the stored value is not an
                        // InitiatePaymentRequest, and the catch below logs it.
                        if (tuple.Item1.Equals(AppConstants.NavigationParamKeys.PaymentInitiated))
                        {
                            InitiatePaymentRequestValue = (InitiatePaymentRequest)tuple.Item2;
                            // The title is also copied onto the bank-transfer result, so the next
                            // screen shows the same heading.
                            PageTitle = InitiatePaymentRequestValue.InstantPayin ? "Bitcoin Instant Buy" : "Convert pending amount";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PaymentGatewayViewModel", ex);
            }
        }

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private async void ProcessBankTransferCommand()
        {
            try
            {
                // The indicator stays up during the server call and is stopped either right after
                // the await or in the catch.
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                InitiatePaymentRequestValue.Method = "BTFR";
                var paymentResult = await FundService.ProcessToInitiatePayment(InitiatePaymentRequestValue);
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                // A response with Data always takes this branch, even if it also carries a
                // Message.
                if(paymentResult?.Data != null)
                {
                    // For an Amount that prints as 250, DisplayAmount becomes "250" plus a space
                    // plus whatever GetCurrency returns for the currency code.
                    var currency = " " + GetCurrency(paymentResult.Data.CurrencyCode);
                    paymentResult.Data.DisplayAmount = paymentResult.Data.Amount.ToString() + currency;
                    paymentResult.Data.PageTitle = PageTitle;
                    // Assigning a new list drops every earlier entry, including the
                    // PaymentInitiated request, so the bank-transfer screen sees only the bank
                    // data.
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.PaymentBankData, paymentResult.Data)
                    };
                    await NavigationService.Navigate<PaymentBankTransferViewModel>();
                }
                else if(paymentResult != null && !string.IsNullOrEmpty(paymentResult.Message))
                {
                    // When the response is null, or has neither Data nor a Message, neither branch
                    // runs and the user simply stays on this screen.
                    UserDialogs.Instance.Alert(new AlertConfig
                    {
                        Message = paymentResult.Message,
                        OkText = OKLabel,
                        OnAction = () =>
                        {
                            ButtonEnabled = true;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // An exception from the service call skips the StopIndicator above, so it is
                // stopped here, and the button comes back for a retry.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PaymentConfirmOptionViewModel), ex);
            }
        }

		private async void ProcessCreditCardCommand()
		{
			try
			{
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // Same flow as the bank transfer, but with the card method code and a different
                // success check.
                InitiatePaymentRequestValue.Method = "EPG";
                var paymentResult = await FundService.ProcessToInitiatePayment(InitiatePaymentRequestValue);
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (paymentResult?.Data?.RedirectUrl != null)
                {
                    // The gateway screen reads both of these keys; without a RedirectUrl the
                    // server's message is shown below.
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.PaymentURL, paymentResult.Data.RedirectUrl.ToString()),
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.PaymentCode, paymentResult.Data.Code)
                    };
                    // PaymentGatewayViewModel reads the URL and code in its Init, either from its
                    // constructor or on appearance, depending on platform.
                    await NavigationService.Navigate<PaymentGatewayViewModel>();
                }
                else if (paymentResult != null && !string.IsNullOrEmpty(paymentResult.Message))
                {
                    UserDialogs.Instance.Alert(new AlertConfig
                    {
                        Message = paymentResult.Message,
                        OkText = OKLabel,
                        OnAction = () =>
                        {
                            ButtonEnabled = true;
                        }
                    });
                }
			}
			catch (Exception ex)
			{
                // Mirrors the bank-transfer catch: the button is re-enabled and the indicator
                // cleared, so the user can try again.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PaymentConfirmOptionViewModel), ex);
            }
		}

        #endregion
    }
}
