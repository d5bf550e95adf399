/*
 * Shows a confirmation summary for a payout entered on an earlier screen, then submits it. The
 * constructor reads the entered PayoutSummaryRequest from the shared INavigationParameter store
 * and picks either the Skrill path (email destination) or the bank path (IBAN destination). Each
 * time the view appears, GetSummaryData asks PayoutService for a server-computed summary, formats
 * its fields into display strings and keeps the returned Code. ContinueCommand sends that Code
 * back through PayoutService.MakePayoutPayment and reports success or failure to
 * PayoutPaymentDoneViewModel through the same navigation parameter store, so Continue depends on a
 * summary having loaded first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Payout;
using SolveRio.Services.PayOut;
using SolveRio.Utility;

namespace SolveRio.ViewModels.Payout
{
    public class PayoutSummaryViewModel : BaseViewModel
    {
        #region Property
        public string PageTitle => "Payout";

        /// <summary>
        /// Set only in Init from the request type, and read by both GetSummaryData and
        /// ProcessContinueCommand to choose which request and payment objects are built.
        /// </summary>
        private bool _isSkrill;
        public bool IsSkrill
        {
            get => _isSkrill;
            set
            {
                _isSkrill = value;
                RaisePropertyChanged(() => IsSkrill);
            }
        }

        private string _selectedAmountValue;
        public string SelectedAmountValue
        {
            get => _selectedAmountValue;
            set
            {
                _selectedAmountValue = value;
                RaisePropertyChanged(() => SelectedAmountValue);
            }
        }

        /// <summary>
        /// Shown together with SendToEmail: the Skrill path pairs "Send to" with the beneficiary
        /// email, the bank path pairs "to IBAN" with the payee IBAN.
        /// </summary>
        private string _sendToEmailAndIBANLabel;
        public string SendToEmailAndIBANLabel
        {
            get => _sendToEmailAndIBANLabel;
            set
            {
                _sendToEmailAndIBANLabel = value;
                RaisePropertyChanged(() => SendToEmailAndIBANLabel);
            }
        }

        private string _sendToEmail;
        public string SendToEmail
        {
            get => _sendToEmail;
            set
            {
                _sendToEmail = value;
                RaisePropertyChanged(() => SendToEmail);
            }
        }

        private string _exchangeRateValue;
        public string ExchangeRateValue
        {
            get => _exchangeRateValue;
            set
            {
                _exchangeRateValue = value;
                RaisePropertyChanged(() => ExchangeRateValue);
            }
        }

        /// <summary>
        /// Filled with a different format on iOS than on other platforms; see SVDRateFormat and
        /// SVDRateFormatAndroid.
        /// </summary>
        private string _sVDRateValue;
        public string SVDRateValue
        {
            get => _sVDRateValue;
            set
            {
                _sVDRateValue = value;
                RaisePropertyChanged(() => SVDRateValue);
            }
        }

        private string _transactionFeeValue;
        public string TransactionFeeValue
        {
            get => _transactionFeeValue;
            set
            {
                _transactionFeeValue = value;
                RaisePropertyChanged(() => TransactionFeeValue);
            }
        }
        
        private string _payoutFeeValue;
        public string PayoutFeeValue
        {
            get => _payoutFeeValue;
            set
            {
                _payoutFeeValue = value;
                RaisePropertyChanged(() => PayoutFeeValue);
            }
        }

        private string _amountDueValue;
        public string AmountDueValue
        {
            get => _amountDueValue;
            set
            {
                _amountDueValue = value;
                RaisePropertyChanged(() => AmountDueValue);
            }
        }

        /// <summary>
        /// Numeric copy of TotalPayoutAmount, rounded to a whole number, kept next to the display
        /// string AmountDueValue.
        /// </summary>
        private long _actualAmountDue;
        public long ActualAmountDue
        {
            get => _actualAmountDue;
            set
            {
                _actualAmountDue = value;
                RaisePropertyChanged(() => ActualAmountDue);
            }
        }

        /// <summary>
        /// Assigned in Init from the EnteredPayout navigation parameter; stays null if that key was
        /// not passed, in which case GetSummaryData throws on PayoutRequest.Amount and the
        /// exception is logged.
        /// </summary>
        private PayoutSummaryRequest _payoutRequest;
        public PayoutSummaryRequest PayoutRequest
        {
            get => _payoutRequest;
            set
            {
                _payoutRequest = value;
                RaisePropertyChanged(() => PayoutRequest);
            }
        }

        /// <summary>
        /// The Code returned by the summary call; it is the only value that ties the later payment
        /// request to this summary, and it stays null if the summary did not load.
        /// </summary>
        private string _payoutCode;
        public string PayoutCode
        {
            get => _payoutCode;
            set
            {
                _payoutCode = value;
                RaisePropertyChanged(() => PayoutCode);
            }
        }
        #endregion

        #region Command
        private ICommand _backCommand;
        /// <summary>
        /// Created on first access and cached in the backing field, so bindings always get the same
        /// command instance.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);

        private ICommand _continueCommand;
        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);
        #endregion

        /// <summary>
        /// The summary is requested on every appearance, not once, so coming back to this page
        /// reloads and overwrites every displayed value.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            GetSummaryData();
        }

        #region Initialize
        /// <summary>
        /// Each {0} receives a response value with the currency symbol already appended, e.g. rate
        /// "41000" and symbol "€" give "1 BTC = 41000 €*".
        /// </summary>
        private string ExchangeRateFormat = "1 BTC = {0}*";
        private string SVDRateFormat = "1 SVD = {0}*";
        /// <summary>
        /// Same as SVDRateFormat but without the leading "1 SVD" text; used on every platform that
        /// is not iOS.
        /// </summary>
        private string SVDRateFormatAndroid = " = {0}*";
        /// <summary>
        /// {0} is the fee percentage and {1} the fee amount with symbol, e.g. "2.5" and "3.10 €"
        /// give "2.5% (3.10 €)".
        /// </summary>
        private string TransactionFeeFormat = "{0}% ({1})";
        /// <summary>
        /// Wraps the crypto amount, e.g. "0.0025" becomes "(0.0025 BTC)".
        /// </summary>
        private string BTCFormat = "({0} BTC)";

        /// <summary>
        /// Init runs synchronously in the constructor, so the navigation parameters must be stored
        /// before the view model is created.
        /// </summary>
        public PayoutSummaryViewModel() => Init();

        /// <summary>
        /// Scans every navigation parameter; if EnteredPayout appears more than once, the last
        /// entry wins. A failed cast or a null Type throws, is logged, and leaves IsSkrill false,
        /// so the bank path is used later.
        /// </summary>
        private void Init()
        {
            try
            {

                //Get Passed parametres
                var navigationParam = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParam != null && navigationParam.Parameters != null && navigationParam.Parameters.Count > 0)
                {
                    foreach (var item in navigationParam.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.EnteredPayout))
                        {
                            PayoutRequest = (PayoutSummaryRequest)item.Item2;

                            // Case-insensitive containment test: any type string with "skrill"
                            // anywhere in it, in any letter case, takes the Skrill path.
                            if (PayoutRequest.Type.ToLower().Contains("skrill"))
                            {
                                IsSkrill = true;
                                SendToEmail = PayoutRequest.BeneficiaryEmail;
                                SendToEmailAndIBANLabel = "Send to";

                            }
                            else
                            {
                                IsSkrill = false;
                                SendToEmail = PayoutRequest.PayeeIban;
                                SendToEmailAndIBANLabel = "to IBAN";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutSummaryViewModel", ex);
            }
        }

        /// <summary>
        /// async void, so no caller can observe its exceptions; everything sits inside the try so
        /// that failures are logged and the loading indicator is stopped. The indicator is shown
        /// before the branch and stopped after whichever branch runs.
        /// </summary>
        private async void GetSummaryData()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();

                //Set Summary of payout
                if (IsSkrill)
                {
                    //Get Payout skrill summary
                    var payoutSummaryResponseSkrill = await PayoutService.ProcessToGetPayoutSummary(new PayoutSummarySkrillRequest
                    {
                        Amount = PayoutRequest.Amount,
                        CurrencyCode = this.CurrentUser.CurrencyCode,
                        Type = PayoutRequest.Type,
                        BeneficiaryEmail = PayoutRequest.BeneficiaryEmail
                    });

                    // Three outcomes: Data present fills all display fields; Errors present shows
                    // an alert; otherwise the response Message (null if the response itself is
                    // null) is shown. Both alerts close this page when OK is tapped.
                    if (payoutSummaryResponseSkrill?.Data != null)
                    {
                        // Leading space so the symbol is separated from the number, e.g. "12.00" +
                        // " €" gives "12.00 €".
                        var amountsymbol = " " + payoutSummaryResponseSkrill.Data.CurrencySymbol;
                        var cryptoValueSymbol = " " + string.Format(BTCFormat, payoutSummaryResponseSkrill.Data.CryptoValue);

                        // E.g. CryptoExchangeValue "100", symbol "€" and CryptoValue "0.0025" give
                        // "100 € (0.0025 BTC)".
                        SelectedAmountValue = payoutSummaryResponseSkrill.Data.CryptoExchangeValue + amountsymbol + cryptoValueSymbol;

                        ExchangeRateValue = string.Format(ExchangeRateFormat, payoutSummaryResponseSkrill.Data.CryptoExchangeRate + amountsymbol);

                        if(IsiOS)
                        {
                            SVDRateValue = string.Format(SVDRateFormat, payoutSummaryResponseSkrill.Data.SvdExchangeRate + amountsymbol);
                        }
                        else
                        {
                            SVDRateValue = string.Format(SVDRateFormatAndroid, payoutSummaryResponseSkrill.Data.SvdExchangeRate + amountsymbol);
                        }

                        // A string[] converts directly to the object[] taken by string.Format, so
                        // its two elements fill {0} and {1} of TransactionFeeFormat.
                        var strAmount = new[] { $"{payoutSummaryResponseSkrill.Data.TransactionFeePer}", $"{payoutSummaryResponseSkrill.Data.TransactionFee + amountsymbol}" };
                        TransactionFeeValue = string.Format(TransactionFeeFormat, strAmount);

                        AmountDueValue = payoutSummaryResponseSkrill.Data.TotalPayoutAmount + amountsymbol;

                        // Convert.ToDecimal with the invariant culture reads "." as the decimal
                        // separator if the value is text; Convert.ToInt64 then rounds to the
                        // nearest whole number with ties to even, so "12.75" gives 13, "12.5"
                        // gives 12 and "13.5" gives 14.
                        ActualAmountDue = Convert.ToInt64(Convert.ToDecimal(payoutSummaryResponseSkrill.Data.TotalPayoutAmount, CultureInfo.InvariantCulture));

                        PayoutFeeValue = payoutSummaryResponseSkrill.Data.PayoutFeeAmount + amountsymbol;

                        // Kept for ProcessContinueCommand, which sends it back as the payment
                        // Code.
                        PayoutCode = payoutSummaryResponseSkrill.Data.Code;
                    }
                    else if (payoutSummaryResponseSkrill?.Errors != null)
                    {
                        // The alert is not awaited, so execution continues to StopIndicator right
                        // away; closing happens later, in OnAction.
                        UserDialogs.Instance.Alert(new AlertConfig
                        {
                            Message = payoutSummaryResponseSkrill.Errors.PayeeIban,
                            OkText = OKLabel,
                            OnAction = () =>
                            {
                                NavigationService.Close(this);
                            }
                        });
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(new AlertConfig
                        {
                            Message = payoutSummaryResponseSkrill?.Message,
                            OkText = OKLabel,
                            OnAction = () =>
                            {
                                NavigationService.Close(this);
                            }
                        });
                    }
                }
                else //For CJ
                {
                    //Get Payout cj summary
                    var payoutSummaryResponseCJ = await PayoutService.ProcessToGetPayoutSummary(new PayoutSummaryCJRequest
                    {
                        Amount = PayoutRequest.Amount,
                        CurrencyCode = this.CurrentUser.CurrencyCode,
                        Type = PayoutRequest.Type,
                        PayeeIban = PayoutRequest.PayeeIban,
                        SkrillUsa = PayoutRequest.SkrillUsa,
                    });

                    // The bank request also carries PayeeIban and SkrillUsa; the response is
                    // handled like the Skrill one except that the error text comes from
                    // Errors.ErrorMessage.
                    if (payoutSummaryResponseCJ?.Data != null)
                    {
                        var amountsymbol = " " + payoutSummaryResponseCJ.Data.CurrencySymbol;
                        var cryptoValueSymbol = " " + string.Format(BTCFormat, payoutSummaryResponseCJ.Data.CryptoValue);

                        SelectedAmountValue = payoutSummaryResponseCJ.Data.CryptoExchangeValue + amountsymbol+cryptoValueSymbol;

                        ExchangeRateValue = string.Format(ExchangeRateFormat, payoutSummaryResponseCJ.Data.CryptoExchangeRate + amountsymbol);

                        if (IsiOS)
                        {
                            SVDRateValue = string.Format(SVDRateFormat, payoutSummaryResponseCJ.Data.SvdExchangeRate + amountsymbol);
                        }
                        else
                        {
                            SVDRateValue = string.Format(SVDRateFormatAndroid, payoutSummaryResponseCJ.Data.SvdExchangeRate + amountsymbol);
                        }

                        var strAmount = new[] { $"{payoutSummaryResponseCJ.Data.TransactionFeePer}", $"{payoutSummaryResponseCJ.Data.TransactionFee + amountsymbol }" };
                        TransactionFeeValue = string.Format(TransactionFeeFormat, strAmount);

                        AmountDueValue = payoutSummaryResponseCJ.Data.TotalPayoutAmount + amountsymbol;

                        ActualAmountDue = Convert.ToInt64(Convert.ToDecimal(payoutSummaryResponseCJ.Data.TotalPayoutAmount, CultureInfo.InvariantCulture));

                        PayoutFeeValue = payoutSummaryResponseCJ.Data.PayoutFeeAmount + amountsymbol;

                        PayoutCode = payoutSummaryResponseCJ.Data.Code;
                    }
                    else if (payoutSummaryResponseCJ?.Errors != null)
                    {
                        UserDialogs.Instance.Alert(new AlertConfig
                        {
                            Message = payoutSummaryResponseCJ.Errors.ErrorMessage,
                            OkText = OKLabel,
                            OnAction = () =>
                            {
                                NavigationService.Close(this);
                            }
                        });
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(new AlertConfig
                        {
                            Message = payoutSummaryResponseCJ?.Message,
                            OkText = OKLabel,
                            OnAction = () =>
                            {
                                NavigationService.Close(this);
                            }
                        });
                    }
                }
                // Reached after either branch, including the alert cases, because the alerts do
                // not block.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
            }
            catch (Exception ex)
            {
                // Stops the indicator here as well, so a thrown exception does not leave it on
                // screen.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutSummaryViewModel", ex);
            }
        }

        #endregion

        #region Functions

        #region BackCommand
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }
        #endregion

        #region ContinueCommand
        /// <summary>
        /// async void command handler. The loading indicator wraps only the service call. A null
        /// response leaves the user on this page with no message. Otherwise the Parameters list is
        /// replaced before navigating, because PayoutPaymentDoneViewModel reads it: success passes
        /// IsSkrill with the chosen path, and any other code passes IsPayoutFail set to true.
        /// </summary>
        private async void ProcessContinueCommand()
        {
            try
            {
                try
                {
                    if (IsSkrill)
                    {
                        Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();

                        // PayoutCode from the summary identifies what is being paid; SkrillUsa is
                        // copied from the originally entered request.
                        var paymentResponse = await PayoutService.MakePayoutPayment(new PayoutPaymentSkrill
                        {
                            Code = PayoutCode,
                            SkrillUsa = PayoutRequest.SkrillUsa
                        });

                        Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();

                        if (paymentResponse != null)
                        {
                            if (paymentResponse?.Code == AppConstants.SuccessCode)
                            {
                                // The whole list is replaced, so parameters left from earlier
                                // pages are dropped and only this one key is passed on.
                                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string,object>(AppConstants.NavigationParamKeys.IsSkrill,true)
                            };
                                NavigationService.Navigate<PayoutPaymentDoneViewModel>();
                            }
                            else
                            {
                                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string,object>(AppConstants.NavigationParamKeys.IsPayoutFail,true)
                            };
                                NavigationService.Navigate<PayoutPaymentDoneViewModel>();
                            }
                        }
                        
                        
                    }
                    else
                    {
                        Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();

                        // The bank payment sends the entered BankSwiftCode as PayeeBank together
                        // with the summary Code.
                        var paymentResponse = await PayoutService.MakePayoutPayment(new PayoutPaymentCJ
                        {
                            Code = PayoutCode,
                            PayeeBank = PayoutRequest.BankSwiftCode
                        });

                        Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();

                        if (paymentResponse != null)
                        {
                            if (paymentResponse?.Code == AppConstants.SuccessCode)
                            {
                                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string,object>(AppConstants.NavigationParamKeys.IsSkrill,false)
                            };
                                NavigationService.Navigate<PayoutPaymentDoneViewModel>();
                            }
                            else
                            {
                                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string,object>(AppConstants.NavigationParamKeys.IsPayoutFail,true)
                            };
                                NavigationService.Navigate<PayoutPaymentDoneViewModel>();
                            }
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    // Stops the indicator in case the service call threw between ShowIndicator and
                    // StopIndicator.
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutSummaryViewModel", ex);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutSummaryViewModel", ex);
            }
        }
        #endregion

        #endregion
    }
}
