/*
 * Signs up, then edits the user's record directly in the in-process backend to shape what the
 * dashboard, transaction lists, currency, profile picture, demo mode, help and More screens load.
 * Each test then checks the formatted values on their view models. OnServer and Txn build that
 * server state. Revisit and Reopen force the dashboard to load again: the first by leaving and
 * returning, the second by restarting the app on its kept data and unlocking it with the PIN.
 * Phone.Log, Phone.Errors and Reported.Lines are read to check hooks, alerts and launched links,
 * and one test waits over a minute for the timed refresh.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Android.App;
using Android.Widget;
using MvvmCross;
using SolveRio.Backend;
using SolveRio.Droid.Views.More;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.More;
using SolveRio.ViewModels.Registration;
using Xamarin.Essentials;
using Xunit;

namespace SolveRio.Tests
{
    /// <summary>Dashboard, profile, help and "More" jobs, from sign-up on the phone against the in-process backend.</summary>
    public class DashboardTests
    {
        /// <summary>Changes the user's backend state as the server would (a booking, a balance, a change on another device).</summary>
        static void OnServer(string email, Action<User> change)
        {
            // Runs the change while holding the backend's lock, the same lock the other tests take
            // before editing a user.
            lock (TestApp.Backend)
                change(TestApp.Backend.Find(email));
        }

        /// <summary>
        /// Code joins type and hoursAgo (for example "payin3"), so codes stay distinct while each
        /// type and hour pair is used once. Fee 0.2, rate 30000 and 0.001 BTC are fixed, and
        /// Created counts back from now so lists can order by age.
        /// </summary>
        static Txn Txn(User u, string type, string method, decimal amount, int hoursAgo, string status = "completed") => new Txn
        {
            Code = type + hoursAgo, Type = type, Method = method, Status = status, Currency = "EUR", User = u, Amount = amount,
            Fee = 0.2m, Rate = 30000m, Btc = 0.001m, Created = DateTimeOffset.UtcNow.AddHours(-hoursAgo),
        };

        /// <summary>Leaves the dashboard and comes back, so it appears (and loads) once more.</summary>
        static DashBoardViewModel Revisit()
        {
            // Going to help and back makes the dashboard appear, and so load, again.
            TestApp.Run("run ContactUsCommand", "back");
            return TestApp.Screen<DashBoardViewModel>();
        }

        [Fact]
        public void DashboardShowsTheBackendStateAndOffersTheRuleUntilItIsSet()
        {
            var email = TestApp.SignUp();
            var dash = TestApp.Screen<DashBoardViewModel>();
            // A new account has no rule, so the dashboard offers to set one.
            Assert.True(dash.IsForRuleSet && !dash.NotForRuleSet);
            Assert.Equal(("0.00 €", "0.00 € pending", true, false), (dash.TotalAmount, dash.PendingAmount, dash.ShowWallet, dash.ShowHistory));
            // KYC status "no" gives the red verify prompt with verify enabled.
            Assert.Equal(("Please verify your account", "Red", true, "no"), (dash.VerificationMessage, dash.VerificationMessageColor, dash.VerifyEnabled, dash.KYCStatus.Data.KycStatus));
            Assert.Equal(email, dash.CurrentUser.Email);

            OnServer(email, u =>
            {
                u.Btc = 0.002m;
                u.Txns.Add(Txn(u, "payin", "EPG", 30.6m, 3));
                u.Txns.Add(Txn(u, "payin", "BTFR", 12.24m, 2, "pending"));
                u.Txns.Add(Txn(u, "payout", "cj", 15m, 1));
                u.KycComment = "Your documents are \"being reviewed\""; // sent with escaped quotes
                u.Kyc = "pending";
            });
            dash = Revisit();
            // 0.002 BTC is shown with eight decimals.
            Assert.Equal(("60.00 €", "(0.00200000 BTC)"), (dash.TotalAmount, dash.BTCAmount));
            // Only the latest completed item, the hour-old payout, is in UserHistory; the pending
            // bank pay-in is listed on its own as "Processing".
            var latest = Assert.Single(dash.UserHistory);
            Assert.Equal(("Payout", "15.00 €", "Fees: 0.20 €"), (latest.DisplayType, latest.SelectedAmountValue, latest.TotalFees));
            Assert.Equal("Processing 12.24 €", Assert.Single(dash.BankPayinHistory).SelectedAmountValue);
            // The quotes arrive unescaped, and pending KYC turns the message yellow and disables
            // verify.
            Assert.Equal(("Your documents are \"being reviewed\"", "Yellow", false), (dash.VerificationMessage, dash.VerificationMessageColor, dash.VerifyEnabled));
            Assert.Empty(Phone.Errors);

            // Away for longer than the 30-second silent refresh, then back: the refresh goes on.
            TestApp.Run("run ContactUsCommand");
            // Stays away longer than the 30-second interval, so coming back must restart the
            // refresh.
            Thread.Sleep(31000);
            TestApp.Run("back");
            // Counts dashboard loads before a second 31-second wait, after which the count must
            // have grown.
            var loads = Phone.Log.Count(l => l.Contains("tweet/dashboard"));
            Thread.Sleep(31000);
            Assert.True(Phone.Log.Count(l => l.Contains("tweet/dashboard")) > loads);
        }

        [Theory]
        [InlineData("RateLaterCommand", true)]
        [InlineData("RateNoThanksCommand", false)]
        public void RateUsShowsFromTheFourthVisitAndTheAnswerIsRemembered(string answer, bool later)
        {
            (AppConstants.DashBoardVisitCounter, AppConstants.ShowRatingPopUp) = (0, false); // as in a new process
            TestApp.SignUp();
            // The sign-up landing and the return after GotItCommand are the first two visits, so
            // the Revisit calls below are the third (no pop-up) and the fourth (pop-up).
            TestApp.Run("run GetStartedCommand", "set SetAmount 1", "run ConfirmCommand", "run GotItCommand");
            Assert.False(Revisit().ShowRateUsPopUp);
            var dash = Revisit();
            Assert.True(dash.ShowRateUsPopUp);
            TestApp.Run("run " + answer);
            Assert.False(dash.ShowRateUsPopUp);
            // Either answer is saved as JSON through IPersistData, with IsNotifyLater true only
            // for "later", and neither brings the pop-up back on the next visit.
            Assert.Contains($"\"IsNotifyLater\":{later.ToString().ToLower()}", Mvx.IoCProvider.Resolve<IPersistData>().GetRateUsData());
            Assert.False(Revisit().ShowRateUsPopUp);
        }

        [Fact]
        public void SetRuleRefusesTooLittleAndSavesAValidAmount()
        {
            var email = TestApp.SignUp();
            TestApp.Run("run GetStartedCommand");
            // The minimum is 0.1, so 0.05 is refused with an alert and no amount reaches the
            // backend.
            Assert.Equal(0.1, TestApp.Screen<SetRuleViewModel>().MinAmount);
            Assert.Contains("[alert] Amount must be at least 0.10€", TestApp.Run("set SetAmount 0.05", "run ConfirmCommand"));
            TestApp.Run("ok");
            Assert.Null(TestApp.Backend.Find(email).TweetAmount);
            TestApp.Run("set SetAmount 1.5", "run ConfirmCommand");
            TestApp.Screen<SetRuleDoneViewModel>();
            TestApp.Run("run GotItCommand");
            var dash = TestApp.Screen<DashBoardViewModel>();
            Assert.Equal(1.5, TestApp.Backend.Find(email).TweetAmount);
            // The pending amount is the rule times a new account's three pending posts: 1.5 × 3 =
            // 4.50 €.
            Assert.Equal(("When Elon Musk tweets convert \n1.5 € to Bitcoin.", "4.50 € pending", true), (dash.DisplayRule, dash.PendingAmount, dash.NotForRuleSet));
        }

        [Fact]
        public void ChangeCurrencyToDollarPoundAndEuroShowsInTheProfile()
        {
            var email = TestApp.SignUp();
            // Each tuple holds the command suffix, ISO code and symbol; Euro comes last so the
            // default is restored.
            foreach (var (command, code, symbol) in new[] { ("Dollar", "USD", "$"), ("Pounds", "GBP", "£"), ("Euro", "EUR", "€") })
            {
                TestApp.Run("run ChangeCurrencyCommand", $"run ChangeCurrencyIn{command}Command");
                Assert.Equal(code, TestApp.Screen<ChangeCurrencyViewModel>().CurrentUser.CurrencyCode);
                TestApp.Run("back", "run ProfileCommand");
                var dash = TestApp.Screen<DashBoardViewModel>();
                // The currency must agree on the backend, on the dashboard's user and in the
                // symbol of the total.
                Assert.Equal((code, code, "0.00 " + symbol), (TestApp.Backend.Find(email).Currency, dash.CurrentUser.CurrencyCode, dash.TotalAmount));
            }
        }

        [Fact]
        public void ChangeCurrencyAnswered450ReloadsTheProfileCurrency()
        {
            var email = TestApp.SignUp();
            TestApp.Run("run ChangeCurrencyCommand");
            // The server's currency changes under the app, so the dollar request is answered with
            // 450 and the alert names the server's value.
            OnServer(email, u => u.Currency = "GBP");
            Assert.Contains("[alert] Your currency was changed to GBP", TestApp.Run("run ChangeCurrencyInDollarCommand"));
            TestApp.Run("ok");
            var vm = TestApp.Screen<ChangeCurrencyViewModel>();
            // The profile is reloaded after the alert, so the radios follow GBP rather than the
            // dollar that was asked for.
            Assert.Equal(("GBP", false, true), (vm.CurrentUser.CurrencyCode, vm.IsCheckedDollar, vm.IsCheckedPound));
            Assert.Equal("GBP", TestApp.Backend.Find(email).Currency);

            TestApp.Offline("run ChangeCurrencyInEuroCommand"); // no answer: the radios show the saved pound again
            Assert.Equal(("GBP", false, true), (vm.CurrentUser.CurrencyCode, vm.IsCheckedEuro, vm.IsCheckedPound));
        }

        [Fact]
        public void TransactionListsShowAllPayInAndPayout()
        {
            var email = TestApp.SignUp();
            // The payout is one hour old and the pay-in two, so the full list shows the payout
            // first.
            OnServer(email, u => { u.Txns.Add(Txn(u, "payin", "EPG", 30.6m, 2)); u.Txns.Add(Txn(u, "payout", "skrill", 15m, 1)); });
            TestApp.Run("run TransactionsCommand");
            var vm = TestApp.Screen<TransactionListViewModel>();
            Assert.Equal(new[] { "Payout", "Pay in" }, vm.UserHistory.Select(t => t.DisplayType));
            // Method codes map to display names: skrill to Skrill, EPG to Credit Card.
            Assert.Equal(new[] { "Skrill", "Credit Card" }, vm.UserHistory.Select(t => t.DisplayPayoutMethod));
            TestApp.Run("run TransactionsPayinCommand");
            Assert.Equal("30.60 €", Assert.Single(vm.UserHistory).SelectedAmountValue);
            TestApp.Run("run TransactionsPayoutCommand");
            // The fixed rate of 30000 is shown as the price of one BTC in euros.
            Assert.Equal(("Payout", "1 BTC = 30000.00 €"), (Assert.Single(vm.UserHistory).DisplayType, vm.UserHistory[0].CryptoExchangeRate));
            // With the server's transactions cleared, the next load is empty and sets
            // ShowNoDataFound.
            OnServer(email, u => u.Txns.Clear());
            TestApp.Run("run TransactionsCommand");
            Assert.True(vm.ShowNoDataFound && vm.UserHistory.Count == 0);
        }

        [Fact]
        public void ProfilePictureIsUploadedAndFetchedBack()
        {
            var email = TestApp.SignUp();
            TestApp.Run("run ProfileCommand", "run UserPicCommand");
            var dash = TestApp.Screen<DashBoardViewModel>();
            Assert.True(dash.ShowAlertBox);
            // Choosing from the library only calls the platform hook, so the bytes are put on the
            // model directly.
            Assert.Contains("[hook] ChooseFromLib()", TestApp.Run("run ChooseFromLibCommand"));
            // The gallery's answer, as the dashboard's view hands it on (002 has no dashboard activity).
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
            dash.UserPicBytes = png;
            TestApp.Run("run UploadProfileCommand");
            Assert.True(dash.IsProfileImage && !dash.IsAddPhotoImage);
            // The upload stores the exact bytes under the "avatar" key.
            Assert.Equal(png, TestApp.Backend.Find(email).Docs["avatar"].Bytes);
            TestApp.Run("run ProfileCommand");
            // After the profile reloads, the picture is a URL under the API's files path, and
            // downloading it returns the same bytes.
            Assert.StartsWith(Environment.GetEnvironmentVariable("SOLVERIO_API_URL") + "files/", dash.UserProfileImage);
            Assert.Equal(png, new HttpClient().GetByteArrayAsync(dash.UserProfileImage).Result);
            Assert.Empty(Phone.Errors);
        }

        /// <summary>Restarts the app on the same data and unlocks it with the PIN, so the dashboard is made anew.</summary>
        static DashBoardViewModel Reopen()
        {
            // keepData keeps the stored account, so the PIN 1234 set at sign-up unlocks it.
            TestApp.Start(keepData: true);
            TestApp.Run("run NavigateToLoginCommand");
            TestApp.EnterPin("1234");
            return TestApp.Screen<DashBoardViewModel>();
        }

        [Fact]
        public void DemoModeAsksForThePinAndTogglesItOnTheBackend()
        {
            var email = TestApp.SignUp();
            TestApp.Backend.SetKycStatus(email, "completed");
            var dash = Reopen();
            // With KYC completed on the backend, demo mode is available and on.
            Assert.True(dash.DemoModeEnabled && dash.IsForDemoMode);
            dash.BaseKYCStatus = null; // as before its background load has answered
            // Turning demo mode off asks for the PIN through the VerifyWithPIN hook.
            Assert.Contains("[hook] VerifyWithPIN()", TestApp.Run("set IsForDemoMode false", "run DemoModeCommand"));
            Assert.True(dash.ShowVerifyWithPIN);
            TestApp.EnterPin("9999");
            // A wrong PIN counts one failure and leaves demo mode on at the backend; the right PIN
            // turns it off and closes the prompt.
            Assert.Equal(("The passcode is not correct (1 failed attempts)", true), (dash.ErrorText, TestApp.Backend.Find(email).DemoMode));
            TestApp.EnterPin("1234");
            Assert.False(TestApp.Backend.Find(email).DemoMode || dash.ShowVerifyWithPIN);
        }

        [Fact]
        public void DemoModeWithDeclinedKycShowsTheContactAlert()
        {
            var email = TestApp.SignUp();
            TestApp.Backend.SetKycStatus(email, "declined");
            var dash = Reopen();
            // With declined KYC the command shows a contact alert instead of the PIN prompt, and
            // demo mode stays on.
            Assert.Contains("[alert] Information: Please contact us at", TestApp.Run("run DemoModeCommand"));
            TestApp.Run("ok");
            Assert.False(dash.ShowVerifyWithPIN);
            Assert.True(TestApp.Backend.Find(email).DemoMode);
        }

        [Fact]
        public void HelpListsTheFaqOpensItsDetailsMailAndLinksAndTheSvdBalance()
        {
            var email = TestApp.SignUp();
            OnServer(email, u => u.Svd = 1234.5m);
            TestApp.Run("run ContactUsCommand", "run ContactUsCommand");
            var help = TestApp.Screen<ContactUsViewModel>();
            // The help list has seven FAQ entries, one flagged ISForSVD.
            Assert.Equal(7, help.FAQList.Count);
            help.SelectFAQCommand.Execute(help.FAQList[0]);
            // The "screen" step runs after the directly executed command, before the opened screen
            // is read.
            TestApp.Run("screen");
            Assert.Same(help.FAQList[0], TestApp.Screen<FAQDetailViewModel>().SelectedFAQ);
            TestApp.Run("run ContactUsCommand", "back");
            help.SelectFAQCommand.Execute(help.FAQList.Single(f => f.ISForSVD));
            TestApp.Run("screen");
            Assert.True(TestApp.Screen<SVDDetailViewModel>().ShowIsFromHelp);
            TestApp.Run("run ContactUsCommand", "run MoreInfoCommand", "back", "back", "run ProfileCommand", "run SVDBalanceCommand");
            // 1234.5 is shown with a thousands separator and two decimals.
            Assert.Equal("1,234.50 SVD", TestApp.Screen<SVDBalanceViewModel>().SVDBalance);
            // Reported.Lines is locked while its last four entries are read: the mail and browser
            // launches from help and More info, in order.
            lock (Reported.Lines)
                Assert.Equal(new[] { "[launcher] mailto:support@solverio.example", "[launcher] mailto:info@app.example", "[launcher] mailto:info@app.example", "[browser] https://ico.company.example/" },
                    Reported.Lines.Skip(Reported.Lines.Count - 4));
        }

        [Fact]
        public void MoreOpensImprintFeeSchedulePrivacyTermsAndAboutUs()
        {
            TestApp.SignUp();
            TestApp.Run("run MoreCommand", "run ImprintCommand");
            TestApp.Screen<ImprintViewModel>();
            var imprint = Assert.IsType<ImprintActivity>(Phone.CurrentActivity);
            // Reads the three imprint text views by id.
            Assert.Equal(new[] { "Go to:http://ec.europa.eu/consumers/odr. You can reach us", "info@app.example", "info@company.example" },
                new[] { "title2_id", "contact_link_id", "company_link_id" }.Select(id => ((TextView)imprint.Views.Single(v => v.IdName == id)).Text));
            // Tapping the company link sends a mail intent carrying the address as its EMAIL
            // extra.
            Assert.Contains("pkg=com.google.android.gm extras={android.intent.extra.EMAIL=[info@company.example]}", TestApp.Run("tap company_link_id"));
            TestApp.Run("back", "run FeesCommand", "run PrivacyCommand", "run TnCCommand");
            // The last three hook lines show each document opened as a PDF by URL, in command
            // order.
            Assert.Equal(new[] { "fee-schedule", "privacy-policy", "terms-and-conditions" }.Select(d => $"[hook] OpenPDF(https://docs.app.example/{d}.pdf)"), Phone.Log.Where(l => l.StartsWith("[hook]")).TakeLast(3));
            TestApp.Run("run AboutUsCommand");
            Assert.Equal(AppConstants.AboutUsLink, TestApp.Screen<AboutUsViewModel>().WebUrl);
            // The fee schedule screen loads its PDF inside a viewer URL, while the privacy screen
            // loads PrivacyLink directly.
            Assert.Contains("[webview] #WebView loads https://drive.google.com/viewerng/viewer?embedded=true&url=https://docs.app.example/fee-schedule.pdf",
                TestApp.Run("back", "open FeeScheduleViewModel"));
            Assert.IsType<FeeScheduleActivity>(Phone.CurrentActivity);
            Assert.Contains("[webview] #WebView loads " + AppConstants.PrivacyLink, TestApp.Run("back", "open PrivacyPolicyViewModel"));
            Assert.IsType<PrivacyPolicyActivity>(Phone.CurrentActivity);
            Assert.Empty(Phone.Errors);
        }
    }
}
