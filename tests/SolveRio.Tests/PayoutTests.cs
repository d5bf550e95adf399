/*
 * Covers payouts reached from the dashboard. Funded gives a new user a paid 100 € bank top-up,
 * optionally locked for a time, marks KYC completed and opens the payout options. Bank takes the
 * bank route from those options to the amount screen. Alert returns only a dialog's message and
 * answers it. TestApp.Backend.PayoutLock is shared between tests, so Funded changes it only around
 * its own MarkPaid and then puts it back.
 */
using System;
using System.Globalization;
using System.Linq;
using SolveRio.Backend;
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.KYC;
using SolveRio.ViewModels.MangeAmount;
using SolveRio.ViewModels.Payout;
using Xamarin.Essentials;
using Xunit;

namespace SolveRio.Tests
{
    /// <summary>Payout from the dashboard: helper or options, bank (IBAN, amount, summary, payment), Skrill, wallet.</summary>
    public class PayoutTests
    {
        /// <summary>
        /// Tests type the IBAN without its first two characters, because the country is picked
        /// separately. One test also alters a character to break the check digits.
        /// </summary>
        static readonly string Iban = BackendState.MakeIban("DE", "370400440532013000");

        /// <summary>
        /// Signs up, tops up 100 € by bank transfer (paid by the test, locked for <paramref name="lockFor"/>), sets KYC
        /// completed and taps Payout on the dashboard.
        /// </summary>
        static string Funded(TimeSpan lockFor = default)
        {
            var email = TestApp.SignUp();
            TestApp.Run("run InstantBuyCommand", "set EnteredAmount 100", "run ContinueCommand", "run ContinueCommand", "run BankTransferCommand");
            // The transfer's code is the reference the backend uses to mark this top-up paid.
            var code = TestApp.Screen<PaymentBankTransferViewModel>().BankData.Code;
            var old = TestApp.Backend.PayoutLock;
            // The lock affects only the deposit credited by this MarkPaid. The earlier value is
            // put back straight after, so other top-ups keep the earlier setting.
            TestApp.Backend.PayoutLock = lockFor;
            // Asserted here, so an unknown code fails at this point rather than on a later screen.
            Assert.True(TestApp.Backend.MarkPaid(code));
            TestApp.Backend.PayoutLock = old;
            TestApp.Backend.SetKycStatus(email, "completed");
            // KYC is completed before PayoutCommand, so Payout opens the options and not the
            // helper.
            TestApp.Run("run DoneCommand", "run PayoutCommand");
            TestApp.Screen<PayoutViewModel>();
            return email;
        }

        /// <summary>Payout options → bank: picks the country, types the IBAN without its country code, continues.</summary>
        static PayoutBankViewModel Bank(string iban)
        {
            TestApp.Run("run BankAccountCommand");
            var vm = TestApp.Screen<PayoutBankViewModel>();
            // Index 0 is a "Select a country" placeholder and never a real country.
            Assert.Equal("Select a country", vm.CountryList[0].EnName);
            vm.SelectedCountryCommand.Execute(vm.CountryList.First(c => c.EnName == "Germany"));
            // Substring(2) drops the country code, which the chosen country already supplies.
            TestApp.Run("set IBANnumber " + iban.Substring(2), "run ContinueCommand");
            return vm;
        }

        static string Alert()
        {
            // Unlike KycTests.Ok, the title is dropped. When no dialog is open the result is null,
            // and "ok" is still sent.
            var message = TestApp.Dialog?.Message;
            TestApp.Run("ok");
            return message;
        }

