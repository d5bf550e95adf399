/*
 * Collects the app's shared values in one static class: response codes, rating pop-up settings,
 * app and analytics keys, public links, and nested classes of string keys for secure storage,
 * request names, API endpoint paths, navigation parameters and document types. EngCulture is the
 * only member that runs code. The non-const static fields can be reassigned at run time, so every
 * reader in the process sees the change, and they start again from these initial values at each
 * launch.
 */
using System.Globalization;

namespace SolveRio.Utility
{
    public static class AppConstants
    {
        #region RestResponseCode

        /// <summary>
        /// Returns a new en-US CultureInfo on every call rather than a cached one, so formatting
        /// that passes it, as AppUtility.ShowTime does, gives the same digits and separators
        /// whatever the device language.
        /// </summary>
        public static CultureInfo EngCulture()
        {
            return new CultureInfo("en-US");
        }

        /// <summary>
        /// Being const, these codes are copied into calling code at compile time, so changing one
        /// only takes effect in assemblies that are rebuilt.
        /// </summary>
        public const int AcceessFailed = 400;
        public const int UnAuthorisedCode = 401;
        public const int SuccessCode = 200;
        public const int VerifyEmailCode = 444;
        public const int IsForRule = 445;
        public const int SetPassCode = 447;
        public const int PageRefreshCode = 450;
        public const int CheckTnCCode = 446;

        #endregion

        /// <summary>
        /// Public and writable, so any code can switch the rating pop-up on; nothing here saves it,
        /// so it is false again at each launch.
        /// </summary>
        public static bool ShowRatingPopUp = false;

        /// <summary>
        /// Starts at zero on each launch, so it counts visits only within one run unless other code
        /// stores it.
        /// </summary>
        public static int DashBoardVisitCounter = 0;

        /// <summary>
        /// A double rather than an int, so fractional intervals can be set.
        /// </summary>
        public static double RateLaterInterval = 1; // 24 hour  -- 1 day

        /// <summary>
        /// Seven times RateLaterInterval, in the same unit.
        /// </summary>
        public static double NoThanksInterval = 7; // every 1 week

        public static string AndroidAppId = "YOUR_ANDROID_APP_ID";

        public static string iOSAppId = "YOUR_IOS_APP_ID";

        #region AppCenter

        public static string AppCenterKey = "YOUR_APPCENTER_KEY";

        #endregion

        #region MixPanel

        public static string MIXPANEL_TOKEN = "YOUR_MIXPANEL_TOKEN";

        #endregion

        #region Url

        /// <summary>
        /// The links are static and writable rather than const, so code can replace one at run time
        /// and every later reader gets the new value.
        /// </summary>
        public static string TnCLink = "https://docs.app.example/terms-and-conditions.pdf";

        public static string PrivacyLink = "https://docs.app.example/privacy-policy.pdf";

        public static string FeesLink = "https://docs.app.example/fee-schedule.pdf";

        public static string ImpintLink = "https://www.company.example/fees/";

        public static string AboutUsLink = "https://www.company.example/fees/";

        public static string ContactUsEmail = "info@app.example";

        public static string CompanyContactEmail = "info@company.example";

        public static string SVDInfoLink = "https://ico.company.example/";

        public static string CoinMarketCapLink = "https://coinmarketcap.com/currencies/bitcoin/";

        public static string BancorLink = "https://app.bancor.network/";

        public static string RSAPublicKey = "YOUR_RSA_PUBLIC_KEY";

        public static string RsaPrivateKey = "YOUR_RSA_PRIVATE_KEY";

        #endregion

        #region SecureStorageKey

        /// <summary>
        /// These keys are static readonly, read at run time rather than inlined like the consts
        /// above; when used to look up stored values, changing a string means anything saved under
        /// the old string is no longer found.
        /// </summary>
        public static class SecureStorageKeys
        {
            public static readonly string IsUserLoggedIn = "is_user_login";

            /// <summary>
            /// Holds "deviceid", while RestRequestsKeys.DeviceId holds "device_id"; the fields
            /// share a name but not a value.
            /// </summary>
            public static readonly string DeviceId = "deviceid";

            public static readonly string AccessToken = "access_token";

            public static readonly string RefreshToken = "refresh_token";

            public static readonly string UserData = "user_data";

            public static readonly string UserEmail = "user_email";

            public static readonly string IsPInSet = "pin_set";

            public static readonly string PinAttempted = "pin_attempted";

            public static readonly string LastPinAttempted = "last_pin_attempted";

            public static readonly string AppPinList = "app_pin_list";

            public static readonly string TouchIDEnable = "touchIDEnable";

            public static readonly string device_token = "device_token";

            public static readonly string ProfileImage = "ProfileImage";

            public static readonly string ShowTweetGuide = "show_tweet_guide";

            public static readonly string IsFirstAppOpen = "first_app_Open";

            /// <summary>
            /// Holds the same text as FirebasePanelEvent.FirstTopUp, but the two are separate
            /// fields, so editing one leaves the other unchanged.
            /// </summary>
            public static readonly string IsFirstTopUp = "first_top_up";

            public static readonly string RateUsData = "rate_us_data";

        }

        #endregion

        #region RestRequestKeys

        /// <summary>
        /// Authorization matches the standard HTTP header name, while the other two are lower-case
        /// names.
        /// </summary>
        public static class RestRequestsKeys
        {
            public static readonly string DeviceId = "device_id";

            public static readonly string DeviceType = "devicetype";

