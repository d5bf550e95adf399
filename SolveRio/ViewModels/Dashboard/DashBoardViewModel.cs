/*
 * Backs the home screen. It loads dashboard figures, recent transactions, bank payins, profile and
 * KYC status from the services and turns them into bound display strings and visibility flags. The
 * constructor and each ViewAppearing start a self-repeating 30-second loop that refreshes the
 * dashboard silently while InDashBoard is true; ViewDisappeared clears that flag and stops the
 * one-second payout countdown. Each dashboard refresh reseeds previousDuration from the server
 * payout time and replaces the timer, and PayoutTimer_Elapsed counts down between refreshes.
 * GetProfileData runs on each ViewAppeared and on the profile tab, merges the server profile into
 * the stored user, refreshes the avatar and sets verification and demo-mode state from the KYC
 * status.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;

using Acr.UserDialogs;

using MvvmCross.Commands;
using MvvmCross;
using MvvmCross.ViewModels;

using Xamarin.Essentials;

using Newtonsoft.Json;
using SolveRio.Properties;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Utility;
using SolveRio.Services.Dashboard;
using SolveRio.Services.Common;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Document;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Models.ApiResponse.Dashboard;
using SolveRio.Services.Analytics;
using SolveRio.Models.ApiResponse.Analytics;
using SolveRio.Models.ApiResponse.MangeAmount;
using SolveRio.ViewModels.KYC;
using SolveRio.ViewModels.More;
using SolveRio.ViewModels.Payout;
using SolveRio.ViewModels.MangeAmount;
using SolveRio.ViewModels.Registration;
using SolveRio.Helper;

namespace SolveRio.ViewModels.Dashboard
{
    /// <summary>
    /// This is the home screen view model. It covers the dashboard refresh, the payout countdown,
    /// profile and KYC status, and navigation to the other screens.
    /// </summary>
    public class DashBoardViewModel : VerifyPinCommonViewModel
    {
        /// <summary>
        /// These callbacks are set by the view. All are invoked with ?., so an unset callback does
        /// nothing.
        /// </summary>
        public Action<string> ClearCache;
        /// <summary>
        /// Receives the terms, privacy or fees link on platforms other than iOS, where no in-app
        /// screen is opened for them.
        /// </summary>
        public Action<string> OpenPDF;
        public Action ReloadPopUp;
        /// <summary>
        /// Invoked by ProcessTakePhotoCommand after the picker popup is hidden; ChooseFromLib below
        /// is invoked the same way by ProcessChooseFromLibCommand.
        /// </summary>
        public Action TakePhoto;
        public Action ChooseFromLib;
        /// <summary>
        /// Invoked from GetProfileData whenever the bound avatar should be redrawn; on Android it
        /// can run twice in one profile load.
        /// </summary>
        public Action SetProfilePic;
        /// <summary>
        /// Receives true from the touch ID login command and false from both the enable-touch-ID
        /// and continue-with-PIN choices.
        /// </summary>
        public Action<bool> InvokeTouchIDProcess;
        /// <summary>
        /// Invoked only by ProcessCancelAlertCommand, together with ReloadPopUp.
        /// </summary>
        public Action ShowDefaultSwitch;
        /// <summary>
        /// Invoked at most once per view-model instance, when the first non-empty tweet-of-the-day
        /// link arrives in a dashboard refresh.
        /// </summary>
        public Action<string> ShowTweetOfTheDayLink;

        /// <summary>
        /// Holds the picture bytes that the view sets before UploadProfileCommand runs; the upload
        /// sends them as they are.
        /// </summary>
        private byte[] _userPicBytes;
        public byte[] UserPicBytes
        {
            get => _userPicBytes;
            set
            {
                _userPicBytes = value;
                RaisePropertyChanged(() => UserPicBytes);
            }
        }

        /// <summary>
        /// Set to true by the constructor. GetProfileData clears it after the first iOS avatar
        /// refresh in the changed-URL branch, so that refresh happens once per instance.
        /// </summary>
        private bool _foriOSPic;
        public bool ForiOSPic
        {
            get => _foriOSPic;
            set
            {
                _foriOSPic = value;
                RaisePropertyChanged(() => ForiOSPic);
            }
        }

        /// <summary>
        /// Starts as true so that the polling loop started in the constructor passes its first
        /// check. ShowAlertBox, declared next, is backed by _showAlertBox further down.
        /// </summary>
        private bool _inDashBoard = true;
        /// <summary>
        /// True opens the picture source popup from ProcessUserPicCommand; taking a photo, choosing
        /// from the library, cancelling and closing the picker set it back to false.
        /// </summary>
        public bool ShowAlertBox
        {
            get => _showAlertBox;
            set
            {
                _showAlertBox = value;
                RaisePropertyChanged(() => ShowAlertBox);
            }
        }

        /// <summary>
        /// Read by WaitAndExecute before and after each 30-second wait. ViewAppearing sets it to
        /// true and ViewDisappeared sets it to false, which ends the loop at its next check.
        /// </summary>
        public bool InDashBoard
        {
            get => _inDashBoard;
            set
            {
                _inDashBoard = value;
                RaisePropertyChanged(() => InDashBoard);
            }
        }

        private bool _homeSelected = true;
        /// <summary>
        /// HomeSelected, ProfileSelected and MoreSelected mark the active tab. Each tab command
        /// sets its own flag to true and the other two to false, so exactly one stays true after
        /// any tab command.
        /// </summary>
        public bool HomeSelected
        {
            get => _homeSelected;
            set
            {
                _homeSelected = value;
                RaisePropertyChanged(() => HomeSelected);
            }
        }

        private bool _isForRuleSet = true;
        /// <summary>
        /// Starts as true with NotForRuleSet false. Each dashboard refresh with a response sets the
        /// pair from the response code.
        /// </summary>
        public bool IsForRuleSet
        {
            get => _isForRuleSet;
            set
            {
                _isForRuleSet = value;
                RaisePropertyChanged(() => IsForRuleSet);
            }
        }

        private bool _showAlertBox;

        private bool _notForRuleSet = false;
        public bool NotForRuleSet
        {
            get => _notForRuleSet;
            set
            {
                _notForRuleSet = value;
                RaisePropertyChanged(() => NotForRuleSet);
            }
        }

        private bool _profileSelected;
        public bool ProfileSelected
        {
            get => _profileSelected;
            set
            {
                _profileSelected = value;
                RaisePropertyChanged(() => ProfileSelected);
            }
        }

        private bool _moreSelected;
        public bool MoreSelected
        {
            get => _moreSelected;
            set
            {
                _moreSelected = value;
                RaisePropertyChanged(() => MoreSelected);
            }
        }

        private bool _showWallet = true;
        /// <summary>
        /// Starts as true so the wallet prompt shows until the first history response arrives; each
        /// non-null history response sets it opposite to ShowHistory.
        /// </summary>
        public bool ShowWallet
        {
            get => _showWallet;
            set
            {
                _showWallet = value;
                RaisePropertyChanged(() => ShowWallet);
            }
        }

        private bool _showHistory;
        public bool ShowHistory
        {
            get => _showHistory;
            set
            {
                _showHistory = value;
                RaisePropertyChanged(() => ShowHistory);
            }
        }

        private bool _showBankPayinHistory;
        /// <summary>
        /// Set to true when the bank payin response has at least one item and to false when it
        /// comes back empty; a null response leaves it unchanged.
        /// </summary>
        public bool ShowBankPayinHistory
        {
            get => _showBankPayinHistory;
            set
            {
                _showBankPayinHistory = value;
                RaisePropertyChanged(() => ShowBankPayinHistory);
            }
        }

        private bool _showSVDBalance;
        /// <summary>
        /// True only when the rounded SVD balance from the dashboard data is above zero.
        /// </summary>
        public bool ShowSVDBalance
        {
            get => _showSVDBalance;
            set
            {
                _showSVDBalance = value;
                RaisePropertyChanged(() => ShowSVDBalance);
            }
        }

        /// <summary>
        /// The setter also picks the button colour, so set this flag instead of the colour directly
        /// to keep the two consistent.
        /// </summary>
        private bool _verifyEnabled = true;
        /// <summary>
        /// _verifyButtonColor has no initial value, so VerifyButtonColor stays null until this
        /// setter first runs.
        /// </summary>
        public bool VerifyEnabled
        {
            get => _verifyEnabled;
            set
            {
                _verifyEnabled = value;
                if (value)
                {
                    // These two names are the only values this setter writes to VerifyButtonColor.
                    VerifyButtonColor = "AppColor";
                }
                else
                {
                    VerifyButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => VerifyEnabled);
            }
        }

        private bool _isProfileImage;
        /// <summary>
        /// IsProfileImage and IsAddPhotoImage start as false and true and are flipped together
        /// after a successful avatar load or upload; nothing in this class sets them back.
        /// </summary>
        public bool IsProfileImage
        {
            get => _isProfileImage;
            set
            {
                _isProfileImage = value;
                RaisePropertyChanged(() => IsProfileImage);
            }
        }

        private bool _isAddPhotoImage = true;
        public bool IsAddPhotoImage
        {
            get => _isAddPhotoImage;
            set
            {
                _isAddPhotoImage = value;
                RaisePropertyChanged(() => IsAddPhotoImage);
            }
        }

        private bool _showChangePassword = true;
        /// <summary>
        /// Starts as true. Each profile load that produces merged user data sets it from the
        /// ProviderType of that user.
        /// </summary>
        public bool ShowChangePassword
        {
            get => _showChangePassword;
            set
            {
                _showChangePassword = value;
                RaisePropertyChanged(() => ShowChangePassword);
            }
        }

        private bool _EnablingPayoutButton = true;
        /// <summary>
        /// EnablingPayoutButton and EnablingPayoutWithTimeButton are always assigned as opposites
        /// in GetDashboardData: the plain button when payout is open, the countdown button when it
        /// is locked.
        /// </summary>
        public bool EnablingPayoutButton
        {
            get => _EnablingPayoutButton;
            set
            {
                _EnablingPayoutButton = value;
                RaisePropertyChanged(() => EnablingPayoutButton);
            }
        }

        private bool _EnablingPayoutWithTimeButton;
        public bool EnablingPayoutWithTimeButton
        {
            get => _EnablingPayoutWithTimeButton;
            set
            {
                _EnablingPayoutWithTimeButton = value;
                RaisePropertyChanged(() => EnablingPayoutWithTimeButton);
            }
        }

        private bool _isTouchIDEnabled;
        /// <summary>
        /// Loaded from the persisted touch ID setting in the constructor and on every appearance,
        /// and changed by the touch ID and continue-with-PIN commands, which also persist the new
        /// value.
        /// </summary>
        public bool IsTouchIDEnabled
        {
            get => _isTouchIDEnabled;
            set
            {
                _isTouchIDEnabled = value;
                RaisePropertyChanged(() => IsTouchIDEnabled);
            }
        }

        private bool _showTouchIDPop;
        /// <summary>
        /// Cleared on each appearance, by both touch ID choice commands and by the cancel and close
        /// commands.
        /// </summary>
        public bool ShowTouchIDPop
        {
            get => _showTouchIDPop;
            set
            {
                _showTouchIDPop = value;
                RaisePropertyChanged(() => ShowTouchIDPop);
            }
        }

        private bool _SVDBalanceEnabled;
        /// <summary>
        /// Set from whether the profile response carries a non-empty SVD balance; SVDBalance itself
        /// is updated only when it does.
        /// </summary>
        public bool SVDBalanceEnabled
        {
            get => _SVDBalanceEnabled;
            set
            {
                _SVDBalanceEnabled = value;
                RaisePropertyChanged(() => SVDBalanceEnabled);
            }
        }

        private string _lblPayout;
        /// <summary>
        /// On Android this holds the whole countdown text and is rewritten every second. On iOS it
        /// is emptied while the countdown runs, and it becomes "PAY OUT" once payout is open on
        /// either platform.
        /// </summary>
        public string LblPayout
        {
            get => _lblPayout;
            set
            {
                _lblPayout = value;
                RaisePropertyChanged(() => LblPayout);
            }
        }

        private string _lblAvailableIn;
        /// <summary>
        /// LblAvailableIn, LblTimeStamp and LblH are the three iOS countdown parts; only
        /// LblTimeStamp changes on each timer tick.
        /// </summary>
        public string LblAvailableIn
        {
            get => _lblAvailableIn;
            set
            {
                _lblAvailableIn = value;
                RaisePropertyChanged(() => LblAvailableIn);
            }
        }

        private string _lblTimeStamp;
        public string LblTimeStamp
        {
            get => _lblTimeStamp;
            set
            {
                _lblTimeStamp = value;
                RaisePropertyChanged(() => LblTimeStamp);
            }
        }

        private string _LblH;
        public string LblH
        {
            get => _LblH;
            set
            {
                _LblH = value;
                RaisePropertyChanged(() => LblH);
            }
        }

        private string _OldestPayoutTimer;
        /// <summary>
        /// Set once per refresh from the computed duration; the one-second ticks do not update it.
        /// </summary>
        public string OldestPayoutTimer
        {
            get => _OldestPayoutTimer;
            set
            {
                _OldestPayoutTimer = value;
                RaisePropertyChanged(() => OldestPayoutTimer);
            }
        }

        private string _totalAmount;
        /// <summary>
        /// Holds the exchange value and currency symbol joined by a space.
        /// </summary>
        public string TotalAmount
        {
            get => _totalAmount;
            set
            {
                _totalAmount = value;
                RaisePropertyChanged(() => TotalAmount);
            }
        }

        private string _verificationMessage = "Please complete account verification";
        /// <summary>
        /// Default text shown until a KYC response brings a non-empty comment.
        /// </summary>
        public string VerificationMessage
        {
            get => _verificationMessage;
            set
            {
                _verificationMessage = value;
                RaisePropertyChanged(() => VerificationMessage);
            }
        }

        private string _verificationMessageColor = "Yellow";
        /// <summary>
        /// Written as "Green", "Yellow" or "Red" depending on the KYC status.
        /// </summary>
        public string VerificationMessageColor
        {
            get => _verificationMessageColor;
            set
            {
                _verificationMessageColor = value;
                RaisePropertyChanged(() => VerificationMessageColor);
            }
        }

        private string _pendingAmount;
        /// <summary>
        /// Holds the pending amount, a space, the currency symbol and the word "pending".
        /// </summary>
        public string PendingAmount
        {
            get => _pendingAmount;
            set
            {
                _pendingAmount = value;
                RaisePropertyChanged(() => PendingAmount);
            }
        }

        private string _BTCAmount;
        /// <summary>
        /// Holds the crypto balance wrapped by BTCFormat.
        /// </summary>
        public string BTCAmount
        {
            get => _BTCAmount;
            set
            {
                _BTCAmount = value;
                RaisePropertyChanged(() => BTCAmount);
            }
        }

        private string _displayRule;
        /// <summary>
        /// Holds SetValueFormat filled with the tweet amount and the currency symbol.
        /// </summary>
        public string DisplayRule
        {
            get => _displayRule;
            set
            {
                _displayRule = value;
                RaisePropertyChanged(() => DisplayRule);
            }
        }

        private DashboardData _appDashboardData;
        /// <summary>
        /// Replaced on every refresh with response data. It is handed to SetRuleViewModel and read
        /// for AllowWalletTransfer when payout opens.
        /// </summary>
        public DashboardData AppDashboardData
        {
            get => _appDashboardData;
            set
            {
                _appDashboardData = value;
                RaisePropertyChanged(() => AppDashboardData);
            }
        }

        private ObservableCollection<UserTransaction> _userHistory;
        /// <summary>
        /// Each refresh assigns a new collection instead of editing the old one, so bound lists get
        /// one property change rather than item events.
        /// </summary>
        public ObservableCollection<UserTransaction> UserHistory
        {
            get => _userHistory;
            set
            {
                _userHistory = value;
                RaisePropertyChanged(() => UserHistory);
            }
        }

        private ObservableCollection<UserTransaction> _bankPayinHistory;
        /// <summary>
        /// Replaced with a new collection on every non-null bank payin response; an empty response
        /// gives an empty collection, not null.
        /// </summary>
        public ObservableCollection<UserTransaction> BankPayinHistory
        {
            get => _bankPayinHistory;
            set
            {
                _bankPayinHistory = value;
                RaisePropertyChanged(() => BankPayinHistory);
            }
        }

        private BtfrData _bankTranferData;
        /// <summary>
        /// Kept from the last bank payin response that had items.
        /// ProcessPayinTransactionDetailCommand reads beneficiary, IBAN and BIC from it.
        /// </summary>
        public BtfrData BankTranferData
        {
            get => _bankTranferData;
            set
            {
                _bankTranferData = value;
                RaisePropertyChanged(() => BankTranferData);
            }
        }

        private string _verifyButtonColor;
        /// <summary>
        /// Written only by the VerifyEnabled setter in this class.
        /// </summary>
        public string VerifyButtonColor
        {
            get => _verifyButtonColor;
            set
            {
                _verifyButtonColor = value;
                RaisePropertyChanged(() => VerifyButtonColor);
            }
        }

        private string _userProfileImage;
        /// <summary>
        /// Holds the avatar URL. On iOS it is reloaded from persisted storage before each
        /// comparison with the server URL.
        /// </summary>
        public string UserProfileImage
        {
            get => _userProfileImage;
            set
            {
                _userProfileImage = value;
                RaisePropertyChanged(() => UserProfileImage);
            }
        }

        private string _SVDBalance;
        /// <summary>
        /// Set from the profile response and passed as a navigation parameter to
        /// SVDBalanceViewModel.
        /// </summary>
        public string SVDBalance
        {
            get => _SVDBalance;
            set
            {
                _SVDBalance = value;
                RaisePropertyChanged(() => SVDBalance);
            }
        }

        private string _tweetOfTheDayLink;
        /// <summary>
        /// Set once per instance from the dashboard data; the tweet-of-the-day command opens it.
        /// </summary>
        public string TweetOfTheDayLink
        {
            get => _tweetOfTheDayLink;
            set
            {
                _tweetOfTheDayLink = value;
                RaisePropertyChanged(() => TweetOfTheDayLink);
            }
        }

        private KYCStatusResponse _KYCStatus;
        /// <summary>
        /// Written by both GetProfileData and ProcessPayoutCommand, so it holds whichever KYC fetch
        /// finished last, including a null one.
        /// </summary>
        public KYCStatusResponse KYCStatus
        {
            get => _KYCStatus;
            set
            {
                _KYCStatus = value;
                RaisePropertyChanged(() => KYCStatus);
            }
        }

        private string _sVDExchangeValue;
        /// <summary>
        /// Filled from SVDExchangeValueFormat with the rounded balance.
        /// </summary>
        public string SVDExchangeValue
        {
            get => _sVDExchangeValue;
            set
            {
                _sVDExchangeValue = value;
                RaisePropertyChanged(() => SVDExchangeValue);
            }
        }

        private string _sVDExchangeDesc;
        /// <summary>
        /// Filled from SVDExchangeDescFormat with the rounded allowed amount and the currency
        /// symbol.
        /// </summary>
        public string SVDExchangeDesc
        {
            get => _sVDExchangeDesc;
            set
            {
                _sVDExchangeDesc = value;
                RaisePropertyChanged(() => SVDExchangeDesc);
            }
        }

        /// <summary>
        /// Each command getter creates its MvxCommand on first read and caches it in the backing
        /// field, so every binding gets the same instance.
        /// </summary>
        public ICommand HomeCommand
        {
            get
            {
                _homeCommand = _homeCommand ?? new MvxCommand(ProcessHomeCommand);
                return _homeCommand;
            }
        }

        public ICommand ProfileCommand
        {
            get
            {
                _profileCommand = _profileCommand ?? new MvxCommand(ProcessProfileCommand);
                return _profileCommand;
            }
        }

        public ICommand MoreCommand
        {
            get
            {
                _moreCommand = _moreCommand ?? new MvxCommand(ProcessMoreCommand);
                return _moreCommand;
            }
        }

        public ICommand LogOutCommand
        {
            get
            {
                _logOutCommand = _logOutCommand ?? new MvxCommand(ProcessLogOutCommand);
                return _logOutCommand;
            }
        }

        public ICommand TnCCommand
        {
            get
            {
                _tnCCommand = _tnCCommand ?? new MvxCommand(ProcessTnCCommand);
                return _tnCCommand;
            }
        }

        public ICommand PrivacyCommand
        {
            get
            {
                _privacyCommand = _privacyCommand ?? new MvxCommand(ProcessPrivacyCommand);
                return _privacyCommand;
            }
        }

        public ICommand FeesCommand
        {
            get
            {
                _feesCommand = _feesCommand ?? new MvxCommand(ProcessFeesCommand);
                return _feesCommand;
            }
        }

        public ICommand ImprintCommand
        {
            get
            {
                _imprintCommand = _imprintCommand ?? new MvxCommand(ProcessImprintCommand);
                return _imprintCommand;
            }
        }

        public ICommand AboutUsCommand
        {
            get
            {
                _aboutUsCommand = _aboutUsCommand ?? new MvxCommand(ProcessAboutUsCommand);
                return _aboutUsCommand;
            }
        }

        public ICommand GetStartedCommand
        {
            get
            {
                _getStartedCommand = _getStartedCommand ?? new MvxCommand(ProcessGetStartedCommand);
                return _getStartedCommand;
            }
        }

        public ICommand ConvertAmmountCommand
        {
            get
            {
                _convertAmmountCommand = _convertAmmountCommand ?? new MvxCommand(ProcessConvertAmmountCommand);
                return _convertAmmountCommand;
            }
        }

        public ICommand PendingAmountCommand
        {
            get
            {
                _pendingAmountCommand = _pendingAmountCommand ?? new MvxCommand(ProcessPendingAmountCommand);
                return _pendingAmountCommand;
            }
        }

        public ICommand PayoutCommand
        {
            get
            {
                _payoutCommand = _payoutCommand ?? new MvxCommand(ProcessPayoutCommand);
                return _payoutCommand;
            }
        }

        public ICommand VerificationStatusCommand
        {
            get
            {
                _verificationStatusCommand = _verificationStatusCommand ?? new MvxCommand(ProcessVerificationStatusCommand);
                return _verificationStatusCommand;
            }
        }

        public ICommand UserPicCommand
        {
            get
            {
                _userPicCommand = _userPicCommand ?? new MvxCommand(ProcessUserPicCommand);
                return _userPicCommand;
            }
        }

        public ICommand ChooseFromLibCommand
        {
            get
            {
                _chooseFromLibCommand = _chooseFromLibCommand ?? new MvxCommand(ProcessChooseFromLibCommand);
                return _chooseFromLibCommand;
            }
        }

        public ICommand TakePhotoCommand
        {
            get
            {
                _takePhotoCommand = _takePhotoCommand ?? new MvxCommand(ProcessTakePhotoCommand);
                return _takePhotoCommand;
            }
        }

        public ICommand CancelAlertCommand
        {
            get
            {
                _cancelAlertCommand = _cancelAlertCommand ?? new MvxCommand(ProcessCancelAlertCommand);
                return _cancelAlertCommand;
            }
        }

        public ICommand CloseImagePickerCommand
        {
            get
            {
                _closeImagePickerCommand = _closeImagePickerCommand ?? new MvxCommand(ProcessCloseImagePickerCommand);
                return _closeImagePickerCommand;
            }
        }

        public ICommand PersonalDetailCommand
        {
            get
            {
                _personalDetailCommand = _personalDetailCommand ?? new MvxCommand(ProcessPersonalDetailCommand);
                return _personalDetailCommand;
            }
        }

        public ICommand UploadProfileCommand
        {
            get
            {
                _uploadProfileCommand = _uploadProfileCommand ?? new MvxCommand(ProcessUploadProfileCommand);
                return _uploadProfileCommand;
            }
        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                _changePasswordCommand = _changePasswordCommand ?? new MvxCommand(ProcessChangePasswordCommand);
                return _changePasswordCommand;
            }
        }

        public ICommand ChangeCurrencyCommand
        {
            get
            {
                _changeCurrencyCommand = _changeCurrencyCommand ?? new MvxCommand(ProcessChangeCurrencyCommand);
                return _changeCurrencyCommand;
            }
        }

        public ICommand TransactionsCommand
        {
            get
            {
                _transactionsCommand = _transactionsCommand ?? new MvxCommand(ProcessTransactionsCommand);
                return _transactionsCommand;
            }
        }

        public ICommand ContactUsCommand
        {
            get
            {
                _contactUsCommand = _contactUsCommand ?? new MvxCommand(ProcessContactUsCommand);
                return _contactUsCommand;
            }
        }

        public ICommand SVDBalanceCommand
        {
            get
            {
                _SVDBalanceCommand = _SVDBalanceCommand ?? new MvxCommand(ProcessSVDBalanceCommand);
                return _SVDBalanceCommand;
            }
        }

        public ICommand LogInWithTouchIDCommand
        {
            get
            {
                _logInWithTouchIDCommand = _logInWithTouchIDCommand ?? new MvxCommand(ProcessLogInWithTouchIDCommand);
                return _logInWithTouchIDCommand;
            }
        }

        public ICommand TouchIDCommand
        {
            get
            {
                _TouchIDCommand = _TouchIDCommand ?? new MvxCommand(ProcessTouchIDCommand);
                return _TouchIDCommand;
            }
        }

        public ICommand ContinueWithPinCommand
        {
            get
            {
                _ContinueWithPinCommand = _ContinueWithPinCommand ?? new MvxCommand(ProcessContinueWithPinCommand);
                return _ContinueWithPinCommand;
            }
        }

        public ICommand TweetOfTheDayCommand
        {
            get
            {
                _tweetOfTheDayCommand = _tweetOfTheDayCommand ?? new MvxCommand(ProcessTweetOfTheDayCommand);
                return _tweetOfTheDayCommand;
            }
        }

        public ICommand SelectUserHistoryCommand
        {
            get
            {
                // Typed with UserTransaction, so the bound row is passed as the parameter;
                // ShowPayinTransactionDetailCommand below is built the same way.
                _selectUserHistoryCommand = _selectUserHistoryCommand ?? new MvxCommand<UserTransaction>(ProcessSelectUserHistoryCommand);
                return _selectUserHistoryCommand;
            }
        }

        public ICommand InstantBuyCommand
        {
            get
            {
                _instantBuyCommand = _instantBuyCommand ?? new MvxCommand(ProcessInstantBuyCommand);
                return _instantBuyCommand;
            }
        }

        public ICommand ShowPayinTransactionDetailCommand
        {
            get
            {
                _showPayinTransactionDetailCommand = _showPayinTransactionDetailCommand ?? new MvxCommand<UserTransaction>(ProcessPayinTransactionDetailCommand);
                return _showPayinTransactionDetailCommand;
            }
        }

        /// <summary>
        /// For example, BTCFormat turns 0.0012 into "(0.0012 BTC)". SetValueFormat breaks the line
        /// before the amount.
        /// </summary>
        string BTCFormat = "({0} BTC)";
        string SetValueFormat = "When Elon Musk tweets convert \n{0} to Bitcoin.";
        /// <summary>
        /// {0} receives the balance already rounded to two places, so 12.3456 shows as "12.35 SVD".
        /// </summary>
        string SVDExchangeValueFormat = "{0} SVD";
        /// <summary>
        /// {0} receives the allowed amount and the currency symbol joined by a space; the string
        /// keeps its trailing space.
        /// </summary>
        string SVDExchangeDescFormat = "(sufficient to exchange {0} into BTC) ";

        /// <summary>
        /// duration is the server-derived time until payout. previousDuration is the value the
        /// countdown ticks down from.
        /// </summary>
        private TimeSpan duration;
        private TimeSpan previousDuration;
        /// <summary>
        /// Replaced by a new instance on each refresh where payout is locked. It is stopped before
        /// every refresh with data and when the view disappears.
        /// </summary>
        private Timer payoutTimer;
        /// <summary>
        /// Set while a polling loop is running, so repeated ViewAppearing calls do not start a
        /// second loop.
        /// </summary>
        private bool _isPolling;

        #region Navigation Buttons

        /// <summary>
        /// Backing fields for the lazily created commands above; each is null until its command
        /// property is first read.
        /// </summary>
        private ICommand _homeCommand;
        private ICommand _profileCommand;
        private ICommand _moreCommand;
        private ICommand _logOutCommand;
        private ICommand _tnCCommand;
        private ICommand _privacyCommand;
        private ICommand _feesCommand;
        private ICommand _imprintCommand;
        private ICommand _aboutUsCommand;
        private ICommand _getStartedCommand;
        private ICommand _convertAmmountCommand;
        private ICommand _pendingAmountCommand;
        private ICommand _payoutCommand;
        private ICommand _verificationStatusCommand;
        private ICommand _userPicCommand;
        private ICommand _chooseFromLibCommand;
        private ICommand _takePhotoCommand;
        private ICommand _cancelAlertCommand;
        private ICommand _closeImagePickerCommand;
        private ICommand _personalDetailCommand;
        private ICommand _uploadProfileCommand;
        private ICommand _changePasswordCommand;
        private ICommand _changeCurrencyCommand;
        private ICommand _transactionsCommand;
        private ICommand _contactUsCommand;
        private ICommand _SVDBalanceCommand;
        private ICommand _logInWithTouchIDCommand;
        private ICommand _TouchIDCommand;
        private ICommand _ContinueWithPinCommand;
        private ICommand _tweetOfTheDayCommand;
        private ICommand _selectUserHistoryCommand;
        private ICommand _instantBuyCommand;
        private ICommand _showPayinTransactionDetailCommand;
        #endregion

        /// <summary>
        /// _inDashBoard starts as true, so the polling loop started here runs before the first
        /// ViewAppearing.
        /// </summary>
        public DashBoardViewModel()
        {
            // Allows one iOS avatar refresh in GetProfileData for this instance.
            ForiOSPic = true;
            // Fire-and-forget: the loop waits 30 seconds before its first silent refresh.
            StartPolling();
            // Reads the persisted choice so the touch ID state is right before the first
            // appearance.
            IsTouchIDEnabled = Mvx.IoCProvider.Resolve<IPersistData>().GetTouchIDLogin();
            Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.VisitedDashBoardEvent);
            // A correct PIN entered through the base class runs RediectForPinCorrectEvent, which
            // executes the demo mode command.
            PinCorrectEvent += RediectForPinCorrectEvent;
        }

        /// <summary>
        /// Every appearance refreshes the dashboard with the loader shown and rereads the stored
        /// touch ID setting.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Set before StartPolling, because the loop checks this flag first and would end at
            // once if it were false.
            InDashBoard = true;
            // A loop that ended while the dashboard was away starts again.
            StartPolling();
            // Shows the loader, unlike the silent refreshes started by the polling loop.
            GetDashboardData(true);
            IsTouchIDEnabled = Mvx.IoCProvider.Resolve<IPersistData>().GetTouchIDLogin();
            ShowTouchIDPop = false;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The counter is checked before it is incremented. Starting from 0 after logout, the
            // rating prompt can first appear on the fourth appearance.
            if (AppConstants.ShowRatingPopUp && AppConstants.DashBoardVisitCounter >= 3)
            {
                // FeedbackUsCommand comes from the base view model; the ?. skips it when it is
                // null.
                FeedbackUsCommand?.Execute(this);
            }
            // Reloads profile and KYC status on every appearance, which can also trigger the
            // automatic retry navigation at the end of GetProfileData.
            GetProfileData();
            // Incremented after the check, so the appearance that reaches 3 does not itself show
            // the prompt.
            AppConstants.DashBoardVisitCounter++;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // WaitAndExecute reads this before and after its wait, so the loop stops at its next
            // check.
            InDashBoard = false;
            // The countdown stops while away; the load on the next appearance starts it again.
            payoutTimer?.Stop();
        }

        /// <summary>
        /// This starts the 30-second polling loop unless it still runs. It is fire-and-forget,
        /// because the constructor cannot await it.
        /// </summary>
        private async void StartPolling()
        {
            // If the view reappears during a 30-second wait, the old loop is still running with
            // InDashBoard true again, so returning here avoids a second loop.
            if (_isPolling)
            {
                return;
            }
            _isPolling = true;
            await WaitAndExecute(30000);
            // Reached only after the loop has ended, which happens when InDashBoard is false at
            // the start of an iteration.
            _isPolling = false;
        }

        /// <summary>
        /// This is the silent refresh loop: wait, refresh without the loader, then call itself
        /// again. The check before the delay ends the loop once the dashboard is gone. The check
        /// after the delay skips a refresh for a view that disappeared during the wait. Because
        /// Task.Delay yields, the recursion does not grow the call stack synchronously.
        /// </summary>
        private async Task WaitAndExecute(int milisec)
        {
            if (InDashBoard)
            {
                // 30000 milliseconds, so silent refreshes come about every 30 seconds plus the
                // time the awaits take.
                await Task.Delay(milisec);
                if (InDashBoard)
                {
                    // GetDashboardData is async void and not awaited, so the next wait starts as
                    // soon as the refresh starts, not when it finishes.
                    GetDashboardData(false);
                }
                await WaitAndExecute(30000);
            }
        }
        #region Button Commands

        private void ProcessMoreCommand()
        {
            try
            {
                // The analytics event is sent before the tab flags change.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.OpenMoreEvent);
                MoreSelected = true;
                ProfileSelected = false;
                HomeSelected = false;
                // HidePinWindow from the base class closes the PIN window when switching to this
                // tab; the profile tab does not call it.
                HidePinWindow();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessProfileCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.OpenProfileEvent);
                ProfileSelected = true;
                // The profile tab reloads profile and KYC data each time it is selected, with the
                // loader shown.
                GetProfileData();
                HomeSelected = false;
                MoreSelected = false;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessHomeCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.OpenDashboardEvent);
                HomeSelected = true;
                ProfileSelected = false;
                MoreSelected = false;
                // Switching back home also closes the PIN window.
                HidePinWindow();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// Local state is cleared only on a 200 response. Setting IsFirstTime makes the next
        /// profile load replace the avatar. A null response shows no message.
        /// </summary>
        private async void ProcessLogOutCommand()
        {
            try
            {
                // On success the indicator is stopped only after navigation to the welcome screen
                // has completed.
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();

                // A null response skips both branches and only stops the indicator.
                BaseResponse outResponse = await DashboardService.ProcessToLogOut();
                if (outResponse?.Code == AppConstants.SuccessCode)
                {
                    AppStorageData.IsFirstTime = true;
                    // Resets the rating prompt state so the counter starts from zero for the next
                    // user.
                    AppConstants.ShowRatingPopUp = false;
                    AppConstants.DashBoardVisitCounter = 0;
                    // The login flag is cleared before the stored user data, so a dashboard
                    // refresh that runs meanwhile skips its fetch.
                    Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(false);
                    Mvx.IoCProvider.Resolve<IPersistData>().LogOutUser();
                    await NavigationService.Navigate<WelcomeViewModel>();
                }
                else if (outResponse != null)
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = outResponse.Message,
                        OkText = OKLabel,
                        OnAction = () =>
                        {
                            // The button is enabled again when the alert is dismissed.
                            ButtonEnabled = true;
                        }
                    });
                }
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// The internet check comes first so that no screen or link is opened offline. iOS shows an
        /// in-app screen, and other platforms pass the link to the view's OpenPDF callback.
        /// </summary>
        private async void ProcessTnCCommand()
        {
            if (!AppUtility.IsConnectedToInternet())
            {
                UserDialogs.Instance.Alert(new AlertConfig()
                {
                    Message = AppResources.Lbl_NoInternet,
                    OkText = OKLabel,
                    OnAction = () =>
                    {
                        ButtonEnabled = true;
                    }
                });
                return;
            }

            if (IsiOS)
            {
                // Awaited here, while the privacy and fees commands below start navigation without
                // awaiting it.
                await NavigationService.Navigate<TermsViewModel>();
            }
            else
            {
                // OpenPDF?.Invoke does nothing when the view has not set the callback.
                OpenPDF?.Invoke(AppConstants.TnCLink);
            }
        }

        private void ProcessPrivacyCommand()
        {
            if (!AppUtility.IsConnectedToInternet())
            {
                UserDialogs.Instance.Alert(new AlertConfig()
                {
                    Message = AppResources.Lbl_NoInternet,
                    OkText = OKLabel,
                    OnAction = () =>
                    {
                        ButtonEnabled = true;
                    }
                });
                return;
            }

            if (IsiOS)
            {
                // The navigation task is not awaited, so the method returns as soon as navigation
                // starts.
                NavigationService.Navigate<PrivacyPolicyViewModel>();
            }
            else
            {
                OpenPDF?.Invoke(AppConstants.PrivacyLink);
            }
        }

        private void ProcessFeesCommand()
        {
            if (!AppUtility.IsConnectedToInternet())
            {
                UserDialogs.Instance.Alert(new AlertConfig()
                {
                    Message = AppResources.Lbl_NoInternet,
                    OkText = OKLabel,
                    OnAction = () =>
                    {
                        ButtonEnabled = true;
                    }
                });
                return;
            }

            if (IsiOS)
            {
                NavigationService.Navigate<FeeScheduleViewModel>();
            }
            else
            {
                OpenPDF?.Invoke(AppConstants.FeesLink);
            }
        }

        private void ProcessImprintCommand()
        {
            // Opens without an internet check, unlike the terms, privacy and fees commands.
            NavigationService.Navigate<ImprintViewModel>();
        }

        private void ProcessAboutUsCommand()
        {
            NavigationService.Navigate<AboutUsViewModel>();
        }

        private void ProcessGetStartedCommand()
        {
            // The event is sent before the navigation parameters are set.
            Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.GetStartedEvent);
            // The shared parameter list is replaced before navigating, so it carries only the
            // current dashboard data.
            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
            {
                new Tuple<string, object>(AppConstants.NavigationParamKeys.DashBoardData, AppDashboardData)
            };
            // SetRuleViewModel reads the dashboard data from the parameter list set just above.
            NavigationService.Navigate<SetRuleViewModel>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called with true on each appearance and with false by the polling loop. It reads the
        /// dashboard, one history request and one bank payin request, then fills the bound strings,
        /// lists, flags and the payout countdown.
        /// </summary>
        private async void GetDashboardData(bool ShowLoader)
        {
            try
            {
                // A silent refresh leaves the indicator alone so background updates do not block
                // the screen.
                if (ShowLoader)
                {
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                }
                // When the stored login flag is false nothing is fetched and no displayed value
                // changes.
                if (Mvx.IoCProvider.Resolve<IPersistData>().GetIsUserLogin())
                {
                    DashboardResponse outResponse = await DashboardService.ProcessToGetDashboardData();
                    // A 401 ends the refresh without changing any displayed value.
                    if (outResponse?.Code == AppConstants.UnAuthorisedCode)
                    {
                        if (ShowLoader)
                        {
                            Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                        }
                        return;
                    }
                    // These links are copied to static properties on every refresh for use outside
                    // this view model.
                    MyStaticProperties.CoinMarketCapLink = outResponse.Data.CmcRefUrl;
                    MyStaticProperties.BancorLink = outResponse.Data.BancorUrl;
                    // The history and bank payin requests run one after the other, after the
                    // dashboard request.
                    UserTransactionResponse outUserHistoryResponse = await DashboardService.ProcessToGetUserHistory(1, 1);
                    UserTransactionResponse outBankPayinResponse = await DashboardService.ProcessToGetBankPayin(1, 5);

                    // A non-empty history shows the latest transaction and hides the wallet
                    // prompt. An empty list shows the prompt. A null response leaves the previous
                    // state as it was.
                    if (outUserHistoryResponse?.Data != null && outUserHistoryResponse.Data.Count > 0)
                    {
                        // Set before the loop so that anything reading the shared symbol during
                        // formatting sees this refresh's value.
                        BaseViewModel.CurrencySymbol = outResponse.Data.CurrencySymbol;
                        // A new collection built from the response list; the loop below edits
                        // these items before the collection is published.
                        ObservableCollection<UserTransaction> TempUserHistory = new ObservableCollection<UserTransaction>(outUserHistoryResponse.Data);
                        foreach (UserTransaction historyData in TempUserHistory)
                        {
                            // The currency gets a leading space so it can be appended straight
                            // after a number.
                            string currency = " " + GetCurrency(historyData.CurrencyCode);
                            // The total and the currency text are joined, so a total of 100 gives
                            // "100" followed by the space and whatever GetCurrency returns for the
                            // code.
                            historyData.SelectedAmountValue = historyData.TotalAmount + currency;
                            // CryptoValue goes inside the parentheses using its default string
                            // form.
                            historyData.BTCAmount = string.Format(BTCFormat, historyData.CryptoValue);
                            // CreatedAt is converted to device local time before formatting as
                            // day, month, year and 24-hour time.
                            historyData.DisplayTimestamp = historyData.CreatedAt.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
                            // These overwrite the server fields in place with display text. The
                            // items are new objects from this response, so each refresh formats
                            // them only once. For example, a rate of 30000 becomes "1 BTC = 30000"
                            // plus the currency.
                            historyData.CryptoExchangeRate = "1 BTC = " + historyData.CryptoExchangeRate + currency;
                            historyData.TotalFees = "Fees: " + historyData.TotalFees + currency;
                            // The type is matched by lower-case substring. "payin" is tested
                            // before "payout", and anything else is treated as a bonus. The same
                            // rule picks the icon below.
                            if (historyData.Type.ToLower().Contains("payin"))
                            {
                                if (IsiOS)
                                {
                                    // iOS gets the full "1 SVD = x €" text. Android gets only the
                                    // part from " = " onward.
                                    historyData.SvdExchangeRate = "1 SVD = " + historyData.PayinTransaction.SvdExchangeRate + " €";
                                }
                                else
                                {
                                    historyData.SvdExchangeRate = " = " + historyData.PayinTransaction.SvdExchangeRate + " €";
                                }
                                // Shown as the row label; the payout branch below uses "Payout"
                                // and the rest use "Bonus".
                                historyData.DisplayType = "Pay in";
                            }
                            else if (historyData.Type.ToLower().Contains("payout"))
                            {
                                // A type containing both "payin" and "payout" is already taken by
                                // the payin branch above.
                                historyData.DisplayType = "Payout";
                                if (IsiOS)
                                {
                                    historyData.SvdExchangeRate = "1 SVD = " + historyData.PayoutTransaction.SvdExchangeRate + " €";
                                }
                                else
                                {
                                    historyData.SvdExchangeRate = " = " + historyData.PayoutTransaction.SvdExchangeRate + " €";
                                }
                            }
                            else
                            {
                                // Bonus rows keep the server SvdExchangeRate unchanged, because
                                // only the payin and payout branches overwrite it.
                                historyData.DisplayType = "Bonus";
                            }

                            if (!IsiOS)
                            {
                                if (historyData.Type.ToLower().Contains("payin"))
                                {
                                    // Android images are referenced with the "res:" prefix. iOS
                                    // uses bare asset names.
                                    historyData.ImageType = "res:trans_pay_in";
                                }
                                else if (historyData.Type.ToLower().Contains("payout"))
                                {
                                    historyData.ImageType = "res:trans_pay_out";
                                }
                                else
                                {
                                    historyData.ImageType = "res:bonus";
                                }
                            }
                            else
                            {
                                if (historyData.Type.ToLower().Contains("payin"))
                                {
                                    historyData.ImageType = "TransPayIn";
                                }
                                else if (historyData.Type.ToLower().Contains("payout"))
                                {
                                    historyData.ImageType = "TransPayout";
                                }
                                else
                                {
                                    historyData.ImageType = "bonus";
                                }
                            }
                            // Each row carries SVDCommand so its cell can bind to it.
                            historyData.ShowSVDCommand = SVDCommand;
                        }
                        // Assigned only after every item is formatted, so the view never shows
                        // half-formatted rows.
                        UserHistory = TempUserHistory;
                        ShowHistory = true;
                        // History and wallet prompt are shown as opposites.
                        ShowWallet = false;
                    }
                    else if (outUserHistoryResponse != null)
                    {
                        // An empty collection rather than null, so bound lists show no rows
                        // instead of keeping the old ones.
                        UserHistory = new ObservableCollection<UserTransaction>();
                        ShowWallet = true;
                        ShowHistory = false;
                    }
                    if (outBankPayinResponse?.Data != null && outBankPayinResponse.Data.Count > 0)
                    {
                        // Set again here because the bank payin list can have items when the
                        // history list is empty.
                        BaseViewModel.CurrencySymbol = outResponse.Data.CurrencySymbol;
                        ObservableCollection<UserTransaction> TempBankPayinHistory = new ObservableCollection<UserTransaction>(outBankPayinResponse.Data);
                        foreach (UserTransaction historyData in TempBankPayinHistory)
                        {
                            // Uses the same leading-space currency text as the history rows.
                            string currency = " " + GetCurrency(historyData.CurrencyCode);
                            // Bank payins are shown as still processing. For example, an amount of
                            // 100 shows as "Processing 100" plus the currency.
                            historyData.SelectedAmountValue = "Processing " + historyData.TotalAmount + currency;
                        }
                        // Published after formatting, as with the history list.
                        BankPayinHistory = TempBankPayinHistory;
                        // Only a response with items replaces the transfer details; an empty one
                        // leaves the earlier details in place.
                        BankTranferData = outBankPayinResponse.BtfrData;
                        ShowBankPayinHistory = true;
                    }
                    else if (outBankPayinResponse != null)
                    {
                        BankPayinHistory = new ObservableCollection<UserTransaction>();
                        // The bank transfer details from an earlier refresh are not cleared here.
                        ShowBankPayinHistory = false;
                    }
                    if (outResponse?.Data != null)
                    {
                        // Assigned before the derived strings, so the raw data and the display
                        // values come from the same response.
                        AppDashboardData = outResponse.Data;
                        // For example, a value of "1234.56", a pending amount of "50" and "€" give
                        // "1234.56 €" and "50 € pending".
                        TotalAmount = outResponse.Data.CryptoExchangeValue + " " + outResponse.Data.CurrencySymbol;
                        // The crypto balance inside parentheses, in the same format as the history
                        // rows.
                        BTCAmount = string.Format(BTCFormat, outResponse.Data.CryptoBalance);
                        PendingAmount = outResponse.Data.TotalPendingAmount + " " + outResponse.Data.CurrencySymbol + " pending";
                        // CurrencySymbol is static on BaseViewModel, so this value is shared with
                        // every other view model.
                        BaseViewModel.CurrencySymbol = outResponse.Data.CurrencySymbol;
                        // For example, a tweet amount of 10 gives the rule text ending "\n10 € to
                        // Bitcoin.". A null amount leaves only the symbol.
                        DisplayRule = string.Format(SetValueFormat, outResponse.Data.TweetAmount?.ToString() + " " + BaseViewModel.CurrencySymbol);
                        // The amounts arrive as strings and are parsed with the culture from
                        // AppConstants, not the device culture. The same server text therefore
                        // gives the same number on every device. For example, "12.5" stays 12.5 on
                        // a comma-decimal phone.
                        AppStorageData.MinPayoutAmount = Convert.ToDouble(outResponse.Data.MinPayoutAmount, AppConstants.EngCulture());
                        // Stored as received, without any check.
                        AppStorageData.SUPPORTEMAIL = outResponse.Data.SUPPORTEMAIL;
                        // Parsed with the same culture as the minimum payout amount above.
                        AppStorageData.MinPayinAmount = Convert.ToDouble(outResponse.Data.MinPayinAmount, AppConstants.EngCulture());
                        // ToUniversalTime treats a Local or Unspecified value as device local time
                        // and leaves a Utc value unchanged.
                        DateTime OldestPayoutDateTime = outResponse.Data.OldestPayoutTimer.ToUniversalTime();
                        // Both ends are taken in UTC, so the device time zone cancels out. For
                        // example, a payout time of 14:00:00 UTC read at 12:30:15 UTC gives
                        // 01:29:45. The hours count the days too, so 26 hours reads as 26:00:00.
                        duration = OldestPayoutDateTime - DateTime.Now.ToUniversalTime();
                        // OldestPayoutTimer gets the remaining time once per refresh; only the
                        // payout labels change on each tick.
                        OldestPayoutTimer = AppUtility.ShowTime(duration);
                        // This method runs on every 30-second refresh. Stopping the previous
                        // countdown first keeps only one timer ticking. Otherwise each timer left
                        // running would subtract its own second per tick from the same
                        // previousDuration.
                        payoutTimer?.Stop();
                        // A locked payout shows the countdown button and starts the one-second
                        // timer. An unlocked payout shows the plain PAY OUT label.
                        if (!outResponse.Data.EnablingPayoutButton)
                        {
                            EnablingPayoutWithTimeButton = true;
                            EnablingPayoutButton = false;
                            // A fresh timer per locked refresh; the previous one was stopped just
                            // above.
                            payoutTimer = new Timer();
                            // One-second interval; the timer keeps firing until it is stopped,
                            // because its default AutoReset is true.
                            payoutTimer.Interval = 1000;
                            payoutTimer.Elapsed += PayoutTimer_Elapsed;
                            // Started before previousDuration is seeded, but the first tick comes
                            // a second later, after the seed below.
                            payoutTimer.Start();
                            // Each refresh reseeds the countdown from the server time, so drift
                            // from the one-second ticks never lasts past the next refresh.
                            previousDuration = duration;
                            // iOS binds the countdown text as three separate labels. Android binds
                            // one string, for example "PAY OUT available in 01:29:45 h".
                            if (IsiOS)
                            {
                                LblAvailableIn = "PAY OUT available in ";
                                LblTimeStamp = AppUtility.ShowTime(duration);
                                LblH = "h";
                                // Emptied so the iOS view shows only the three countdown parts.
                                LblPayout = "";
                            }
                            else
                            {
                                // For example, a duration of 00:05:00 gives "PAY OUT available in
                                // 00:05:00 h" before the first tick.
                                LblPayout = "PAY OUT available in " + AppUtility.ShowTime(duration) + " h";
                            }
                            
                        }
                        else
                        {
                            // ButtonEnabled is set to true only in the open-payout branch.
                            ButtonEnabled = true;
                            EnablingPayoutButton = true;
                            EnablingPayoutWithTimeButton = false;
                            // The same label on both platforms once payout is open; the iOS
                            // countdown parts keep their last values.
                            LblPayout = "PAY OUT";
                        }
                        // The SVD balance is rounded to two places before display. For example,
                        // "12.3456" shows as 12.35. A zero or negative balance hides the SVD
                        // block.
                        double svdExchage = Math.Round(Convert.ToDouble(outResponse.Data.SvdBalance, AppConstants.EngCulture()), 2);
                        // A balance that rounds to 0.00, such as 0.004, also hides the block.
                        if (svdExchage > 0)
                        {
                            SVDExchangeValue = string.Format(SVDExchangeValueFormat, svdExchage);
                            // Parsed with the fixed culture and rounded to two places, like the
                            // balance.
                            double allowedEuroToBtcPotential = Math.Round(Convert.ToDouble(outResponse.Data.AllowedEuroToBtcUsingSvd, AppConstants.EngCulture()), 2);
                            // For example, an SVD balance of "40.5" with an allowed value of "81"
                            // and "€" gives "40.5 SVD" and "(sufficient to exchange 81 € into BTC)
                            // ".
                            SVDExchangeDesc = string.Format(SVDExchangeDescFormat, allowedEuroToBtcPotential + " " + outResponse.Data.CurrencySymbol);
                            // Shown only after both strings are set.
                            ShowSVDBalance = true;
                        }
                        else
                        {
                            // The value and description strings from an earlier refresh are kept
                            // but hidden.
                            ShowSVDBalance = false;
                        }
                    }
                    // The two flags are always set as opposites. Code 445 selects the IsForRuleSet
                    // state, and any other code selects NotForRuleSet.
                    if (outResponse.Code == AppConstants.IsForRule)
                    {
                        // IsForRuleSet and NotForRuleSet change together on every refresh that
                        // gets a response.
                        IsForRuleSet = true;
                        NotForRuleSet = false;
                    }
                    else if (outResponse != null)
                    {
                        IsForRuleSet = false;
                        NotForRuleSet = true;
                    }
                    // The tweet-of-the-day link is taken only once per view-model instance. Later
                    // refreshes neither replace it nor call ShowTweetOfTheDayLink again.
                    if (!string.IsNullOrEmpty(outResponse?.Data.CustomFeedUrl.ToString()) && string.IsNullOrEmpty(TweetOfTheDayLink))
                    {
                        // Converted to a string again before it is stored; later refreshes skip
                        // this because the link is no longer empty.
                        TweetOfTheDayLink = outResponse?.Data.CustomFeedUrl.ToString();
                        // Invoked only here, so the view is told about the link once per instance.
                        ShowTweetOfTheDayLink?.Invoke(TweetOfTheDayLink);
                    }
                    if (ShowLoader)
                    {
                        // Stopped only if this call showed it; a silent refresh leaves the
                        // indicator alone.
                        Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    }
                }
            }
            catch (Exception ex)
            {
                // In the catch the indicator is stopped whether or not this call showed it, and
                // the error is logged, not rethrown.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, once a second while the
        /// payout button is locked. The label shows previousDuration minus one second, and that
        /// same value is then stored. A countdown seeded at 01:29:45 therefore shows 01:29:44 on
        /// its first tick.
        /// </summary>
        private void PayoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (IsiOS)
            {
                // The property change is raised from the timer's thread-pool thread, not the UI
                // thread.
                LblTimeStamp = AppUtility.ShowTime(previousDuration.Subtract(new TimeSpan(0, 0, 1)));
            }
            else
            {
                LblPayout = "PAY OUT available in " + AppUtility.ShowTime(previousDuration.Subtract(new TimeSpan(0, 0, 1))) + " h";
            }
            // The next refresh with data stops this timer and, if payout is still locked, starts a
            // new one from the server time.
            previousDuration = previousDuration.Subtract(new TimeSpan(0, 0, 1));
        }

        /// <summary>
        /// Profile and KYC status are fetched one after the other. The merged profile is persisted
        /// as JSON before the avatar is loaded.
        /// </summary>
        private async void GetProfileData()
        {
            try
            {
                // Shown for the whole profile and KYC sequence, including the avatar fetch;
                // stopped before the retry check at the end.
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();

                // The KYC request starts only after the profile request completes.
                ProfileResponse outResponse = await DashboardService.ProcessToGetProfileData();
                KYCStatusResponse KYCResponse = await DashboardService.ProcessToGetKYCStatus();
                if (outResponse != null)
                {
                    // A null result skips persisting, the avatar load and the change-password
                    // flag. The SVD balance below still comes from the raw response.
                    UserData LatestData = GenerateUserData(outResponse.UserData, CurrentUser);
                    if (LatestData != null)
                    {
                        // The merged user is stored as a JSON string, replacing the previously
                        // stored user.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(LatestData));

                        // The avatar is fetched only when the merged user has a picture reference.
                        if (!string.IsNullOrEmpty(LatestData.ProfilePic))
                        {
                            // Requests the avatar document, whose URL is compared with the cached
                            // one below.
                            GetDocumentResponse outImageData = await CommonService.ProcessToGetImage(AppConstants.DocumentType.Avatar);
                            // An empty or missing URL skips every avatar update, including the
                            // image flags.
                            if (!string.IsNullOrEmpty(outImageData?.Data?.Url?.ToString()))
                            {
                                if (IsiOS)
                                {
                                    // Only iOS reloads the cached URL from storage here. On other
                                    // platforms UserProfileImage holds whatever this instance last
                                    // set.
                                    UserProfileImage = Mvx.IoCProvider.Resolve<IPersistData>().GetProfileImage();
                                }
                                // A cached URL that differs from the server URL means the picture
                                // changed. The new URL is always persisted. The bound image is
                                // replaced only when IsFirstTime is set, which happens after
                                // logout or an iOS upload. Otherwise iOS refreshes the view once
                                // per view-model lifetime, guarded by ForiOSPic.
                                if (!string.IsNullOrEmpty(UserProfileImage) && UserProfileImage != outImageData.Data.Url.ToString())
                                {
                                    // The new URL is persisted before deciding whether to redraw.
                                    Mvx.IoCProvider.Resolve<IPersistData>().SetProfileImage(outImageData?.Data?.Url.ToString());
                                    if (AppStorageData.IsFirstTime)
                                    {
                                        // The bound image takes the new URL and IsFirstTime is
                                        // cleared, so later loads without a new logout or upload
                                        // do not replace it this way.
                                        UserProfileImage = outImageData.Data.Url.ToString();
                                        AppStorageData.IsFirstTime = false;
                                        SetProfilePic?.Invoke();
                                    }
                                    else
                                    {
                                        if (IsiOS && ForiOSPic)
                                        {
                                            // Redraws with the old bound value, because
                                            // UserProfileImage is not changed in this branch.
                                            SetProfilePic?.Invoke();
                                            ForiOSPic = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when the cached URL is empty or equals the server
                                    // URL; on a first load the empty cache leads here and sets the
                                    // picture.
                                    Mvx.IoCProvider.Resolve<IPersistData>().SetProfileImage(outImageData?.Data?.Url.ToString());
                                    UserProfileImage = outImageData.Data.Url.ToString();
                                    AppStorageData.IsFirstTime = false;
                                    SetProfilePic?.Invoke();
                                }
                                // Android refreshes the picture on every profile load, whichever
                                // branch above ran.
                                if (!IsiOS)
                                {
                                    // On Android the else branch above has already invoked
                                    // SetProfilePic, so this makes a second call in the same load.
                                    SetProfilePic?.Invoke();
                                }
                                // Switches the view from the add-photo placeholder to the profile
                                // image.
                                IsProfileImage = true;
                                IsAddPhotoImage = false;
                            }
                        }

                        // Only users whose ProviderType is "app" see the change-password option.
                        if (LatestData.ProviderType == "app")
                        {
                            // Any other provider type, including null, hides the option.
                            ShowChangePassword = true;
                        }
                        else
                        {
                            ShowChangePassword = false;
                        }
                    }

                    // The SVD balance is shown only when the profile carries a non-empty value.
                    if (!string.IsNullOrEmpty(outResponse.UserData.SVDBalance))
                    {
                        SVDBalanceEnabled = true;
                        // Stored as the raw string from the profile, without parsing or rounding.
                        SVDBalance = outResponse.UserData.SVDBalance;
                    }
                    else
                    {
                        SVDBalanceEnabled = false;
                    }
                }

                // A null response or missing data skips the whole status block, leaving the
                // message, colour and demo state as they were.
                if (KYCResponse != null  && KYCResponse.Data != null)
                {
                    // The server comment replaces the message only when it is non-empty. Otherwise
                    // the default text or the last comment stays.
                    if (!string.IsNullOrEmpty(KYCResponse.Data.KycComment))
                    {
                        VerificationMessage = KYCResponse.Data.KycComment;
                    }

                    // Statuses are compared in lower case, so the server's casing does not matter.
                    // Only "completed" takes demo mode from the server. Every other status forces
                    // IsForDemoMode to true. The verify button is enabled only for no, retry and
                    // init.
                    if (KYCResponse.Data.KycStatus.ToLower() == "completed")
                    {
                        // Completed disables the verify button and uses the server value for
                        // IsForDemoMode.
                        VerifyEnabled = false;
                        VerificationMessageColor = "Green";
                        IsForDemoMode = KYCResponse.Data.DemoMode;
                        DemoModeEnabled = true;
                    }
                    else if(KYCResponse.Data.KycStatus.ToLower() == "pending")
                    {
                        // Pending keeps the button disabled and forces demo mode, as every
                        // non-completed status does.
                        VerifyEnabled = false;
                        VerificationMessageColor = "Yellow";
                        IsForDemoMode = true;
                        DemoModeEnabled = false;
                        // Only the pending branch reports KYC completion. It relies on the
                        // KycCompleted flag in the same response.
                        await ChecKYCEvent(KYCResponse);
                    }
                    else if (KYCResponse.Data.KycStatus.ToLower() == "no" || KYCResponse.Data.KycStatus.ToLower() == "retry" || KYCResponse.Data.KycStatus.ToLower() == "init")
                    {
                        // No, retry and init are the only statuses that enable the verify button.
                        VerifyEnabled = true;
                        VerificationMessageColor = "Red";
                        IsForDemoMode = true;
                        DemoModeEnabled = false;
                    }
                    else if (KYCResponse.Data.KycStatus.ToLower() == "declined")
                    {
                        // Declined is the only non-completed status that sets DemoModeEnabled to
                        // true.
                        VerifyEnabled = false;
                        VerificationMessageColor = "Red";
                        IsForDemoMode = true;
                        DemoModeEnabled = true;
                    }
                    else
                    {
                        // Any status not listed above, such as an unknown value, gets the
                        // disabled, red, forced-demo state.
                        VerifyEnabled = false;
                        VerificationMessageColor = "Red";
                        IsForDemoMode = true;
                        DemoModeEnabled = false;
                    }
                }
                // Assigned even when the response is null, so KYCStatus mirrors the latest fetch.
                KYCStatus = KYCResponse;


                // Stopped before the retry navigation below, so the loader does not stay over the
                // next screen.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();

                // A retry status opens the verification screen by itself on every profile load,
                // unless BaseViewModel.IsDoneForRetry is set.
                if (KYCResponse.Data?.KycStatus.ToLower() == "retry")
                {
                    if (!BaseViewModel.IsDoneForRetry)
                    {
                        // Runs the same command as the verification button, which opens the helper
                        // screen with IsFromDashBoard set to true.
                        VerificationStatusCommand?.Execute(this);
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch stops the indicator and logs, so a failure anywhere leaves the
                // remaining bound values as they were.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// This records KYC completion with the server once. It checks the server's event list
        /// first, so repeated dashboard loads do not record it again. The Firebase event is logged
        /// only after the server accepted the record.
        /// </summary>
        private async Task ChecKYCEvent(KYCStatusResponse kYCStatusResponse)
        {
            try
            {
                // When the response does not mark KYC as completed, no event request is made.
                if (kYCStatusResponse.Data.KycCompleted)
                {
                    EventListResponse outEventListResponse = await EventService.ProcessToGetEventList();
                    // Records only when the server's event list exists and does not yet show the
                    // KYC completion.
                    if (outEventListResponse != null && outEventListResponse.Data != null && !outEventListResponse.Data.KycCompleted)
                    {
                        // The event is sent with a null second argument.
                        BaseResponse outSetEventResponse = await EventService.ProcessToSetEvent(FirebasePanelEvent.KYCCompleted, null);
                        if (outSetEventResponse != null && outSetEventResponse.Success)
                        {
                            // Logged only when the record call reports success.
                            Mvx.IoCProvider.Resolve<IFirebaseAnalytics>().PrintFirebaseAnalytics(FirebasePanelEvent.KYCCompleted, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors stop the loader and are logged; the caller's pending-status block goes on
                // normally.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }
        
        /// <summary>
        /// This merges the profile fields from the server into the stored user. A field is
        /// overwritten only when the server sends a non-empty or non-null value, so blanks never
        /// erase stored data. There are two exceptions: CurrencyCode falls back to "EUR", and
        /// KycRemark becomes "" when missing. UserDetail is the same reference as currentUser, so
        /// the caller's object is changed too. The method returns null when either input is null or
        /// anything throws.
        /// </summary>
        private UserData GenerateUserData(UserData apiData, UserData currentUser)
        {
            try
            {
                // Not a copy: every assignment below changes the caller's CurrentUser object.
                UserData UserDetail = currentUser;
                if (apiData != null && currentUser != null)
                {
                    if (!string.IsNullOrEmpty(apiData.Firstname))
                    {
                        UserDetail.Firstname = apiData.Firstname;
                    }
                    if (!string.IsNullOrEmpty(apiData.Lastname))
                    {
                        UserDetail.Lastname = apiData.Lastname;
                    }
                    // Dob, Country, Nationality and AddressProofs are checked only for null, so
                    // any non-null value overwrites the stored one.
                    if (apiData.Dob != null)
                    {
                        UserDetail.Dob = apiData.Dob;
                    }
                    if (apiData.Country != null)
                    {
                        UserDetail.Country = apiData.Country;
                    }
                    if (apiData.Nationality != null)
                    {
                        UserDetail.Nationality = apiData.Nationality;
                    }
                    if (!string.IsNullOrEmpty(apiData.ProfilePic))
                    {
                        UserDetail.ProfilePic = apiData.ProfilePic;
                    }
                    if (apiData.AddressProofs != null)
                    {
                        UserDetail.AddressProofs = apiData.AddressProofs;
                    }
                    if (!string.IsNullOrEmpty(apiData.KycAdminStatus))
                    {
                        UserDetail.KycAdminStatus = apiData.KycAdminStatus;
                    }
                    if (!string.IsNullOrEmpty(apiData.CurrencyCode))
                    {
                        UserDetail.CurrencyCode = apiData.CurrencyCode;
                    }
                    else
                    {
                        // For example, a missing or empty currency code stores "EUR" even when the
                        // user had another code stored.
                        UserDetail.CurrencyCode = "EUR";
                    }
                    if (!string.IsNullOrEmpty(apiData.KycRemark))
                    {
                        UserDetail.KycRemark = apiData.KycRemark;
                    }
                    else
                    {
                        // A missing remark clears the stored remark instead of keeping it.
                        UserDetail.KycRemark = "";
                    }
                    return UserDetail;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Stops the loader on failure even though this method never shows it.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
                return null;
            }
        }

        private void ProcessConvertAmmountCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.ConvertPendingAmountEvent);
                // Replaces the shared parameter list with a single InstantPayment entry whose
                // value is 0.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.InstantPayment, 0)
                };
                // Navigation is not awaited, so the try block covers only starting it.
                NavigationService.Navigate<FundingSummaryViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// KYC status is fetched again here rather than read from the last profile load. Only
        /// "completed" reaches the payout screen. Any other status, including a failed fetch, goes
        /// to the helper screen.
        /// </summary>
        private async void ProcessPayoutCommand()
        {
            try
            {
                // Overwrites the value from the last profile load with this fresh result,
                // including null.
                KYCStatus = await DashboardService.ProcessToGetKYCStatus();
                // The null-conditional chain makes a null response, null data or null status all
                // take the helper branch.
                if (KYCStatus?.Data?.KycStatus?.ToLower() == "completed")
                {
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object> (AppConstants.NavigationParamKeys.IsForWalletTransfer, AppDashboardData?.AllowWalletTransfer ?? false)
                    };
                    await NavigationService.Navigate<PayoutViewModel>();
                }
                else
                {
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.IsFromDashBoard, false)
                    };
                    await NavigationService.Navigate<PayoutHelperViewModel>();
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessVerificationStatusCommand()
        {
            try
            {
                // The same helper screen as the payout fallback, but with IsFromDashBoard set to
                // true.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.IsFromDashBoard, true)
                };
                NavigationService.Navigate<PayoutHelperViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessPendingAmountCommand()
        {
            try
            {
                // The event is sent before navigation starts.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.PendingEvent);
                NavigationService.Navigate<PendingAmountViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// This is fire-and-forget. The awaiter is discarded, so the caller is not blocked, and
        /// errors are handled inside.
        /// </summary>
        private void ProcessUploadProfileCommand()
        {
            ProcessUploadProfileBytesCommand().GetAwaiter();
        }

        private async Task ProcessUploadProfileBytesCommand()
        {
            try
            {
                // Shown before the upload and stopped after either result.
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();

                // UserPicBytes must be set by the view before this command runs. The bytes are
                // sent as a ".png" avatar.
                BaseResponse outResponse = await CommonService.ProcessToUploadImageData(UserPicBytes, AppConstants.DocumentType.Avatar, null, ".png");
                // Only a 200 code counts as success; any other non-null response shows its
                // message.
                if (outResponse != null && outResponse.Code == AppConstants.SuccessCode)
                {
                    IsProfileImage = true;
                    IsAddPhotoImage = false;
                    if (IsiOS)
                    {
                        // On iOS the profile is reloaded with IsFirstTime set, so the new server
                        // URL replaces the cached picture.
                        AppStorageData.IsFirstTime = true;
                        // Not awaited, because GetProfileData is async void; it shows its own
                        // loader.
                        GetProfileData();
                    }
                }
                else if (outResponse != null)
                {
                    // The alert shows the server message with an empty title.
                    UserDialogs.Instance.Alert(outResponse.Message, "", OKLabel);
                }
                // Reached on success, on an error response and on a null response.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// This closes both popups and lets the view reset its switch and popup.
        /// </summary>
        private void ProcessCancelAlertCommand()
        {
            ShowAlertBox = false;
            ShowTouchIDPop = false;
            ShowDefaultSwitch?.Invoke();
            ReloadPopUp?.Invoke();
        }

        private void ProcessCloseImagePickerCommand()
        {
            // Closes both popups without the view callbacks that the cancel command invokes.
            ShowAlertBox = false;
            ShowTouchIDPop = false;
        }

        private void ProcessUserPicCommand()
        {
            // Opens the picture source popup and lets the view rebuild it.
            ShowAlertBox = true;
            ReloadPopUp?.Invoke();
        }

        private void ProcessTakePhotoCommand()
        {
            try
            {
                ShowAlertBox = false;
                // Any exception thrown by the view callback is shown to the user instead of being
                // logged.
                TakePhoto?.Invoke();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message, null, "Ok");
            }
        }

        private void ProcessChooseFromLibCommand()
        {
            ShowAlertBox = false;
            // Hides the popup before the view opens the library.
            ChooseFromLib?.Invoke();

        }

        private void ProcessPersonalDetailCommand()
        {
            try
            {
                // The personal detail screen reads IsFromDashBoard true from the shared list.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.IsFromDashBoard, true)
                };
                NavigationService.Navigate<PersonalDetailViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessChangePasswordCommand()
        {
            try
            {
                // Navigation is not awaited, so ButtonEnabled goes back to true right after
                // navigation starts.
                ButtonEnabled = false;
                NavigationService.Navigate<ChangePasswordViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessChangeCurrencyCommand()
        {
            try
            {
                ButtonEnabled = false;
                NavigationService.Navigate<ChangeCurrencyViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }
        
        private void ProcessTransactionsCommand()
        {
            try
            {
                // The event is sent before the button is disabled and navigation starts.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.LastTransactionEvent);
                ButtonEnabled = false;
                NavigationService.Navigate<TransactionListViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessContactUsCommand()
        {
            try
            {
                ButtonEnabled = false;
                NavigationService.Navigate<ContactUsViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessSVDBalanceCommand()
        {
            try
            {
                // Passes the SVD balance string from the last profile load.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.SVDBalance, SVDBalance)
                };
                ButtonEnabled = false;
                NavigationService.Navigate<SVDBalanceViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void ProcessLogInWithTouchIDCommand()
        {
            // True tells the view this call comes from the login command rather than from a touch
            // ID choice.
            InvokeTouchIDProcess?.Invoke(true);
        }

        /// <summary>
        /// The choice is persisted before the view callback runs. The callback gets false, while
        /// the login command passes true.
        /// </summary>
        private void ProcessTouchIDCommand()
        {
            Mvx.IoCProvider.Resolve<IPersistData>().SetTouchIDLogin(true);
            IsTouchIDEnabled = true;
            ShowTouchIDPop = false;
            InvokeTouchIDProcess?.Invoke(false);
        }

        private void ProcessContinueWithPinCommand()
        {
            // Persists the PIN choice before updating the bound flags and telling the view.
            Mvx.IoCProvider.Resolve<IPersistData>().SetTouchIDLogin(false);
            IsTouchIDEnabled = false;
            ShowTouchIDPop = false;
            InvokeTouchIDProcess?.Invoke(false);
        }

        /// <summary>
        /// iOS hands the link to the view's ClearCache callback. Other platforms open it in the
        /// system browser through Xamarin.Essentials.
        /// </summary>
        private async void ProcessTweetOfTheDayCommand()
        {
            try
            {
                // The event is sent before the platform check, so both branches record it.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.TrumpBitOfTheDayEvent);
                if (IsiOS)
                {
                    ClearCache?.Invoke(TweetOfTheDayLink);
                }
                else
                {
                    // Opened with the default launch mode; an error is caught and logged below.
                    await Browser.OpenAsync(TweetOfTheDayLink);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// Every row opens the full transaction list.
        /// </summary>
        private void ProcessSelectUserHistoryCommand(UserTransaction selectetHistory)
        {
            try
            {
                // The selected row is not used; ButtonEnabled is reset right after navigation
                // starts because it is not awaited.
                ButtonEnabled = false;
                NavigationService.Navigate<TransactionListViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private async void ProcessInstantBuyCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.BitcoinInstantPayEvent);
                ButtonEnabled = false;
                // Awaited, so ButtonEnabled stays false until the navigation task completes.
                await NavigationService.Navigate<InstantBuyViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        private void RediectForPinCorrectEvent()
        {
            try
            {
                // CallDemoModeCommand is executed only when it is set.
                CallDemoModeCommand?.Execute(this);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }

        /// <summary>
        /// The transfer details come from BankTranferData of the latest refresh. The payin's own
        /// code is used as the reference.
        /// </summary>
        private void ProcessPayinTransactionDetailCommand(UserTransaction selectedPayin)
        {
            try
            {
                // DisplayAmount is the row text formatted during refresh; for bank payin rows it
                // starts with "Processing ".
                PaymentURLData paymentData = new PaymentURLData
                {
                    DisplayAmount = selectedPayin.SelectedAmountValue,
                    Beneficiary = BankTranferData.Beneficiary,
                    IBAN = BankTranferData.Iban,
                    BIC = BankTranferData.Bic,
                    ReferenceNumber = selectedPayin.PayinTransaction.Code,
                    PageTitle = "Bitcoin Instant Buy"
                };
                // Replaces the shared list with only the payment data.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.PaymentBankData, paymentData)
                };
                NavigationService.Navigate<PaymentBankTransferViewModel>();

            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }
        #endregion
    }
}