        [Fact]
        public void PayoutOpensTheHelperUntilKycIsCompletedThenTheOptions()
        {
            var email = TestApp.SignUp();
            // Until KYC is completed, Payout opens the helper titled "Payout". From the
            // dashboard's status command the helper is titled "Verification status".
            TestApp.Run("run PersonalDetailCommand", "back", "run PayoutCommand");
            Assert.Equal("Payout", TestApp.Screen<PayoutHelperViewModel>().PageTitle);
            TestApp.Run("back", "run VerificationStatusCommand");
            Assert.Equal("Verification status", TestApp.Screen<PayoutHelperViewModel>().PageTitle);
            TestApp.Run("back", "run PayoutCommand");
            var helper = TestApp.Screen<PayoutHelperViewModel>();
            Assert.Equal(("Payout", false), (helper.PageTitle, helper.IsFromDashBoard));
            TestApp.Run("run VerifyCommand");
            TestApp.Screen<KYCHelperViewModel>();
            TestApp.Backend.SetKycStatus(email, "completed");
            // The two "back" steps leave KYCHelper and the helper, returning to the dashboard.
            TestApp.Run("back", "back", "run PayoutCommand");
            // With no balance, IsForWalletTransfer is false and the wallet transfer is refused
            // with an alert.
            Assert.False(TestApp.Screen<PayoutViewModel>().IsForWalletTransfer);
            TestApp.Run("run WalletTransferCommand");
            Assert.Equal("You do not have enough balance to take this action.", Alert());
        }

        [Fact]
        public void BankPayoutIsDoneAndListedInTheTransactions()
        {
            Funded();
            var bank = Bank(Iban);
            Assert.StartsWith("Germany Bank 37040044", bank.BankDetailMessage);
            var amount = TestApp.Screen<PayoutBankAmountViewModel>();
            Assert.Equal("Balance: 100.00 € (0.00333333 BTC)", amount.BalanceWithLabel);
            // Nothing is locked, so there is no list of locked transactions.
            Assert.Null(amount.UpdateLockedPayoutTransactions);
            TestApp.Run("set EnteredAmount 50", "run ContinueCommand");
            var summary = TestApp.Screen<PayoutSummaryViewModel>();
            Assert.False(summary.IsSkrill);
            // For a bank payout, SendToEmail holds the full IBAN with its country code.
            Assert.Equal(Iban, summary.SendToEmail);
            // The fee is 2% of 50 €, which is 1.00 €, so 49.00 € is due.
            Assert.Equal("2% (1.00 €)", summary.TransactionFeeValue);
            Assert.Equal("49.00 €", summary.AmountDueValue);
            TestApp.Run("run ContinueCommand");
            var done = TestApp.Screen<PayoutPaymentDoneViewModel>();
            Assert.False(done.IsPayoutFail || done.IsSkrill);
            TestApp.Run("run DoneCommand");
            Assert.Equal("Payout", TestApp.Screen<DashBoardViewModel>().UserHistory.First().DisplayType);
            TestApp.Run("run TransactionsCommand", "run TransactionsPayoutCommand");
            var row = Assert.Single(TestApp.Screen<TransactionListViewModel>().UserHistory);
            Assert.Equal(("50.00 €", "Bank transfer"), (row.SelectedAmountValue, row.DisplayPayoutMethod));
        }

        [Fact]
        public void SkrillPayoutIsCheckedThenDone()
        {
            Funded();
            // "not-an-email" fails the general address check. "me@skrill" then passes that check
            // but fails the separate Skrill check.
            TestApp.Run("run SkrillCommand", "set SkrillEmail not-an-email", "set EnteredAmount 20", "run ContinueCommand");
            Assert.Equal("Please Enter a Valid Email Address", Alert());
            TestApp.Run("set SkrillEmail me@skrill", "run ContinueCommand");
            Assert.Equal("Please enter a valid Skrill e-mail address", Alert());
            TestApp.Screen<PayoutSkrillViewModel>();
            TestApp.Run("set SkrillEmail me@skrill.example", "run ContinueCommand");
            var summary = TestApp.Screen<PayoutSummaryViewModel>();
            Assert.True(summary.IsSkrill);
            // On 20 € the 2% fee is 0.40 €, leaving 19.60 € due.
            Assert.Equal(("me@skrill.example", "19.60 €"), (summary.SendToEmail, summary.AmountDueValue));
            TestApp.Run("run ContinueCommand");
            Assert.True(TestApp.Screen<PayoutPaymentDoneViewModel>().IsSkrill);
        }