            public static readonly string Authorization = "Authorization";
        }

        #endregion

        #region RestApi

        /// <summary>
        /// Relative endpoint paths, internal so only this assembly can read them; LoginService
        /// builds its requests from Login, FacebookLogin, GoogleLogin and AppleLogin.
        /// </summary>
        public static class RestApi
        {
            internal static readonly string VerifyJWT = "auth/jwt/verify";

            internal static readonly string Login = "auth/login";

            internal static readonly string Logout = "auth/logout";

            internal static readonly string Register = "auth/register";

            internal static readonly string Resend = "auth/resend";

            internal static readonly string VerifyCode = "auth/verify";

            internal static readonly string ForgotPassword = "auth/forgot";

            internal static readonly string ResetPassword = "auth/reset";

            internal static readonly string SetPasscode = "preference/passcode";

            internal static readonly string VerifyPasscode = "auth/passcode";

            internal static readonly string FacebookLogin = "auth/facebook/token";

            internal static readonly string GoogleLogin = "auth/google/token";

            internal static readonly string AppleLogin = "auth/apple/token";

            internal static readonly string DashboardCount = "tweet/dashboard";

            internal static readonly string SetTweetAmount = "preference/tweet-amount";

            internal static readonly string AcceptTermCondition = "preference/tnc";

            internal static readonly string RenewToken = "auth/token/renew";

            internal static readonly string FundSummary = "transaction/funding-summary";

            internal static readonly string PendingTweet = "tweet/list";

            internal static readonly string DeleteAllTweet = "tweet/remove-all";

            internal static readonly string DeleteTweet = "tweet";

            internal static readonly string CreatePaymentURL = "transaction/epg-payment";

            internal static readonly string InitiatePayment = "transaction/initiate-payment ";

            internal static readonly string ForgotPasscode = "auth/reset-passcode";

            internal static readonly string UserTransaction = "transaction/all";

            internal static readonly string ProfileData = "preference/profile";

            /// <summary>
            /// UploadImagesData, DownLoadImagesData and CheckIBAN end in a slash, so appended text
            /// forms a further path segment, e.g. UploadImagesData plus DocumentType.Avatar would
            /// give "preference/upload/avatar".
            /// </summary>
            internal static readonly string UploadImagesData = "preference/upload/";

            internal static readonly string DownLoadImagesData = "preference/fetch-file/";

            internal static readonly string CountryList = "preference/country-list";

            internal static readonly string UpdateProfile = "preference/update-profile";

            internal static readonly string UpdateAddress = "preference/update-address";

            internal static readonly string SetDemoMode = "preference/demo-mode";

            internal static readonly string SubmitKYC = "kyc";

            internal static readonly string WebKYC = "kyc/sdk_access_token";

            internal static readonly string ChangePassword = "preference/change-password";

            internal static readonly string ChangeCurrency = "preference/currency-update";

            internal static readonly string UserTransactionPayout = "transaction/payout";

            internal static readonly string UserTransactionPayin = "transaction/payin";

            internal static readonly string PayoutSummary = "transaction/payout-summary";

            internal static readonly string CheckSkrillEmail = "transaction/skrill-check";

            internal static readonly string PayoutPayment = "transaction/payout-payment";

            internal static readonly string CheckIBAN = "transaction/iban/";

            internal static readonly string KYCStatus = "kyc/kyc_status";

            internal static readonly string LockedPayoutBreakdown = "transaction/locked-payout-breakdown";

            internal static readonly string GetEventList = "event/listByUser";

            internal static readonly string SetEventList = "event/store_event";

        }

        #endregion

        #region NavigationParam

        /// <summary>
        /// Like RestApi these keys are internal, whereas SecureStorageKeys, RestRequestsKeys and
        /// DocumentType are public.
        /// </summary>
        public static class NavigationParamKeys
        {
            internal static readonly string email = "email";

            internal static readonly string EnteredPasscode = "passcode";

            internal static readonly string SocialUserData = "socialdata";

            internal static readonly string PaymentURL = "paymenturl";

            internal static readonly string PaymentInitiated = "paymentinitiated";

            internal static readonly string PaymentCode = "paymentcode";

            internal static readonly string PaymentBankData = "paymentbankdata";

            internal static readonly string DashBoardData = "dashBoarddata";

            internal static readonly string IsFromDashBoard = "is_from_dashboard";

            internal static readonly string KYCData = "kyc_data";

            internal static readonly string SelectedFAQ = "selected_faq";

            internal static readonly string EnteredPayout = "entered_payout";

            internal static readonly string IsSkrill = "is_skrill";

            internal static readonly string IsPayoutFail = "is_payout_fail";

            internal static readonly string EnteredBankData = "entered_bank_data";

            internal static readonly string SVDBalance = "svd_balance";

            internal static readonly string InstantPayment = "instant_payment";

            internal static readonly string IsForWalletTransfer = "is_for_wallet_transfer";

            internal static readonly string IsFromHelp = "is_from_help";
        }

        #endregion

        #region Document Key Types

        /// <summary>
        /// Lower-case values without separators, e.g. IdFront holds "idfront" and IdBack holds
        /// "idback".
        /// </summary>
        public static class DocumentType
        {
            public static readonly string Avatar = "avatar";

            public static readonly string Passport = "passport";

            public static readonly string IdFront = "idfront";

            public static readonly string IdBack = "idback";

            public static readonly string Selfie = "selfie";

            public static readonly string Address = "address";
        }

        #endregion

    }
}
