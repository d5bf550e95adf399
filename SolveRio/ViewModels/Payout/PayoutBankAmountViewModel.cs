/*
 * Collects the amount for a bank payout. The constructor reads the IBAN and SWIFT code passed from
 * the bank screen. Each time the view appears, the entry is cleared and the dashboard balance is
 * loaded; when the server asks for it, that balance is replaced by the payout breakdown's
 * available balance. Each edit to EnteredAmount is trimmed to one dot and two decimals, then
 * checked against TotalAmountValue to enable Continue. Continue checks the minimum and the balance
 * again, then packs the amount and bank data into a PayoutSummaryRequest and hands it to the
 * summary screen through the shared navigation parameter list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.Commands;
using System.Windows.Input;
using SolveRio.Services.PayOut;
using SolveRio.Models.ApiRequest.Payout;
using SolveRio.Models.ApiResponse.Payout;
using SolveRio.Models.ApiResponse.Dashboard;
using System.Timers;
using System.Text.RegularExpressions;

namespace SolveRio.ViewModels.Payout
{
    public class PayoutBankAmountViewModel : BaseViewModel
    {
        bool _continueEnabled;
        string _enteredAmount;
        string _continueButtonColor;
        PayoutSummaryRequest _payoutRequest;
        string _balanceWithLabel;
        string _totalAmount;
        string _BTCAmount;
        double _totalAmountValue;
        string _currencySign;
        /// <summary>
        /// Both of these end up holding the same collection, assigned in GetPayOutBreakDown.
        /// </summary>
        ObservableCollection<LockedPayoutTransaction> _LockedPayoutTransactions;
        ObservableCollection<LockedPayoutTransaction> _UpdateLockedPayoutTransactions;
        /// <summary>
        /// Shared format for crypto amounts: 0.0025 becomes "(0.0025 BTC)".
        /// </summary>
        string BTCFormat = "({0} BTC)";

        ICommand _backCommand;
        ICommand _continueCommand;
        Timer _timer;

        public string PageTitle => $"Payout";
        /// <summary>
        /// Setting the flag also sets the button's color name, so the two always agree; the color
        /// notification is raised before the ContinueEnabled one.
        /// </summary>
        public bool ContinueEnabled
        {
            get => _continueEnabled;
            set
            {
                _continueEnabled = value;
                if (value)
                {
                    ContinueButtonColor = "AppColor";
                }
                else
                {
                    ContinueButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => ContinueEnabled);
            }
        }
        /// <summary>
        /// The setter cleans the text before storing it and then validates, so bindings only see
        /// the cleaned value.
        /// </summary>
        public string EnteredAmount
        {
            get => _enteredAmount;
            set
            {
                var amount = value;

                // A dot followed by three digits means a third decimal was typed, and dropping the
                // last character turns "1.234" into "1.23"; each set drops only one character.
                if (System.Text.RegularExpressions.Regex.IsMatch(amount, @"\.\d\d\d"))
                {
                    amount = amount.Remove(value.Length - 1, 1);
                }
                // Only the first '.' is kept. i-- re-checks the character that shifted into place
                // and dotCount-- holds the count at one, so "1.2.3" becomes "1.23".
                int dotCount = 0;
                for (int i = 0; i < amount.Length; i++)
                {
                    if (amount[i] == '.')
                    {
                        dotCount++;
                        if (dotCount > 1)
                        {
                            amount = amount.Remove(i, 1);
                            i--;
                            dotCount--;
                        }
                    }
                }
                // The field is stored before Validation runs, because Validation reads it back
                // through the property.
                _enteredAmount = amount;
                Validation();
                RaisePropertyChanged(() => EnteredAmount);
            }
        }
        public string ContinueButtonColor
        {
            get => _continueButtonColor;
            set
            {
                _continueButtonColor = value;
                RaisePropertyChanged(() => ContinueButtonColor);

            }
        }
        public PayoutSummaryRequest PayoutRequest
        {
            get => _payoutRequest;
            set
            {
                _payoutRequest = value;
                RaisePropertyChanged(() => PayoutRequest);
            }

        }
        public string BalanceWithLabel
        {
            get => _balanceWithLabel;
            set
            {
                _balanceWithLabel = value;
                RaisePropertyChanged(() => BalanceWithLabel);
            }
        }
        public string TotalAmount
        {
            get => _totalAmount;
            set
            {

                _totalAmount = value;
                RaisePropertyChanged(() => TotalAmount);
            }
        }
        public string BTCAmount
        {
            get => _BTCAmount;
            set
            {

                _BTCAmount = value;
                RaisePropertyChanged(() => BTCAmount);
            }
        }
        public double TotalAmountValue
        {
            get => _totalAmountValue;
            set
            {
                _totalAmountValue = value;
                RaisePropertyChanged(() => TotalAmountValue);
            }
        }
        public string CurrencySign
        {
            get => _currencySign;
            set
            {
                _currencySign = value;
                RaisePropertyChanged(() => CurrencySign);
            }
        }
        public ObservableCollection<LockedPayoutTransaction> LockedPayoutTransactions
        {
            get => _LockedPayoutTransactions;
            set
            {
                _LockedPayoutTransactions = value;
                RaisePropertyChanged(() => LockedPayoutTransactions);
            }
        }
        public ObservableCollection<LockedPayoutTransaction> UpdateLockedPayoutTransactions
        {
            get => _UpdateLockedPayoutTransactions;
            set
            {
                _UpdateLockedPayoutTransactions = value;
                RaisePropertyChanged(() => UpdateLockedPayoutTransactions);
            }
        }
        /// <summary>
        /// Continue starts disabled, and CurrencySign takes the base class's CurrencySymbol until
        /// the dashboard response supplies its own.
        /// </summary>
        public PayoutBankAmountViewModel()
        {
            ContinueEnabled = false;
            CurrencySign = CurrencySymbol;
            Init();
        }
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // The next appearance's breakdown starts a new one.
            _timer?.Stop();
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Setting an empty string runs Validation, which disables Continue, so each appearance
            // starts with a blank, disabled form.
            EnteredAmount = string.Empty;
            GetUpdatedProfileData();
            // Neither call is awaited; GetDashboardData runs on its own and may go on to load the
            // breakdown.
            GetDashboardData();
        }
        /// <summary>
        /// Reads the bank data that PayoutBankViewModel stored under EnteredBankData. If several
        /// entries carry that key, the last one wins; if none does, PayoutRequest stays null.
        /// </summary>
        void Init()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<Helper.HelperInterface.INavigationParameter>();
                if (navigationParameter != null && navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {

                        if (item.Item1.Equals(Utility.AppConstants.NavigationParamKeys.EnteredBankData))
                        {
                            PayoutRequest = (PayoutSummaryRequest)item.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutSummaryViewModel", ex);
            }
        }
        /// <summary>
        /// As an async void method, nothing awaits it, so every failure must be caught here; the
        /// catch also stops the indicator in case the try left it running.
        /// </summary>
        async void GetDashboardData()
        {
            try
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().ShowIndicator();
                var response = await Services.Dashboard.DashboardService.ProcessToGetDashboardData();
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().StopIndicator();
                if (response?.Data != null)
                {
                    // With CryptoExchangeValue 120.5, CurrencySymbol € and CryptoBalance 0.003,
                    // the label reads "Balance: 120.5 € (0.003 BTC)".
                    var balance = response.Data.CryptoExchangeValue + " " + response.Data.CurrencySymbol;
                    var btc = string.Format(BTCFormat, response.Data.CryptoBalance);
                    BalanceWithLabel = "Balance: " + balance + " " + btc;
                    // Parsed with the app's English culture, so a dot is the decimal separator;
                    // this value caps the amount in both Validation and Continue.
                    TotalAmountValue = Convert.ToDouble(response.Data.CryptoExchangeValue, Utility.AppConstants.EngCulture());
                    CurrencySign = response.Data.CurrencySymbol;
                    // When the server flags locked transactions, the breakdown call then
                    // overwrites the label and the cap with the payout-available balance.
                    if (response?.Data?.ToListLockedTran == true)
                    {
                        GetPayOutBreakDown();
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutSkrillViewModel", ex);
            }
        }
        /// <summary>
        /// Enables Continue only for non-empty text that parses to no more than TotalAmountValue:
        /// with a cap of 50, "50" enables it and "50.01" does not. Text that fails to parse, such
        /// as ".", lands in the catch and disables it. Only the EnteredAmount setter calls this, so
        /// it compares against whatever cap is held at that moment.
        /// </summary>
        void Validation()
        {
            try
            {
                if (!string.IsNullOrEmpty(EnteredAmount))
                {
                    if (Convert.ToDouble(EnteredAmount, Utility.AppConstants.EngCulture()) <= TotalAmountValue)
                    {
                        ContinueEnabled = true;
                    }
                    else
                    {
                        ContinueEnabled = false;
                    }

                }
                else
                {
                    ContinueEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ContinueEnabled = false;
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutSkrillViewModel", ex);
            }
        }
        /// <summary>
        /// Also async void, with its own catch; it shows the indicator again even if the dashboard
        /// call has just stopped it.
        /// </summary>
        async void GetPayOutBreakDown()
        {
            try
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().ShowIndicator();
                var response = await PayoutService.ProcessToGetPayOutDetailsBreakDown();
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().StopIndicator();
                if (response?.PayOutDetaiilsData != null)
                {
                    LockedPayoutTransactions = response?.PayOutDetaiilsData?.LockedPayoutTransactions;
                    foreach (var transaction in LockedPayoutTransactions)
                    {
                        // DisplayValue rounds to two places and DisplayFiatValue does not:
                        // FiatValue 12.346, sign € and CryptoValue 0.0004 give "12.35 €(0.0004
                        // BTC)" and "12.346 €".
                        transaction.DisplayValue = Math.Round(transaction.FiatValue, 2) + " " + CurrencySign + string.Format(BTCFormat, transaction.CryptoValue);
                        transaction.DisplayFiatValue = transaction.FiatValue + " " + CurrencySign;
                    }
                    // Both properties now refer to the same collection, and the assignment raises
                    // a change notification for UpdateLockedPayoutTransactions.
                    UpdateLockedPayoutTransactions = LockedPayoutTransactions;
                    TotalAmount = response.PayOutDetaiilsData.PayoutBalanceAAvailableFiat + " " + CurrencySign;
                    BTCAmount = string.Format(BTCFormat, response.PayOutDetaiilsData.PayoutBalanceAvailableCrypto);
                    BalanceWithLabel = "Balance: " + TotalAmount + " " + BTCAmount;
                    // From here on, the payout-available fiat balance, not the dashboard value, is
                    // the cap for Validation and Continue.
                    TotalAmountValue = Convert.ToDouble(response.PayOutDetaiilsData.PayoutBalanceAAvailableFiat, Utility.AppConstants.EngCulture());
                    // One timer at a time: the one of an earlier appearance goes.
                    _timer?.Dispose();
                    _timer = new Timer();
                    // The interval is in milliseconds, so this is one second.
                    _timer.Interval = 1000;
                    _timer.Start();
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutSkrillViewModel", ex);
            }
        }
        /// <summary>
        /// Reassigns the same collection, so bound views get a change notification for
        /// UpdateLockedPayoutTransactions and read its items again.
        /// </summary>
        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            UpdateLockedPayoutTransactions = LockedPayoutTransactions;
        }

        #region Commands
        /// <summary>
        /// Each command is created on first read and reused afterwards.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }
        public ICommand ContinueCommand
        {
            get
            {
                _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);
                return _continueCommand;
            }
        }

        void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }


        /// <summary>
        /// The command has no CanExecute, so both bounds are checked again here. With
        /// MinPayoutAmount 10 and a cap of 50, "5" and "60" each raise an alert and only amounts
        /// from 10 to 50 go on. Init must have found the bank data, since PayoutRequest is read
        /// below.
        /// </summary>
        void ProcessContinueCommand()
        {
            try
            {
                // Text that does not parse throws here, and the catch only logs it, so no alert is
                // shown.
                if (Convert.ToDouble(EnteredAmount, Utility.AppConstants.EngCulture()) >= Helper.AppStorageData.MinPayoutAmount)
                {
                    if (Convert.ToDouble(EnteredAmount, Utility.AppConstants.EngCulture()) <= TotalAmountValue)
                    {

                        // Amount is sent in cents. Convert.ToInt64 rounds to the nearest whole
                        // number, whereas a cast would truncate: 0.29 * 100 is
                        // 28.999999999999996, which becomes 29 here but would become 28 with a
                        // cast. IBAN and SWIFT code come unchanged from the bank screen.
                        PayoutSummaryRequest payoutSummaryRequest = new PayoutSummaryRequest
                        {
                            Amount = Convert.ToInt64(Convert.ToDouble(EnteredAmount, Utility.AppConstants.EngCulture()) * 100),
                            Type = "cj",
                            SkrillUsa = "NO_MATCH",
                            PayeeIban = PayoutRequest.PayeeIban,
                            BankSwiftCode = PayoutRequest.BankSwiftCode
                        };
                        // Replacing the shared parameter list is how the summary screen receives
                        // the request; the bank data entry that Init read is dropped with it.
                        Mvx.IoCProvider.Resolve<Helper.HelperInterface.INavigationParameter>().Parameters = new List<Tuple<string, object>>()
                            {
                                new Tuple<string, object>(Utility.AppConstants.NavigationParamKeys.EnteredPayout,payoutSummaryRequest)
                            };
                        NavigationService.Navigate<PayoutSummaryViewModel>();
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert("Amount should be less than or equal to total amount", "", "OK");
                    }
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert("Amount should be greater than or equal to " + Helper.AppStorageData.MinPayoutAmount + " " + CurrencySign, "", "OK");
                }
               
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutBankAmountViewModel", ex);
            }
        }

        #endregion
    }


}
