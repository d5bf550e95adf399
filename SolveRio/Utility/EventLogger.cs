/*
 * Holds analytics event names as public static strings in two classes: FirebasePanelEvent with
 * three snake_case values and MixPanelEvent with readable values grouped by app area. Nothing here
 * sends events; the classes only supply text. The fields are neither const nor readonly, so any
 * code can reassign one, and every later reader then gets the new text.
 */
using System;
namespace SolveRio.Utility
{

    public static class FirebasePanelEvent
    {
        /// <summary>
        /// The text also appears in AppConstants.SecureStorageKeys.IsFirstTopUp; the two fields are
        /// independent.
        /// </summary>
        public static string FirstTopUp = "first_top_up";

        public static string KYCStarted = "kyc_started";

        public static string KYCCompleted = "kyc_completed";

    }

    public static class MixPanelEvent
    {
        #region Event Initial State

        /// <summary>
        /// The values use spaces and capitals and differ from the field names:
        /// VisitedDashBoardEvent holds "Visited DashBoard", so a search by field name will not
        /// match the text.
        /// </summary>
        public static string VisitedDashBoardEvent = "Visited DashBoard";

        public static string AppDownloadEvent = "App Download";

        public static string AppInstallEvent = "App Installed";

        /// <summary>
        /// The three carousel values differ only in their digit.
        /// </summary>
        public static string Carousel1_VisitedEvent = "Carousel1 Visited";

        public static string Carousel2_VisitedEvent = "Carousel2 Visited";

        public static string Carousel3_VisitedEvent = "Carousel3 Visited";

        public static string NewUserVisitedEvent = "New user";

        public static string ExistingUserVisitedEvent = "Existing user";

        #endregion

        #region Registration Process Event
        //Register

        public static string OpenTCEvent = "Open T&Csr";

        public static string OpenDataPrivacyEvent = "Open Data Privacy";

        public static string EnterEmailEvent = "Enter e-mail";

        public static string EnterPasswordEvent = "Enter PW";

        public static string ConfirmPasswordEvent = "Confirm PW";

        public static string RegisterWithEmailEvent = "Register w/e-mail";

        public static string RegisterWithFacebookEvent = "Register w/Facebook";

        public static string RegisterWithGoogleEvent = "Register w/Google";

        public static string RegisterWithAppleEvent = "Register w/Apple";

        public static string AgreeTCEvent = "Agree to T&Cs" ;

        public static string EnterVerificationCodeEvent = "Enter Verification Code";

        public static string ResendCodeEvent = "Resend Code";

        public static string GetStartedEvent = "Get Started";

        #endregion

        #region Dashboard Event

        public static string OpenDashboardEvent = "Open Dashboard";

        public static string OpenProfileEvent = "Open Profile";

        public static string OpenMoreEvent = "Open More";

        public static string ConfirmAmountEvent = "Confirm amount";

        /// <summary>
        /// EnteredAmountEvent holds "Exact Amount", which does not contain the word in its field
        /// name.
        /// </summary>
        public static string EnteredAmountEvent = "Exact Amount";

        public static string ConfirmConversionRuleEvent = "Confirm Conversion rule";

        public static string PendingEvent = "Pending";

        /// <summary>
        /// Reported as "Extend selvevex Of the Day", not under the field's name.
        /// </summary>
        public static string TrumpBitOfTheDayEvent = "Extend selvevex Of the Day";

        public static string EditConversionRuleEvent = "Edit Conversion rule";

        /// <summary>
        /// The "(amt)" is part of the literal text; nothing here fills it in.
        /// </summary>
        public static string ConvertPendingAmountEvent = "Convert pending amount(amt)";
        #endregion

        #region Payment Event

        public static string OpenEPGWebviewEvent = "Open epg webview";

        public static string SubmittedEPGWebviewEvent = "Submitted epg webview";

        /// <summary>
        /// SuccessEvent and ErrorEvent are bare words with no area prefix; they belong to the
        /// payment group only by where they stand.
        /// </summary>
        public static string SuccessEvent = "Success";

        public static string ErrorEvent = "Error";

        public static string LastTransactionEvent = "Click on last transaction";
        #endregion

        #region Payout Event

        public static string BitcoinInstantPayEvent = "Bitcoin Instant pay";

        public static string TypeAmounEvent = "Type Amount";

        public static string DeleteAllEvent = "Delete all";

        public static string DeleteSingleTweetEvent = "Delete single tweet";

        public static string ShowTweetEvent = "Show tweet";

        #endregion
    }
}
