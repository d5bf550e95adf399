/*
 * Lists the user's transactions under three filter tabs: all, pay-in and payout. Each tab command
 * first sets the three selection flags, whose setters restyle the tab buttons through the colour
 * and icon properties. It then calls getUserHistoryAll with the matching type code. That method
 * clears the current list, fetches from DashboardService and drops replies for a tab no longer
 * selected. It turns each transaction's raw fields into display strings, swaps in the whole new
 * collection, and then asks the view to recolour its images through SetImageColor. The constructor
 * starts on the all tab.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Dashboard;
using SolveRio.Services.Dashboard;
using SolveRio.Utility;

namespace SolveRio.ViewModels.Dashboard
{
    public class TransactionListViewModel : BaseViewModel
    {
        #region Delegate

        /// <summary>
        /// Invoked at the end of each accepted load, including empty results; a null delegate is
        /// skipped.
        /// </summary>
        public Action SetImageColor;

        #endregion

        #region Public Properties

        /// <summary>
        /// gets page title
        /// </summary>
        public string PageTitle => "Transactions";

        private bool _showNoDataFound;
        /// <summary>
        /// getUserHistoryAll sets this opposite to ViewVisibility on each accepted load: true only
        /// when the load returned no rows. Both start false.
        /// </summary>
        public bool ShowNoDataFound
        {
            get
            {
                return _showNoDataFound;
            }
            set
            {
                _showNoDataFound = value;
                RaisePropertyChanged(() => ShowNoDataFound);
            }
        }

        private bool _viewVisibility;
        public bool ViewVisibility
        {
            get
            {
                return _viewVisibility;
            }
            set
            {
                _viewVisibility = value;
                RaisePropertyChanged(() => ViewVisibility);
            }
        }

        private bool _payInSelected;
        public bool PayInSelected
        {
            get
            {
                return _payInSelected;
            }
            // Only a true value restyles the buttons; false changes nothing but the flag. That is
            // why a tab command can clear the other two flags after setting its own.
            set
            {
                _payInSelected = value;
                if (value)
                {
                    SelectedBackgroundColorPayIn = "AppColor";                    
                    SelectedTextColorPayIn = "White";                    

                    SelectedBackgroundColorShowAll = "White";
                    SelectedTextColorShowAll = "AppColor";

                    SelectedBackgroundColorPayOut = "White";                    
                    SelectedTextColorPayOut = "AppColor";                    

                    // Only the pay-in and payout tabs change SelectedPayInColor, so selecting the
                    // all tab keeps whichever resource name was set last.
                    SelectedPayInColor = "res:pay_in_white";
                }
               
                RaisePropertyChanged(() => PayInSelected);
            }
        }

        private bool _payOutSelected;
        public bool PayOutSelected
        {
            get
            {
                return _payOutSelected;
            }
            set
            {
                _payOutSelected = value;
                if (value)
                {
                    SelectedTextColorPayOut = "White";
                    SelectedBackgroundColorPayOut = "AppColor";
                    SelectedBackgroundColorPayIn = "Transparent";                    
                    SelectedTextColorPayIn = "AppColor";                    

                    SelectedBackgroundColorShowAll = "White";                    
                    SelectedTextColorShowAll = "AppColor";                    

                    SelectedPayInColor = "res:TransPayIn";
                }
                RaisePropertyChanged(() => PayOutSelected);
            }
        }

        /// <summary>
        /// Starts true, but the initializer does not run the setter, so the highlighted colours
        /// only appear once the constructor sets it again through ProcessTransactionsCommand.
        /// </summary>
        private bool _showAllSelected = true;
        public bool ShowAllSelected
        {
            get
            {
                return _showAllSelected;
            }
            set
            {
                _showAllSelected = value;
                if (value)
                {
                    SelectedBackgroundColorShowAll = "AppColor";                    
                    SelectedTextColorShowAll = "White";

                    SelectedBackgroundColorPayIn = "Transparent";                    
                    SelectedTextColorPayIn = "AppColor";                    

                    SelectedBackgroundColorPayOut = "White";                    
                    SelectedTextColorPayOut = "AppColor";
                }
                RaisePropertyChanged(() => ShowAllSelected);
            }
        }

        /// <summary>
        /// Replaced as a whole by each load rather than filled item by item, so bindings see one
        /// property change per load.
        /// </summary>
        private ObservableCollection<UserTransaction> _userHistory;
        public ObservableCollection<UserTransaction> UserHistory
        {
            get
            {
                return _userHistory;
            }
            set
            {
                _userHistory = value;
                RaisePropertyChanged(() => UserHistory);
            }
        }

        private string _selectedPayInColor;
        public string SelectedPayInColor
        {
            get
            {
                return _selectedPayInColor;
            }
            set
            {
                _selectedPayInColor = value;
                RaisePropertyChanged(() => SelectedPayInColor);
            }
        }

        private string _selectedPayOutColor;
        public string SelectedPayOutColor
        {
            get
            {
                return _selectedPayOutColor;
            }
            set
            {
                _selectedPayOutColor = value;
                RaisePropertyChanged(() => SelectedPayOutColor);
            }
        }

        /// <summary>
        /// Until a tab setter runs, all three buttons start with LightGray backgrounds and AppColor
        /// text.
        /// </summary>
        private string _selectedBackgroundColorPayIn = "LightGray";
        public string SelectedBackgroundColorPayIn
        {
            get
            {
                return _selectedBackgroundColorPayIn;
            }
            set
            {
                _selectedBackgroundColorPayIn = value;
                RaisePropertyChanged(() => SelectedBackgroundColorPayIn);
            }
        }

        private string _selectedTextColorPayIn = "AppColor";
        public string SelectedTextColorPayIn
        {
            get
            {
                return _selectedTextColorPayIn;
            }
            set
            {
                _selectedTextColorPayIn = value;
                RaisePropertyChanged(() => SelectedTextColorPayIn);
            }
        }

        private string _selectedBackgroundColorPayOut= "LightGray";
        public string SelectedBackgroundColorPayOut
        {
            get
            {
                return _selectedBackgroundColorPayOut;
            }
            set
            {
                _selectedBackgroundColorPayOut = value;
                RaisePropertyChanged(() => SelectedBackgroundColorPayOut);
            }
        }


        private string _selectedTextColorPayOut = "AppColor";
        public string SelectedTextColorPayOut
        {
            get
            {
                return _selectedTextColorPayOut;
            }
            set
            {
                _selectedTextColorPayOut = value;
                RaisePropertyChanged(() => SelectedTextColorPayOut);
            }
        }

        private string _selectedBackgroundColorShowAll = "LightGray";
        public string SelectedBackgroundColorShowAll
        {
            get
            {
                return _selectedBackgroundColorShowAll;
            }
            set
            {
                _selectedBackgroundColorShowAll = value;
                RaisePropertyChanged(() => SelectedBackgroundColorShowAll);
            }
        }

        private string _selectedTextColorShowAll = "AppColor";
        public string SelectedTextColorShowAll
        {
            get
            {
                return _selectedTextColorShowAll;
            }
            set
            {
                _selectedTextColorShowAll = value;
                RaisePropertyChanged(() => SelectedTextColorShowAll);
            }
        }
        /// <summary>
        /// Example: a CryptoValue of 0.0012 gives "(0.0012 BTC)".
        /// </summary>
        private string BTCFormat = "({0} BTC)";

        #endregion

        #region Commands

        private ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        private ICommand _transactionsCommand;
        public ICommand TransactionsCommand
        {
            get
            {
                _transactionsCommand = _transactionsCommand ?? new MvxCommand(ProcessTransactionsCommand);
                return _transactionsCommand;
            }
        }

        private ICommand _transactionsPayoutCommand;
        public ICommand TransactionsPayoutCommand
        {
            get
            {
                _transactionsPayoutCommand = _transactionsPayoutCommand ?? new MvxCommand(ProcessTransactionsPayoutCommand);
                return _transactionsPayoutCommand;
            }
        }

        private ICommand _transactionsPayinCommand;
        public ICommand TransactionsPayinCommand
        {
            get
            {
                _transactionsPayinCommand = _transactionsPayinCommand ?? new MvxCommand(ProcessTransactionsPayinCommand);
                return _transactionsPayinCommand;
            }
        }
        #endregion

        #region Constructors

        public TransactionListViewModel()
        {
            // Starts on the all tab and triggers the first load; the method is async void, so
            // construction does not wait for the data.
            ProcessTransactionsCommand();

        }
        #endregion

        #region Private Methods

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Re-enabled each time the view appears, after the base class handling.
            ButtonEnabled = true;
        }

        /// <summary>
        /// Processes the back command.
        /// </summary>
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        /// <summary>
        /// Processes the transactions command.
        /// </summary>
        private async void ProcessTransactionsCommand()
        {
            try
            {
                // The flags are set before the load, so the stale-reply check in getUserHistoryAll
                // compares against this tab.
                ShowAllSelected = true;
                PayInSelected = false;
                PayOutSelected = false;
                // Type filter values are 0 for all, 1 for pay-in and 2 for payout. The load is
                // awaited, so its failure reaches the catch below.
                await getUserHistoryAll(0);

            }
            catch (Exception ex)
            {
                // Logged under the DashBoardViewModel tag, not this class's name.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// Processes the transactions payout command.
        /// </summary>
        private void ProcessTransactionsPayoutCommand()
        {
            ShowAllSelected = false;
            PayInSelected = false;
            PayOutSelected = true;
            // Code 2 is the payout filter; the flags above are already set, so the reply check
            // accepts this load only while payout stays selected.
            getUserHistoryAll(2);
        }

        /// <summary>
        /// For UpperCase the first letter of the word
        /// </summary>
        /// <returns name="s">The string.</returns>
        private static string UppercaseFirst(string s)
        {
            // Example: "payin" becomes "Payin"; null or "" returns an empty string.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Only the first character changes; the rest is kept as given.
            return char.ToUpper(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// Loads the user's transaction history filtered by the given type
        /// </summary>
        /// <param name="Type">The transaction type filter.</param>
        private async Task getUserHistoryAll(int Type)
        {
            // Clears the shown list in place before the request, so the old rows disappear while
            // waiting; on the first call UserHistory is still null and this step is skipped.
            UserHistory?.Clear();
            var response = await DashboardService.ProcessToGetUserHistoryAll(1, 50, Type);
            // A reply for a tab that is no longer selected is dropped; the selected tab's own
            // load fills the list.
            if (Type != (PayOutSelected ? 2 : PayInSelected ? 1 : 0))
            {
                return;
            }
            // A null response, null Data and an empty list all fall through to the no-data branch.
            if (response?.Data != null && response.Data.Count > 0)
            {
                ShowNoDataFound = false;
                ViewVisibility = true;
                // Rows are formatted in a separate collection that is assigned once at the end.
                var tempUserHistory = new ObservableCollection<UserTransaction>(response.Data);

                foreach (var transaction in tempUserHistory)
                {
                    // Each money text gets a space and the result of GetCurrency for the row's
                    // currency code appended. For example, TotalFees "0.50" becomes "Fees:0.50"
                    // followed by that suffix.
                    var currency = " " + GetCurrency(transaction.CurrencyCode);
                    // Type is rewritten with its first letter capitalised; the later checks
                    // lower-case it again, so matching ignores case.
                    transaction.Type = UppercaseFirst(transaction.Type);
                    transaction.TotalFees = "Fees:" + transaction.TotalFees + currency;
                    transaction.CryptoExchangeRate = "1 BTC = " + transaction.CryptoExchangeRate + currency;
                    transaction.SelectedAmountValue = transaction.TotalAmount + currency;
                    transaction.BTCAmount = string.Format(BTCFormat, transaction.CryptoValue);
                    // Converted to the device's local time and shown as day.month.year
                    // hours:minutes on a 24-hour clock.
                    transaction.DisplayTimestamp = transaction.CreatedAt.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
                    // Matching uses Contains, so any type containing payin counts. Payin is tested
                    // before payout, and anything else is labelled Bonus and gets no SVD rate.
                    if (transaction.Type.ToLower().Contains("payin"))
                    {
                        transaction.DisplayType = "Pay in";
                        if (IsiOS)
                        {
                            // On iOS the rate text includes the "1 SVD" prefix; other platforms
                            // get only " = x €".
                            transaction.SvdExchangeRate = "1 SVD = " + transaction.PayinTransaction.SvdExchangeRate + " €";
                        }
                        else
                        {
                            transaction.SvdExchangeRate = " = " + transaction.PayinTransaction.SvdExchangeRate + " €";
                        }
                        
                    }
                    else if (transaction.Type.ToLower().Contains("payout"))
                    {
                        transaction.DisplayType = "Payout";
                        if (IsiOS)
                        {
                            transaction.SvdExchangeRate = "1 SVD = " + transaction.PayoutTransaction.SvdExchangeRate + " €";
                        }
                        else
                        {
                            transaction.SvdExchangeRate = " = " + transaction.PayoutTransaction.SvdExchangeRate + " €";
                        }
                            
                    }
                    else
                    {
                        transaction.DisplayType = "Bonus";
                    }

                    // This chain tests bonus instead of payout, so any type that is neither payin
                    // nor bonus reads PayoutTransaction.Method. That row shows Skrill when the
                    // method contains skrill, and Bank transfer otherwise.
                    if (transaction.Type.ToLower().Contains("payin"))
                    {
                        transaction.DisplayPayoutMethod = "Credit Card";
                    }
                    else if (transaction.Type.ToLower().Contains("bonus"))
                    {
                        transaction.DisplayPayoutMethod = "Not Applicable";
                    }
                    else if (transaction.PayoutTransaction.Method.ToLower().Contains("skrill"))
                    {
                        transaction.DisplayPayoutMethod = "Skrill";
                    }
                    else
                    {
                        transaction.DisplayPayoutMethod = "Bank transfer";
                    }
                    // Icon names differ by platform: "res:"-prefixed names off iOS and bare names
                    // on iOS, with the same payin, payout or other choice.
                    if (!IsiOS)
                    {
                        if (transaction.Type.ToLower().Contains("payin"))
                        {
                            transaction.ImageType = "res:trans_pay_in";
                        }
                        else if (transaction.Type.ToLower().Contains("payout"))
                        {
                            transaction.ImageType = "res:trans_pay_out";
                        }
                        else
                        {
                            transaction.ImageType = "res:bonus";
                        }
                    }
                    else
                    {
                        if (transaction.Type.ToLower().Contains("payin"))
                        {
                            transaction.ImageType = "TransPayIn";
                        }
                        else if (transaction.Type.ToLower().Contains("payout"))
                        {
                            transaction.ImageType = "TransPayout";
                        }
                        else
                        {
                            transaction.ImageType = "bonus";
                        }
                    }
                    // Each row is handed the view model's SVDCommand.
                    transaction.ShowSVDCommand = SVDCommand;
                }
                // Assigned only after every row is formatted, so the view never shows
                // half-converted values.
                UserHistory = tempUserHistory;
            }
            else
            {
                ViewVisibility = false;
                ShowNoDataFound = true;
                // Reset to a new empty collection rather than null, so the next load's Clear has a
                // list to act on.
                UserHistory = new ObservableCollection<UserTransaction>();
            }
            // Runs after either branch, but not when the reply was dropped above.
            SetImageColor?.Invoke();
        }

        /// <summary>
        /// Processes the transactions payin command.
        /// </summary>
        private void ProcessTransactionsPayinCommand()
        {
            ShowAllSelected = false;
            PayInSelected = true;
            PayOutSelected = false;
            // Code 1 is the pay-in filter; as with payout, the flags are set before the load.
            getUserHistoryAll(1);
        }
        #endregion
    }
}