        [Fact]
        public void SkrillAmountAboveTheBalanceIsRefusedByTheServer()
        {
            Funded();
            // 500 € is above the 100 € balance. The refusal comes from the server, and the Skrill
            // screen stays.
            TestApp.Run("run SkrillCommand", "set SkrillEmail me@skrill.example", "set EnteredAmount 500", "run ContinueCommand");
            Assert.Equal("The amount is more than your available balance", Alert());
            TestApp.Screen<PayoutSkrillViewModel>();
        }

        [Fact]
        public void WalletTransferWithABalanceConfirmsThenComposesTheEmail()
        {
            Funded();
            Assert.True(TestApp.Screen<PayoutViewModel>().IsForWalletTransfer);
            TestApp.Run("run WalletTransferCommand");
            // With a balance, a confirm dialog comes first. Accepting it and sending composes an
            // email, which is recorded in Reported.Lines.
            Assert.Equal("confirm", TestApp.Dialog.Kind);
            TestApp.Run("ok", "run SendCommand");
            TestApp.Screen<PayoutWalletViewModel>();
            // The list is locked during the Contains scan so it is not read while lines are being
            // added.
            lock (Reported.Lines)
                Assert.Contains("[email] to=info@wallet.example subject=Transfer to wallet", Reported.Lines);
        }

        [Fact]
        public void AmountBelowTheMinimumOrAboveTheUnlockedBalanceIsRefused()
        {
            // A two-hour lock leaves all 100 € locked: it is listed as one locked transaction, and
            // the usable balance is 0.00 €.
            Funded(TimeSpan.FromHours(2));
            Bank(Iban);
            var amount = TestApp.Screen<PayoutBankAmountViewModel>();
            var locked = Assert.Single(amount.UpdateLockedPayoutTransactions);
            Assert.Equal("100.00 €(0.00333333 BTC)", locked.DisplayValue);
            Assert.Equal("Balance: 0.00 € (0.00000000 BTC)", amount.BalanceWithLabel);
            // 5 € is below the 10 € minimum.
            TestApp.Run("set EnteredAmount 5", "run ContinueCommand");
            Assert.Equal("Amount should be greater than or equal to 10 €", Alert());
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE"); // a comma-decimal phone; the field types a dot
            try
            {
                // Under de-DE, "9.5" must still be read as 9.5 and give the minimum alert. Read as
                // 95, it would pass the minimum and fail on the balance instead.
                TestApp.Run("set EnteredAmount 9.5", "run ContinueCommand");
            }
            finally
            {
                // Reset to null so later tests run under the default culture even if the step
                // throws.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
            Assert.Equal("Amount should be greater than or equal to 10 €", Alert());
            TestApp.Run("set EnteredAmount 20", "run ContinueCommand");
            // 20 € passes the minimum but is above the unlocked 0.00 €.
            Assert.Equal("Amount should be less than or equal to total amount", Alert());
            TestApp.Screen<PayoutBankAmountViewModel>();
        }

        [Fact]
        public void InvalidIbanShowsTheServerErrorAndARefusedPaymentTheFailure()
        {
            var email = Funded();
            // The first character after the two check digits becomes "9", so the check digits no
            // longer match and the server reports it in red.
            var bank = Bank(Iban.Substring(0, 4) + "9" + Iban.Substring(5));
            Assert.Equal(("The IBAN check digits are not valid", "Red"), (bank.BankDetailMessage, bank.BankDetailMessageColor));
            TestApp.Screen<PayoutBankViewModel>();
            // With no answer from the server the search ends. The message is cleared, and the
            // colour stays "Red".
            TestApp.Offline("run ContinueCommand", "ok"); // no answer: the search ends
            Assert.Equal((null, "Red"), (bank.BankDetailMessage, bank.BankDetailMessageColor));
            TestApp.Run("set IBANnumber " + Iban.Substring(2), "run ContinueCommand", "set EnteredAmount 10", "run ContinueCommand");
            TestApp.Screen<PayoutSummaryViewModel>();
            // The balance is spent elsewhere while the summary is shown: the server refuses the payment.
            TestApp.Backend.Find(email).Btc = 0;
            TestApp.Run("run ContinueCommand");
            // The server refuses the payment, and the done screen reports a failed payout.
            Assert.True(TestApp.Screen<PayoutPaymentDoneViewModel>().IsPayoutFail);
        }
    }
}
