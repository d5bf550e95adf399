/*
 * Covers the pending-posts list and the top-ups that start on the dashboard: converting pending
 * posts, instant buy, bank transfer and card payment. SignUpWithRule sets a 2 € rule, so a new
 * account's three pending posts add up to 6 €. ToConfirm walks from the dashboard through the
 * funding summary to the payment options and returns the summary model. The tests then check
 * formatted amounts, the transaction the backend records, the dialogs and the analytics events.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using MvvmCross;
using SolveRio.Backend;
using SolveRio.Droid.Services;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.MangeAmount;
using Xunit;

namespace SolveRio.Tests
{
    /// <summary>Pending posts and top-up jobs from the dashboard, against the in-process backend.</summary>
    public class FundingTests
    {
        /// <summary>Signs up and sets a rule of 2 € a post (the new account has three pending posts).</summary>
        static string SignUpWithRule()
        {
            var email = TestApp.SignUp();
            TestApp.Run("run GetStartedCommand", "set SetAmount 2", "run ConfirmCommand", "run GotItCommand");
            TestApp.Screen<DashBoardViewModel>();
            return email;
        }

        /// <summary>Dashboard → convert pending amount → FundingSummary → PaymentConfirmOption.</summary>
        static FundingSummaryViewModel ToConfirm(params string[] lines)
        {
            // Given no lines, it converts the pending amount from the dashboard; instant buy
            // passes its own lines instead.
            TestApp.Run(lines.Length > 0 ? lines : new[] { "run ConvertAmmountCommand" });
            var summary = TestApp.Screen<FundingSummaryViewModel>();
            TestApp.Run("run ContinueCommand");
            TestApp.Screen<PaymentConfirmOptionViewModel>();
            return summary;
        }

        [Fact]
        public void PendingPostsListDeleteOneAndDeleteAll()
        {
            var email = SignUpWithRule();
            TestApp.Run("run PendingAmountCommand");
            var vm = TestApp.Screen<PendingAmountViewModel>();
            Assert.Equal(3, vm.PendingTweets.Count);
            // Three posts at 2 € make 6.00 €.
            Assert.Equal("6.00 €", vm.TotalPendingAmount);
            var first = vm.PendingTweets[0];
            // The command is executed directly, and the "screen" step follows before the result is
            // read.
            vm.DeleteTweetCommand.Execute(first);
            TestApp.Run("screen");
            // Deleting one post takes off 2 €, from 6.00 to 4.00, and the backend keeps two posts.
            Assert.Equal("4.00 €", vm.TotalPendingAmount);
            Assert.DoesNotContain(vm.PendingTweets, t => t.TweetId == first.TweetId);
            Assert.Equal(2, TestApp.Backend.Find(email).Tweets.Count);
            // Delete all asks for confirmation, given here with "ok".
            TestApp.Run("run DeleteAllCommand", "ok");
            Assert.Empty(vm.PendingTweets);
            Assert.Equal("0.00 €", vm.TotalPendingAmount);
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void BankTransferTopUpShowsDetailsAndAppearsOnTheDashboard()
        {
            var email = SignUpWithRule();
            var summary = ToConfirm().Summary;
            // The fee is 2% of the pending total: 6.00 × 0.02 = 0.12, so 6.12 is due.
            Assert.Equal(("6.00", "0.12", "6.12", 3), (summary.TotalPendingAmount, summary.TransactionFeeAmount, summary.TotalAmountDue, summary.TotalPendingTweets));
            TestApp.Run("run BankTransferCommand");
            var bank = TestApp.Screen<PaymentBankTransferViewModel>().BankData;
            // Bank transfer creates one BTFR transaction for the amount due, carrying the three
            // posts; its code serves as the reference number.
            var txn = TestApp.Backend.Find(email).Txns.Single();
            Assert.Equal(("BTFR", 6.12m, 3), (txn.Method, txn.Amount, txn.Tweets));
            Assert.Equal(("SolveRio Payments", BackendState.BeneficiaryIban, txn.Code, "6.12 €"), (bank.Beneficiary, bank.IBAN, bank.ReferenceNumber, bank.DisplayAmount));
            Assert.False(string.IsNullOrEmpty(bank.BIC));

            TestApp.Run("run DoneCommand");
            var dash = TestApp.Screen<DashBoardViewModel>();
            var payin = Assert.Single(dash.BankPayinHistory);
            Assert.Equal("Processing 6.12 €", payin.SelectedAmountValue);
            // Opening the pending pay-in from the dashboard shows the same bank details again.
            dash.ShowPayinTransactionDetailCommand.Execute(payin);
            TestApp.Run("screen");
            var again = TestApp.Screen<PaymentBankTransferViewModel>().BankData;
            Assert.Equal((bank.Beneficiary, bank.IBAN, bank.BIC, bank.ReferenceNumber), (again.Beneficiary, again.IBAN, again.BIC, again.ReferenceNumber));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public async Task CardTopUpFailsWhileUnpaidAndSucceedsOnceMarkedPaid()
        {
            var email = SignUpWithRule();
            // The cast to the concrete type gives access to its recorded Events.
            var analytics = (FirebaseAnalytics)Mvx.IoCProvider.Resolve<IFirebaseAnalytics>();
            ToConfirm();
            TestApp.Run("run CreditCardCommand");
            var gateway = TestApp.Screen<PaymentGatewayViewModel>();
            var txn = TestApp.Backend.Find(email).Txns.Single();
            // Card payment creates an unpaid EPG transaction whose code is the gateway's code and
            // the end of its payment URL.
            Assert.Equal(("EPG", "unpaid", txn.Code), (txn.Method, txn.Status, gateway.Code));
            Assert.EndsWith("pay/" + txn.Code, gateway.PaymentUrl);
            // The backend's payment page reports the unpaid state.
            Assert.Contains("Status: unpaid", await new HttpClient().GetStringAsync(gateway.PaymentUrl));

            TestApp.Run("run PaymentFailureCommand");
            // The failure screen keeps the URL, and trying again returns to the very same gateway
            // model.
            Assert.Equal(gateway.PaymentUrl, TestApp.Screen<TransactionFailedViewModel>().PaymentUrl);
            TestApp.Run("run TryAgainCommand");
            Assert.Same(gateway, TestApp.Screen<PaymentGatewayViewModel>());

            // Unpaid, the first top-up is not stored; paid, it is, and only once.
            TestApp.Run("run PaymentSuccessCommand", "back");
            Assert.Empty(TestApp.Backend.Find(email).Events);
            // MarkPaid returns true for the known code, so the next success is stored.
            Assert.True(TestApp.Backend.MarkPaid(txn.Code));
            TestApp.Run("run PaymentSuccessCommand");
            TestApp.Screen<FundingDoneViewModel>();
            // A second success after going back must not add another event, which the Single check
            // on the analytics confirms.
            TestApp.Run("back", "run PaymentSuccessCommand");
            Assert.Contains("first_top_up", TestApp.Backend.Find(email).Events);
            Assert.Single(analytics.Events, e => e == FirebasePanelEvent.FirstTopUp);
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void InstantBuyRefusesLessThanTheMinimumAndPaysInInstantly()
        {
            var email = TestApp.SignUp();
            TestApp.Run("run InstantBuyCommand", "set EnteredAmount 0.5", "run ContinueCommand");
            // 0.5 is below the minimum of 1, so a dialog refuses it and the instant-buy screen
            // stays.
            Assert.Contains("greater than or equal to 1", TestApp.Dialog.Message);
            TestApp.Run("ok");
            TestApp.Screen<InstantBuyViewModel>();
            var summary = ToConfirm("set EnteredAmount 25", "run ContinueCommand").Summary;
            // 25 € plus 2% is 25.50, with no posts involved.
            Assert.Equal(("25.00", "25.50", 0), (summary.TotalPendingAmount, summary.TotalAmountDue, summary.TotalPendingTweets));
            Assert.True(TestApp.Screen<PaymentConfirmOptionViewModel>().InitiatePaymentRequestValue.InstantPayin);
            TestApp.Run("run BankTransferCommand");
            // The bank transfer page takes the instant-buy title.
            Assert.Equal("Bitcoin Instant Buy", TestApp.Screen<PaymentBankTransferViewModel>().PageTitle);
            var txn = TestApp.Backend.Find(email).Txns.Single();
            Assert.Equal((25.50m, 0), (txn.Amount, txn.Tweets));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void PendingPostsKeepTheirListWhenDeletingFailsOrIsCancelled()
        {
            var email = SignUpWithRule();
            TestApp.Run("run PendingAmountCommand");
            var vm = TestApp.Screen<PendingAmountViewModel>();
            var first = vm.PendingTweets[0];
            vm.DeleteTweetCommand.Execute(first);
            TestApp.Run("screen");
            // A second delete of the same post fails at the backend with the dialog below.
            vm.DeleteTweetCommand.Execute(first);
            TestApp.Run("screen");
            Assert.Equal("No such pending tweet", TestApp.Dialog.Message);
            // Cancelling delete all keeps the two remaining posts both in the app and on the
            // backend.
            TestApp.Run("ok", "run DeleteAllCommand", "cancel");
            Assert.Equal(2, vm.PendingTweets.Count);
            Assert.Equal(2, TestApp.Backend.Find(email).Tweets.Count);
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void FundingSummaryNeedsARuleAndKeepsToTheFundingLimit()
        {
            var email = TestApp.SignUp();
            TestApp.Run("run ConvertAmmountCommand");
            // Without a rule, converting shows this dialog, and continuing anyway leaves the
            // summary null.
            Assert.Equal("Please set your rule", TestApp.Dialog.Message);
            TestApp.Run("ok", "run ContinueCommand");
            Assert.Null(TestApp.Screen<FundingSummaryViewModel>().Summary);

            // 6000 € is over the funding limit: the summary flags it, continue is refused with a
            // dialog, and no transaction is recorded.
            TestApp.Run("back", "run InstantBuyCommand", "set EnteredAmount 6000", "run ContinueCommand");
            Assert.True(TestApp.Screen<FundingSummaryViewModel>().Summary.HasFundingLimit);
            TestApp.Run("run ContinueCommand");
            Assert.StartsWith("The amount exceeds your funding limit", TestApp.Dialog.Message);
            TestApp.Run("ok");
            TestApp.Screen<FundingSummaryViewModel>();
            Assert.Empty(TestApp.Backend.Find(email).Txns);
            Assert.Empty(Phone.Errors);
        }
    }
}
