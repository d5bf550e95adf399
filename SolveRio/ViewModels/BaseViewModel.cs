/*
 * Shared base for the app's view models, holding state and commands that every screen can bind to.
 * The constructor restores the signed-in user and the saved PIN list from storage, starts a
 * background KYC status fetch, and subscribes to login messages once app-wide. A later
 * LoginMessage removes the user's PIN entry, logs out and returns to the welcome screen. The class
 * also loads country lists, merges refreshed profile data, decides when the rate-us popup is due
 * from a saved timestamp, and toggles demo mode after the view verifies the user. Static members
 * such as NavigationService and CurrencySymbol are shared by every instance.
 */
#region NameSpaces

using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveRio.Helper.HelperInterface;
using SolveRio.Message;
using SolveRio.Models;
using SolveRio.Models.ApiResponse.Dashboard;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Models.PinData;
using SolveRio.Properties;
using SolveRio.Services.Dashboard;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.KYC;
using SolveRio.ViewModels.Registration;
using Xamarin.Essentials;
using IMvxNavigationService = MvvmCross.Navigation.IMvxNavigationService;

#endregion NameSpaces

namespace SolveRio.ViewModels
{
    /// <summary>
    /// Class to take care of Common initialization stuff for all ViewModels
    /// </summary>
    public class BaseViewModel : MvxViewModel 
    {
        #region Constructor

        /// <summary>
        /// This is shared by all view models and set by GetUpdatedProfileData from the merged
        /// currency code.
        /// </summary>
        public static string CurrencySymbol;
        public static bool IsDoneForRetry = false;
        public static CultureInfo EngCulture = AppConstants.EngCulture();
        private MvxSubscriptionToken _msgLogin;
        private bool _buttonEnabled = true;
        /// <summary>
        /// This static initializer resolves the service when the type is first used, so navigation
        /// must already be registered before any view model type is touched.
        /// </summary>
        public static IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        /// <summary>
        /// The view sets these. ProcessDemoModeCommand invokes one of them to ask for verification,
        /// and if neither was set the null-conditional calls do nothing.
        /// </summary>
        public Action VerifyWithBiometric;
        public Action VerifyWithPIN;
        /// <summary>
        /// It starts true, so a new instance treats demo mode as on until told otherwise.
        /// </summary>
        private bool _isForDemoMode = true;
        private bool _showRateUsPopUp;
        private bool _demoModeEnabled;
        private bool _showVerifyWithPIN;
        /// <summary>
        /// These bindable copies start from the static links. The link commands open the static
        /// values, so setting these fields does not change what opens.
        /// </summary>
        private string _bancorLink = MyStaticProperties.BancorLink;
        private string _coinMarketCapLink = MyStaticProperties.CoinMarketCapLink;
        private UserData _currentUser;
        private string _userEmail;
        private ObservableCollection<UserPinData> _usersPinList;
        private KYCStatusResponse _BaseKYCStatus;
        private string appversion;
        /// <summary>
        /// Every subclass runs this, so each new view model reads storage and, for a signed-in
        /// user, starts a network call. Any exception is only logged, and members not yet set keep
        /// their defaults.
        /// </summary>
        public BaseViewModel()
        {
            try
            {
                // The user is restored only when the login flag is set and the stored JSON is
                // non-empty.
                if (Mvx.IoCProvider.Resolve<IPersistData>().GetIsUserLogin())
                {
                    string currentUserData = Mvx.IoCProvider.Resolve<IPersistData>().GetUserData();
                    if (!string.IsNullOrEmpty(currentUserData))
                    {
                        CurrentUser = JsonConvert.DeserializeObject<UserData>(currentUserData);
                        // Here the e-mail comes from the stored profile, while ProcessLoginMessage
                        // reads the separately stored e-mail.
                        UserEmail = CurrentUser.Email;
                        // This is fire-and-forget, so the constructor returns before the KYC
                        // status arrives. BaseKYCStatus stays null until then, and the demo-mode
                        // checks treat null as not declined.
                        Task.Run(async () =>
                        {
                            BaseKYCStatus = await DashboardService.ProcessToGetKYCStatus();
                        });
                    }
                }
                    // The PIN list loads whether or not anyone is signed in, since entries are
                    // matched by e-mail. Empty storage gives an empty list rather than null.
                    string pinData = Mvx.IoCProvider.Resolve<IPersistData>().GetPinData();
                    if (!string.IsNullOrEmpty(pinData))
                    {
                        UsersPinList =  JsonConvert.DeserializeObject<ObservableCollection<UserPinData>>(pinData);

                    }
                  else
                    {
                        UsersPinList = new ObservableCollection<UserPinData>();
                    }


                IMvxMessenger messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                // The check is made on the shared messenger, so only the first view model to reach
                // here subscribes. The token is kept in _msgLogin because MvvmCross subscriptions
                // are weak by default and end once their token is collected.
                if (!messenger.HasSubscriptionsFor<LoginMessage>())
                {
                    _msgLogin = messenger.Subscribe<LoginMessage>(ProcessLoginMessage);
                }
                // Builds text such as "Version 1.2(34)" from the installed version and build
                // number.
                AppVersion="Version "+ VersionTracking.CurrentVersion;
                AppVersion = AppVersion + "(" + VersionTracking.CurrentBuild + ")";
            }
            catch (Exception ex)
            {

                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// The backend's countries, each shown by <paramref name="display"/>, behind <paramref name="placeholder"/> off
        /// iOS; null when the list could not be loaded.
        /// </summary>
        protected async Task<ObservableCollection<Country>> GetCountryList(Func<Country, string> display, Country placeholder)
        {
            try
            {
                // The indicator is stopped on both the success and the exception path, before
                // either return.
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                var response = await Services.PersonalDetails.PersonalDetailService.ProcessToGetCountryList();
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response?.CountryList == null)
                {
                    return null;
                }
                var list = new ObservableCollection<Country>(response.CountryList);
                foreach (var item in list)
                {
                    // The Country objects are changed in place, so the caller's display function
                    // fills DisplayData on the returned items.
                    item.DisplayData = display(item);
                }
                // Off iOS the placeholder sits at index 0, so callers mapping a selected index
                // back to a country must allow for it. Its DisplayData is not set here.
                if (!IsiOS)
                {
                    list.Insert(0, placeholder);
                }
                return list;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(GetType().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// These expose localized resource text so views can bind labels.
        /// </summary>
        public string ExitAppTitle => AppResources.Msg_ExitTheApp;
        public string YesTitle => AppResources.Lbl_Yes;
        public string CancelTitle => AppResources.Lbl_Cancel;
        public string OKLabel => AppResources.Lbl_OK;
        public string SelectPic => AppResources.Lbl_SelectPicture;
        public string UploadLabel => AppResources.Lbl_Upload;
        public string UploadFileLessLabel => AppResources.Lbl_UploadFileLess3MB;
        public string PicNotTakenLabel => AppResources.Lbl_PicNotTaken;

        public string DocType => AppResources.lbl_DocType;

        public string Err_PleaseUploadDocType => AppResources.lbl_PleaseUploadDocType;
        #endregion

        #region Property

        /// <summary>
        /// This and each property below store the value and raise PropertyChanged on every set,
        /// even when the value is unchanged.
        /// </summary>
        public bool ButtonEnabled
        {
            get => _buttonEnabled;
            set
            {
                _buttonEnabled = value;
                RaisePropertyChanged(() => ButtonEnabled);
            }
        }
        /// <summary>
        /// ValidateShowRateUsData sets this, and the Later, Rate Now and No Thanks choices clear
        /// it.
        /// </summary>
        public bool ShowRateUsPopUp
        {
            get => _showRateUsPopUp;
            set
            {
                _showRateUsPopUp = value;
                RaisePropertyChanged(() => ShowRateUsPopUp);
            }
        }

        public bool DemoModeEnabled
        {
            get => _demoModeEnabled;
            set
            {
                _demoModeEnabled = value;
                RaisePropertyChanged(() => DemoModeEnabled);
            }
        }
        public bool IsForDemoMode
        {
            get => _isForDemoMode;
            set
            {
                _isForDemoMode = value;
                RaisePropertyChanged(() => IsForDemoMode);
            }
        }

        public bool ShowVerifyWithPIN
        {
            get => _showVerifyWithPIN;
            set
            {
                _showVerifyWithPIN = value;
                RaisePropertyChanged(() => ShowVerifyWithPIN);
            }
        }

        public UserData CurrentUser
        {
            get => _currentUser;
            set
            {
                _currentUser = value;
                RaisePropertyChanged(() => CurrentUser);
            }
        }
        public string UserEmail
        {
            get => _userEmail;
            set
            {
                _userEmail = value;
                RaisePropertyChanged(() => UserEmail);
            }
        }

        public ObservableCollection<UserPinData> UsersPinList
        {
            get => _usersPinList;
            set
            {
                _usersPinList = value;
                RaisePropertyChanged(() => UsersPinList);
            }
        }

        public string BancorLink
        {
            get => _bancorLink;
            set
            {
                _bancorLink = value;
                RaisePropertyChanged(() => BancorLink);
            }
        }

        public string CoinMarketCapLink
        {
            get => _coinMarketCapLink;
            set
            {
                _coinMarketCapLink = value;
                RaisePropertyChanged(() => CoinMarketCapLink);
            }
        }

        /// <summary>
        /// The constructor's background KYC fetch sets this once it completes; until then it is
        /// null.
        /// </summary>
        public KYCStatusResponse BaseKYCStatus
        {
            get => _BaseKYCStatus;
            set
            {
                _BaseKYCStatus = value;
                RaisePropertyChanged(() => BaseKYCStatus);
            }
        }
        public string AppVersion
        {
            get => appversion;
            set
            {
                appversion = value;
                RaisePropertyChanged(() => AppVersion);
            }
        }
        #endregion

        #region Message Methods

        /// <summary>
        /// Process the Login Message Events
        /// </summary>
        /// <param name="login">Login.</param>
        private void ProcessLoginMessage(LoginMessage login)
        {
            try
            {
                UserEmail = Mvx.IoCProvider.Resolve<IPersistData>().GetUserEmail();
                // The handler may belong to a view model built before this login or these PINs, so
                // the list is read again from storage and the stored e-mail names the user.
                UsersPinList = JsonConvert.DeserializeObject<ObservableCollection<UserPinData>>(Mvx.IoCProvider.Resolve<IPersistData>().GetPinData() ?? string.Empty);

                // The emails are compared ignoring case, so "A@x" and "a@x" match; only the first
                // matching entry is removed.
                if (UsersPinList != null && UsersPinList.Any(a => string.Equals(a.UserEmail, UserEmail, StringComparison.OrdinalIgnoreCase)))
                {
                    var pinOfCurrentUser = UsersPinList.FirstOrDefault(a => string.Equals(a.UserEmail, UserEmail, StringComparison.OrdinalIgnoreCase));
                    if (pinOfCurrentUser != null)
                    {
                        if (UsersPinList.Count > 0)
                        {
                            UsersPinList.Remove(pinOfCurrentUser);
                            // The shortened list is written back so the removal survives a
                            // restart.
                            Mvx.IoCProvider.Resolve<IPersistData>().SetPinData(JsonConvert.SerializeObject(UsersPinList));
                        }
                    }
                }
                // Logout runs even when no PIN entry matched, and only after the list has been
                // saved.
                Mvx.IoCProvider.Resolve<IPersistData>().LogOutUser();
                
                NavigationService.Navigate<WelcomeViewModel>();
            }
            catch (Exception ex)
            {
                // On any failure the user is still sent to the welcome screen.
                NavigationService.Navigate<WelcomeViewModel>();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }
        #endregion
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // This is checked on every appearance. Dismissing the alert sets ButtonEnabled back to
            // true, so a button the screen disabled becomes usable again.
            if (!AppUtility.IsConnectedToInternet())
            {
                UserDialogs.Instance.Alert(new AlertConfig { Message = AppResources.Lbl_NoInternet, OkText = OKLabel, OnAction = () => { ButtonEnabled = true; } });
            }
        }

        /// <summary>
        /// check device is ios or not
        /// </summary>
        public bool IsiOS
        {
            get
            {
                // The check ignores case, so "iOS" and "IOS" both count and every other device
                // type returns false.
                if (!AppUtility.GetDeviceType().ToLower().Equals("ios".ToLower()))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Only exact "USD" and "GBP" are matched, case-sensitively. Any other code, including null
        /// or "usd", gives the euro sign.
        /// </summary>
        public string GetCurrency(string code)
        {
            if (code == "USD")
            {
                return "$";
            }
            else if (code == "GBP")
            {
                return "£";
            }
            else
                return "€";
        }

        /// <summary>
        /// This is async void, so callers cannot await it. CurrentUser and CurrencySymbol change
        /// some time after the call, and errors are only logged.
        /// </summary>
        public async void GetUpdatedProfileData()
        {
            try
            {
                var profileResponse = await DashboardService.ProcessToGetProfileData();
                if (profileResponse != null)
                {

                    // GenerateUserData edits CurrentUser in place and returns that same object.
                    // Because the object is mutated rather than replaced, no CurrentUser change
                    // notification is raised.
                    UserData userData = GenerateUserData(profileResponse.UserData,CurrentUser);
                    // The result is null when either the API user data or CurrentUser is null, and
                    // then storage and the currency symbol stay as they were.
                    if (userData != null)
                    {
                        // The merged profile is persisted so the constructor restores it on the
                        // next launch.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(userData));
                        CurrentUser.CurrencyCode = userData.CurrencyCode;
                        CurrencySymbol = GetCurrency(CurrentUser.CurrencyCode);
                    }


                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        /// <summary>
        /// Merges API profile fields into currentUser. A field is copied only when the API value is
        /// non-null, or non-empty for strings, so missing API fields keep their stored values.
        /// CurrencyCode and KycRemark are exceptions: when the API leaves them empty they are
        /// overwritten with "EUR" and "". For example, an API Firstname of "" keeps the old name,
        /// while an API CurrencyCode of "" stores "EUR", which GetCurrency maps to €.
        /// </summary>
        private UserData GenerateUserData(UserData apiData, UserData currentUser)
        {
            try
            {
                UserData userData = currentUser;
                if (apiData != null && currentUser != null)
                {
                    if (!string.IsNullOrEmpty(apiData.Firstname))
                    {
                        userData.Firstname = apiData.Firstname;
                    }

                    if (!string.IsNullOrEmpty(apiData.Lastname))
                    {
                        userData.Lastname = apiData.Lastname;
                    }

                    if (apiData.Dob != null)
                    {
                        userData.Dob = apiData.Dob;
                    }

                    if (apiData.Country != null)
                    {
                        userData.Country = apiData.Country;
                    }

                    if (apiData.Nationality != null)
                    {
                        userData.Nationality = apiData.Nationality;
                    }

                    if (!string.IsNullOrEmpty(apiData.ProfilePic))
                    {
                        userData.ProfilePic = apiData.ProfilePic;
                    }

                    if (apiData.AddressProofs != null)
                    {
                        userData.AddressProofs = apiData.AddressProofs;
                    }

                    if (!string.IsNullOrEmpty(apiData.KycAdminStatus))
                    {
                        userData.KycAdminStatus = apiData.KycAdminStatus;
                    }
                    if (!string.IsNullOrEmpty(apiData.CurrencyCode))
                    {
                        userData.CurrencyCode = apiData.CurrencyCode;
                    }
                    else
                    {
                        userData.CurrencyCode = "EUR";
                    }
                    
                    if (!string.IsNullOrEmpty(apiData.KycRemark))
                    {
                        userData.KycRemark = apiData.KycRemark;
                    }
                    else
                    {
                        userData.KycRemark = "";
                    }
                    return userData;
                }
                return null;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
                return null;
            }
        }

        #region Rate Us Commands

        /// <summary>
        /// Each command is created on first access and cached in its backing field below, so
        /// bindings always get the same instance.
        /// </summary>
        public ICommand FeedbackUsCommand => _feedbackUsCommand ?? (_feedbackUsCommand = new MvxCommand(ValidateShowRateUsData));

        public ICommand RateLaterCommand => _rateLaterCommand ?? (_rateLaterCommand = new MvxCommand(ProcessRateLaterCommand));

        public ICommand RateNowCommand => _rateNowCommand ?? (_rateNowCommand = new MvxCommand(ProcessRateNowCommand));

        public ICommand RateNoThanksCommand => _rateNoThanksCommand ?? (_rateNoThanksCommand = new MvxCommand(ProcessRateNoThanksCommand));

        public ICommand CancelRateUsPopUpCommand => _cancelRateUsPopUpCommand ?? (_cancelRateUsPopUpCommand = new MvxCommand(ProcessCancelRateUsPopUpCommand));
        public ICommand DemoModeCommand => _demoModeCommand ?? (_demoModeCommand = new MvxCommand(ProcessDemoModeCommand));
        public ICommand CallDemoModeCommand => _callDemoModeCommand ?? (_callDemoModeCommand = new MvxCommand(ProcessCallDemoModeCommand));
        public ICommand VerifyAccountCommand => _verifyAccountCommand ?? (_verifyAccountCommand = new MvxCommand(ProcessVerifyAccountCommand));

        public ICommand BTCLinkCommand => _bTCLinkCommand ?? (_bTCLinkCommand = new MvxCommand(ProcessBTCLinkCommand));
        public ICommand SVDLinkCommand => _sVDLinkCommand ?? (_sVDLinkCommand = new MvxCommand(ProcessSVDLinkCommand));
        public ICommand SVDCommand => _SVDCommand ?? (_SVDCommand = new MvxCommand(ProcessSVDCommand));
        ICommand _feedbackUsCommand;
        ICommand _rateLaterCommand;
        ICommand _rateNowCommand;
        ICommand _rateNoThanksCommand;
        ICommand _cancelRateUsPopUpCommand;
        ICommand _demoModeCommand;
        ICommand _callDemoModeCommand;
        ICommand _verifyAccountCommand;
        ICommand _bTCLinkCommand;
        ICommand _sVDLinkCommand;
        ICommand _SVDCommand;

        #endregion
        /// <summary>
        /// Later stores IsNotifyLater with the current time. ValidateShowRateUsData measures this
        /// record's age against RateLaterInterval.
        /// </summary>
        private void ProcessRateLaterCommand()
        {
            try
            {
                ShowRateUsPopUp = false;
                SetRateUsData(true, false, false);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        /// <summary>
        /// The rating is recorded as done before the store page opens, and the app id used depends
        /// on the platform.
        /// </summary>
        private void ProcessRateNowCommand()
        {
            try
            {
                ShowRateUsPopUp = false;
                SetRateUsData(false, true, false);

                if (IsiOS)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(AppConstants.iOSAppId);
                }
                else
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreReviewPage(AppConstants.AndroidAppId);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        private void ProcessRateNoThanksCommand()
        {
            try
            {
                ShowRateUsPopUp = false;
                SetRateUsData(false, false, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        /// <summary>
        /// Cancel is saved the same as No Thanks, but unlike that choice it leaves ShowRateUsPopUp
        /// as it is.
        /// </summary>
        private void ProcessCancelRateUsPopUpCommand()
        {
            try
            {
                SetRateUsData( false, false, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }
        /// <summary>
        /// Decides from the saved record whether the rate-us popup is due, and shows it at once
        /// when nothing is saved. A Later record without a finished rating shows it again once it
        /// is older than RateLaterInterval days. Any record failing that test, including a finished
        /// rating, shows it once older than NoThanksInterval days. If RateLaterInterval were 7, for
        /// example, an 8-day-old Later record would show the popup.
        /// </summary>
        public void ValidateShowRateUsData()
        {
            try
            {
                var rateUsData = Mvx.IoCProvider.Resolve<IPersistData>().GetRateUsData();
                if (!string.IsNullOrEmpty(rateUsData))
                {
                    RateUsData savedRateUsData = JsonConvert.DeserializeObject<RateUsData>(rateUsData);
                    if (savedRateUsData != null && !savedRateUsData.IsRateUsDone && savedRateUsData.IsNotifyLater
                        && (DateTime.Now - savedRateUsData.SavedTime).TotalDays > AppConstants.RateLaterInterval)
                    {
                        // The static AppConstants flag is also set, so other code can see the
                        // popup is due. The no-record path below sets only the property.
                        AppConstants.ShowRatingPopUp = true;
                        ShowRateUsPopUp = true;
                    }
                    else
                    {
                        TimeSpan timeSpan = DateTime.Now - savedRateUsData.SavedTime;
                        if (timeSpan.TotalDays > AppConstants.NoThanksInterval)
                        {
                            AppConstants.ShowRatingPopUp = true;
                            ShowRateUsPopUp = true;
                        }
                    }
                }
                else
                {
                    ShowRateUsPopUp = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as unreadable JSON, hides the popup.
                ShowRateUsPopUp = false;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }
        /// <summary>
        /// Overwrites the single stored record with the three flags and the local current time,
        /// which the interval checks compare against DateTime.Now.
        /// </summary>
        public void SetRateUsData(bool isNotifyLater, bool isRateUsDone, bool isNoThanks)
        {
            try
            {
                RateUsData rateUsData = new RateUsData
                {
                    IsNotifyLater = isNotifyLater,
                    IsRateUsDone = isRateUsDone,
                    IsNoThanks = isNoThanks,
                    SavedTime = DateTime.Now
                };
                Mvx.IoCProvider.Resolve<IPersistData>().SetRateUsData(JsonConvert.SerializeObject(rateUsData));
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        /// <summary>
        /// This is the first step of a demo-mode toggle. If demo mode is enabled and KYC is
        /// "declined", it forces IsForDemoMode on and shows a contact alert. Otherwise it asks the
        /// view to verify the user, by biometrics when touch ID login is stored as on, or else by
        /// showing the PIN window. The server request itself is sent by ProcessCallDemoModeCommand.
        /// </summary>
        private void ProcessDemoModeCommand()
        {
            try
            {
                // The comparison is case-sensitive. While BaseKYCStatus is still null, the
                // null-conditional chain makes this false.
                if (DemoModeEnabled && this.BaseKYCStatus?.Data?.KycStatus == "declined")
                {
                    this.IsForDemoMode = true;
                    UserDialogs.Instance.Alert("Please contact us at\u00A0info@company.example", "Information", "ok");
                    return;
                }
                if (Mvx.IoCProvider.Resolve<IPersistData>().GetTouchIDLogin())
                    VerifyWithBiometric?.Invoke();
                else
                {
                    ShowVerifyWithPIN = true;
                    VerifyWithPIN?.Invoke();
                }
                
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        private async void ProcessCallDemoModeCommand()
        {
            try
            {
                // The PIN window is hidden before the declined check and the request, whatever
                // their outcome.
                ShowVerifyWithPIN = false;
                if(DemoModeEnabled && this.BaseKYCStatus?.Data?.KycStatus == "declined")
                {
                    UserDialogs.Instance.Alert("Please contact us at\u00A0info@company.example", "Information", "ok");
                    return;
                }
                // The platforms differ. On iOS the flag still holds the old value, so its negation
                // is sent and the flag flips only on an OK code. Elsewhere the flag is sent as it
                // stands and flipped back when the code is not OK.
                if (IsiOS)
                {
                    var response = await DashboardService.ProcessToSetDemoMode(!this.IsForDemoMode);
                    // For example, with IsForDemoMode true on iOS, false is sent, and a response
                    // Code of 200 sets the flag to false.
                    if (response?.Code == (long)HttpStatusCode.OK)
                    {
                        this.IsForDemoMode = !IsForDemoMode;
                    }
                    else if (response != null)
                    {
                        UserDialogs.Instance.Alert(response.Message);
                    }
                }
                else
                {
                    var response = await DashboardService.ProcessToSetDemoMode(IsForDemoMode);
                    if (response?.Code != (long)HttpStatusCode.OK)
                    {
                        UserDialogs.Instance.Alert(response.Message);
                        this.IsForDemoMode = !IsForDemoMode;
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception flips the flag. On the non-iOS path this reverts it, just as a
                // failed response does.
                IsForDemoMode = !IsForDemoMode;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        /// <summary>
        /// Lets a view close the PIN window without sending a demo-mode request.
        /// </summary>
        public void HidePinWindow()
        {
            try
            {
                ShowVerifyWithPIN = false;
            }catch(Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        private void ProcessVerifyAccountCommand()
        {
            try
            {
                // The navigation task is not awaited, so errors raised after it starts are not
                // caught here.
                NavigationService.Navigate<KYCHelperViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("BaseViewModel", ex);
            }
        }

        /// <summary>
        /// This opens the URL in the static property, not the bindable field of the same name. The
        /// SVD link below does the same with the other static link.
        /// </summary>
        private async void ProcessBTCLinkCommand()
        {
            await Browser.OpenAsync(MyStaticProperties.CoinMarketCapLink);
        }

        private async void ProcessSVDLinkCommand()
        {
            await Browser.OpenAsync(MyStaticProperties.BancorLink);
        }

        private async void ProcessSVDCommand()
        {
            // The parameter list lives in the shared INavigationParameter singleton, so it must be
            // set before navigating. It replaces any earlier parameters and sets IsFromHelp to
            // false.
            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                                {
                                    new Tuple<string, object>(AppConstants.NavigationParamKeys.IsFromHelp, false)
                                };
            await NavigationService.Navigate<SVDDetailViewModel>();
        }
    }

}
