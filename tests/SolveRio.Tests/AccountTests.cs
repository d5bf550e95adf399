/*
 * Drives the app's account flows end to end. Each test starts an install through TestApp, sets
 * view-model properties by reflection as bindings would, and runs commands. It then checks the
 * current screen, the wording of the dialog, the backend's user record and what IPersistData has
 * stored. The helpers build on one another: Fresh walks to a welcome choice, Register and Verify
 * create an account and confirm it with the newest mailed code, and SignUp adds two PIN entries to
 * reach the dashboard. Backend accounts survive Fresh, so a later phase of a test can log in to an
 * account made earlier.
 */
using System;
using System.Linq;
using Android.App;
using MvvmCross;
using SolveRio.Helper.HelperInterface;
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.Passcode;
using SolveRio.ViewModels.Registration;
using SolveRio.ViewModels.Splash;
using Xunit;

namespace SolveRio.Tests
{
    /// <summary>Account jobs (issue 6): start, register, PINs, login, social sign-in, passwords, log out, tokens.</summary>
    public class AccountTests
    {
        /// <summary>
        /// The one password the helpers register and log in with. The mismatch cases differ from it
        /// only in the last character ("Passw0rd?"), and tests that change it pass the new value
        /// explicitly.
        /// </summary>
        private const string Pw = "Passw0rd!";

        /// <summary>
        /// Resolved from the container on every read, never kept in a field, so each call reaches
        /// whatever IPersistData is registered at that moment, including after TestApp.Start.
        /// </summary>
        private static IPersistData Data => Mvx.IoCProvider.Resolve<IPersistData>();

        /// <summary>Answers the oldest dialog (ok or cancel) and returns its message.</summary>
        private static string Answer(string answer = "ok")
        {
            // Read before answering, because the answer can close this dialog and open the next
            // one, as the forgot-PIN dialog follows the lock message. With no dialog open the
            // message is null, and the caller's Assert.Equal then fails.
            var message = TestApp.Dialog?.Message;
            TestApp.Run(answer);
            return message;
        }

        /// <summary>Fills the screen's properties as its bindings would, then runs the command (one phone line).</summary>
        private static void Do(string command, params (string Name, object Value)[] values)
        {
            var vm = TestApp.Current;
            // Each name is looked up on the view model's runtime type. A misspelt name gives a
            // null PropertyInfo and throws, and a value of the wrong type makes SetValue throw.
            // Only the named properties change, so a second Do on the same screen keeps the
            // earlier fields.
            foreach (var (name, value) in values)
                vm.GetType().GetProperty(name).SetValue(vm, value);
            TestApp.Run("run " + command);
        }

        /// <summary>
        /// Splits a four-character PIN with ranges: "1234" gives OTP1 "1", OTP2 "2", OTP3 "3" and
        /// OTP4 "4". A shorter string makes a range throw, and a longer one puts the rest in OTP4
        /// ("12345" gives "45").
        /// </summary>
        private static void Pin(string pin) =>
            Do("SendCodeCommand", ("OTP1", pin[..1]), ("OTP2", pin[1..2]), ("OTP3", pin[2..3]), ("OTP4", pin[3..]));

        private static void LogIn(string email, string password = Pw) => Do("LogInCommand", ("EmailAddress", email), ("Password", password));

        /// <summary>A fresh install: Splash → Tutorial → Welcome, then <paramref name="command"/>.</summary>
        private static void Fresh(string command)
        {
            // Start is called without keepData, unlike the restarts that pass keepData: true, so
            // no local login, PIN or attempt count is carried over.
            TestApp.Start();
            TestApp.Run("run NavigateToLoginCommand", "run TryNowCommand", "run " + command);
        }

        /// <summary>A fresh install: Welcome → Register → VerifyEmail.</summary>
        private static string Register(string email = null)
        {
            // With no address given, a new one comes from TestApp.NewEmail. It is returned so the
            // caller can verify the account and log in with it.
            email ??= TestApp.NewEmail();
            Fresh("IAmNewCommand");
            Do("RegisterCommand", ("EmailAddress", email), ("Password", Pw), ("CPassword", Pw), ("IsTermAgree", true));
            return email;
        }

        /// <summary>
        /// Uses the newest code the backend holds for the address, so after a resend the
        /// replacement code is entered.
        /// </summary>
        private static void Verify(string email) => Do("VerifyCommand", ("VerificationCode", TestApp.Backend.LastCode(email)));

        /// <summary>Register → VerifyEmail → CreatePin → ConfirmPin (1234) → Dashboard.</summary>
        private static string SignUp()
        {
            var email = Register();
            Verify(email);
            // The first entry goes to CreatePin and the second to ConfirmPin. Entering a different
            // PIN the second time would stay on ConfirmPin.
            Pin("1234");
            Pin("1234");
            // Called only for its check of the current screen; the returned view model is not
            // needed.
            TestApp.Screen<DashBoardViewModel>();
            return email;
        }

        [Fact]
        public void StoredLoginStartsOnTheDashboardWhileSplashWouldAskForThePin()
        {
            // SignUp leaves a login and a PIN stored, and the restart below keeps that data.
            SignUp();
            TestApp.Start(keepData: true);
            // AppStart.NavigateToFirstViewModel: on Android a stored login skips Splash and opens the dashboard.
            TestApp.Screen<DashBoardViewModel>();
            // Splash's own stored-login branch (the iOS start) verifies the token and asks for the stored PIN.
            TestApp.Run("open SplashViewModel", "run NavigateToLoginCommand");
            TestApp.Screen<VerifyPinViewModel>();
            // The PIN chosen in SignUp is accepted.
            Pin("1234");
            TestApp.Screen<DashBoardViewModel>();
        }

        [Fact]
        public void RegisterVerifiesTheMailedCodeAndResendReplacesIt()
        {
            var email = TestApp.NewEmail();
            Fresh("IAmNewCommand");
            // CPassword differs from Pw in its last character only, which is enough for the
            // confirmation check to refuse.
            Do("RegisterCommand", ("EmailAddress", email), ("Password", Pw), ("CPassword", "Passw0rd?"), ("IsTermAgree", true));
            Assert.Equal("Password and confirmed password should be same", Answer());
            // A refused registration must not create a backend user.
            Assert.Null(TestApp.Backend.Find(email));
            // Only CPassword is corrected. The address, password and terms box keep the values
            // from the first attempt.
            Do("RegisterCommand", ("CPassword", Pw));
            TestApp.Screen<VerifyEmailViewModel>();
            var first = TestApp.Backend.LastCode(email);
            // A resend must issue a new code, so the first and second codes differ.
            TestApp.Run("run ResendCommand");
            var second = TestApp.Backend.LastCode(email);
            Assert.NotEqual(first, second);
            // The count is taken before the offline commands, so the assertion below shows they
            // raised no NullReferenceException.
            var nulls = TestApp.NullReferences;
            TestApp.Offline("run ResendCommand", "ok");
            TestApp.Offline("set VerificationCode " + second, "run VerifyCommand", "ok");
            // After both offline failures the screen is still VerifyEmail, its button is enabled
            // again and the second code is still current.
            Assert.Equal((nulls, true, second), (TestApp.NullReferences, TestApp.Screen<VerifyEmailViewModel>().ButtonEnabled, TestApp.Backend.LastCode(email)));
            // The first code is stale after the resend and is refused.
            Do("VerifyCommand", ("VerificationCode", first));
            Assert.Equal("The code is not correct", Answer());
            Do("VerifyCommand", ("VerificationCode", second));
            TestApp.Screen<CreatePinViewModel>();
            Assert.True(TestApp.Backend.Find(email).Verified);

            // A second fresh install reaches Register through Login's sign-in link and tries the
            // address that is now taken.
            Fresh("LoginInCommand");
            TestApp.Run("run SignInWithCommand");
            Do("RegisterCommand", ("EmailAddress", email), ("Password", Pw), ("CPassword", Pw), ("IsTermAgree", true));
            Assert.Equal("This e-mail address is already registered", Answer());
            TestApp.Screen<RegisterViewModel>();
        }

        [Fact]
        public void ConfirmedPinOpensTheDashboardAndIsKeptForTheUser()
        {
            var email = Register();
            Verify(email);
            Pin("1234");
            // A different confirmation is refused and stays on ConfirmPin; the retried 1234
            // matches the PIN from CreatePin.
            Pin("4321");
            Assert.Equal("Wrong PIN", Answer());
            TestApp.Screen<ConfirmPinViewModel>();
            Pin("1234");
            TestApp.Screen<DashBoardViewModel>();
            Assert.Equal("1234", TestApp.Backend.Find(email).Passcode);
            // The Contains check relies on UserPIN being stored directly before UserEmail in the
            // PIN data.
            Assert.Contains($"\"UserPIN\":\"1234\",\"UserEmail\":\"{email}\"", Data.GetPinData());
            Assert.True(Data.GetIsPinSet());
        }

        [Fact]
        public void LoginShowsTheServersMessageOrGoesToVerifyPinOrCreatePin()
        {
            var email = SignUp();
            // Logging out leads to Welcome, where LoginInCommand opens the login screen.
            TestApp.Run("run LogOutCommand", "run LoginInCommand");
            LogIn(email, "Wrong0000");
            Assert.Equal("The password is not correct", Answer());
            TestApp.Screen<LoginViewModel>();
            // Same install, right password: the PIN is still stored locally, so VerifyPin follows.
            LogIn(email);
            TestApp.Screen<VerifyPinViewModel>();

            // After a fresh install no PIN is stored locally, so the same login leads to
            // CreatePin, even though the backend still holds the passcode.
            Fresh("LoginInCommand");
            LogIn(email);
            TestApp.Screen<CreatePinViewModel>();
        }

        [Fact]
        public void LoginBranchesOnUnverifiedEmailMissingPasscodeAndMissingTerms()
        {
            var email = Register();
            Fresh("LoginInCommand");
            // The account is registered but not verified, so login goes to VerifyEmail and carries
            // the address over.
            LogIn(email);
            Assert.Equal(email, TestApp.Screen<VerifyEmailViewModel>().EmailAddress); // 444
            Verify(email);
            TestApp.Screen<CreatePinViewModel>();

            // The account is verified but no PIN was created, so login asks for one.
            Fresh("LoginInCommand");
            LogIn(email);
            TestApp.Screen<CreatePinViewModel>(); // 447

            // Clearing HasTnc on the backend record makes the next login ask for the terms first.
            TestApp.Backend.Find(email).HasTnc = false;
            Fresh("LoginInCommand");
            LogIn(email);
            TestApp.Screen<RegisterCheckViewModel>(); // 446
            Do("ContinueCommand", ("IsChecked", true));
            TestApp.Screen<CreatePinViewModel>();
            Assert.True(TestApp.Backend.Find(email).HasTnc);
        }

        [Theory]
        [InlineData("facebook")]
        [InlineData("google")]
        [InlineData("apple")]
        public void SocialSignInOfANewAccountAsksForTheTermsThenThePin(string provider)
        {
            var email = TestApp.NewEmail();
            Fresh("LoginInCommand");
            // The Facebook sign-in reads the address from SOLVERIO_SIGNIN_EMAIL. Google and Apple
            // take provider:email as the command's argument.
            if (provider == "facebook")
            {
                Environment.SetEnvironmentVariable("SOLVERIO_SIGNIN_EMAIL", email);
                TestApp.Run("run FacebookLogInCommand");
            }
            else
                TestApp.Run($"run {(provider == "google" ? "GoogleAuthCommand" : "AppleAuthCommand")} {provider}:{email}");
            TestApp.Screen<RegisterCheckViewModel>();
            // Continue with the box unticked must be refused before the ticked retry.
            TestApp.Run("run ContinueCommand");
            Assert.Equal("Please accept Terms and Conditions.", Answer());
            Do("ContinueCommand", ("IsChecked", true));
            TestApp.Screen<CreatePinViewModel>();
            Pin("1234");
            Pin("1234");
            TestApp.Screen<DashBoardViewModel>();
            var user = TestApp.Backend.Find(email);
            // The backend records the provider name and the accepted terms.
            Assert.Equal((provider, true), (user.Provider, user.HasTnc));
            TestApp.Backend.ExpireTokens(email);
            TestApp.Run("run LogOutCommand"); // renewed with the refresh token that RegisterCheck stored
            TestApp.Screen<WelcomeViewModel>();
            // No dialog means the expired token was renewed without a session-expired message.
            Assert.Null(TestApp.Dialog);
        }

        [Fact]
        public void VerifyPinCountsWarnsLocksAndForgotPinReturnsToWelcome()
        {
            var email = SignUp();
            TestApp.Run("run LogOutCommand", "run LoginInCommand");
            LogIn(email);
            // One wrong PIN counts one attempt and reports it in ErrorText, with no dialog.
            Pin("0000");
            var pin = TestApp.Screen<VerifyPinViewModel>();
            Assert.Equal((1, "The passcode is not correct (1 failed attempts)"), (pin.NumberOfAttempt, pin.ErrorText));
            Pin("1234");
            TestApp.Screen<DashBoardViewModel>();
            // A correct PIN resets the stored count to zero.
            Assert.Equal(0, Data.GetPinAttempt());

            TestApp.Run("run LogOutCommand", "run LoginInCommand");
            LogIn(email);
            // Failures one to three raise no dialog. The fourth warns that one attempt remains,
            // and the fifth offers a PIN reset, which cancel declines, leaving Login with 5
            // attempts stored.
            for (int i = 0; i < 3; i++)
                Pin("0000");
            Assert.Null(TestApp.Dialog);
            Pin("0000");
            Assert.Equal("1 more attempt remains until the app is locked for the next 5 minutes.", Answer());
            Pin("0000");
            Assert.Equal("You have entered an incorrect pin several times.Try after 5 minutes else reset PIN?", Answer("cancel"));
            TestApp.Screen<LoginViewModel>();
            Assert.Equal(5, Data.GetPinAttempt());

            // A login inside the five minutes shows the lock message at once. Ok on the Forgot
            // your PIN? dialog that follows then clears the PIN on the backend and locally, and
            // logs out.
            LogIn(email);
            Assert.StartsWith("You have entered an incorrect pin several times.Try after 5 minutes", Answer());
            Assert.Equal("Forgot your PIN?", TestApp.Dialog.Title);
            Answer();
            TestApp.Screen<WelcomeViewModel>();
            Assert.Null(TestApp.Backend.Find(email).Passcode);
            Assert.DoesNotContain(email, Data.GetPinData());
            Assert.Equal((false, 0), (Data.GetIsUserLogin(), Data.GetPinAttempt()));

            // The tenth failure logs out with no forgot-PIN choice left to cancel.
            TestApp.Run("run LoginInCommand");
            LogIn(email);
            // After the reset, the login needs a new PIN, entered twice as at sign-up.
            Pin("1234");
            Pin("1234");
            TestApp.Run("run LogOutCommand", "run LoginInCommand");
            // Nine attempts, with the last one six minutes ago, is past the five-minute lock. The
            // next wrong PIN may therefore be entered and becomes the tenth.
            Data.SetPinAttempt(9);
            Data.SetLastPinAttempt(DateTime.Now.AddMinutes(-6));
            LogIn(email);
            Pin("0000");
            Assert.Equal("You have entered an incorrect pin several times.You have to login again.", Answer());
            Assert.Null(TestApp.Dialog);
            TestApp.Screen<WelcomeViewModel>();
            Assert.Equal((false, 0, null), (Data.GetIsUserLogin(), Data.GetPinAttempt(), TestApp.Backend.Find(email).Passcode));
        }

        [Fact]
        public void ForgotPasswordResetsItWithTheMailedCode()
        {
            var email = SignUp();
            TestApp.Run("run LogOutCommand", "run LoginInCommand", "run ForgottPasswordCommand");
            Do("SendCodeCommand", ("EmailAddress", email));
            TestApp.Screen<ResetPasswordViewModel>();
            // The reset uses the code the backend has just recorded for this address.
            Do("ConfirmCommand", ("VerificationCode", TestApp.Backend.LastCode(email)), ("Password", "NewPassw0rd"), ("CPassword", "NewPassw0rd"));
            Assert.Equal("Your password is changed, please log in", Answer());
            TestApp.Screen<WelcomeViewModel>();
            TestApp.Run("run LoginInCommand");
            LogIn(email);
            // The old password Pw is refused from now on.
            Assert.Equal("The password is not correct", Answer());
            LogIn(email, "NewPassw0rd");
            TestApp.Screen<CreatePinViewModel>(); // the forgotten password also dropped the stored PIN
        }

        [Fact]
        public void ChangePasswordNeedsTheOldOneAndTheNewOneWorksAtTheNextLogin()
        {
            var email = SignUp();
            TestApp.Run("run ChangePasswordCommand");
            // The old password is wrong and the new fields match, so the refusal names the old
            // password.
            Do("ConfirmCommand", ("OldPassword", "Wrong0000"), ("NewPassword", "NewPassw0rd"), ("CnewPassword", "NewPassw0rd"));
            Assert.Equal("The old password is not correct", Answer());
            // Only OldPassword is corrected; the new-password fields keep their values.
            Do("ConfirmCommand", ("OldPassword", Pw));
            Assert.Equal("Your password is changed", Answer());
            TestApp.Screen<DashBoardViewModel>();
            TestApp.Run("run LogOutCommand", "run LoginInCommand");
            LogIn(email, "NewPassw0rd");
            // VerifyPin rather than CreatePin: unlike a forgotten password, a change keeps the
            // stored PIN.
            TestApp.Screen<VerifyPinViewModel>();
        }

        [Fact]
        public void ExpiredTokensAreRenewedInParallelAndAnUnusableRefreshTokenEndsTheSession()
        {
            var email = SignUp();
            TestApp.Run("run VerificationStatusCommand");
            // Counts the renew calls already in the phone's request log, so only the increase is
            // checked.
            var renewals = Phone.Log.Count(l => l.Contains("auth/token/renew"));
            TestApp.Backend.ExpireTokens(email);
            TestApp.Run("back"); // the dashboard's two reloads are answered 401 and renew in parallel
            // Each of the two reloads can renew on its own, so at least two renewals are logged.
            Assert.True(Phone.Log.Count(l => l.Contains("auth/token/renew")) >= renewals + 2);
            Assert.Null(TestApp.Dialog);
            TestApp.Screen<DashBoardViewModel>();
            renewals = Phone.Log.Count(l => l.Contains("auth/token/renew"));
            TestApp.Backend.ExpireTokens(email);
            TestApp.Run("run LogOutCommand"); // answered 401: renewed, then retried
            TestApp.Screen<WelcomeViewModel>();
            // Exactly one renewal: the logout call was answered 401 once and then retried.
            Assert.Equal(renewals + 1, Phone.Log.Count(l => l.Contains("auth/token/renew")));
            // With the login flag false and no access token, the restart with kept data opens
            // Splash instead of the dashboard.
            Assert.Equal((false, null), (Data.GetIsUserLogin(), Data.GetAccessToken()));
            TestApp.Start(keepData: true);
            TestApp.Screen<SplashViewModel>();

            TestApp.Run("run NavigateToLoginCommand", "run TryNowCommand", "run LoginInCommand");
            LogIn(email);
            Pin("1234");
            // refreshToo also makes the refresh token unusable, so the next 401 cannot be renewed.
            TestApp.Backend.ExpireTokens(email, refreshToo: true);
            TestApp.Run("run ChangePasswordCommand");
            // The password change itself is valid, so the only reason for its refusal is the lost
            // session.
            Do("ConfirmCommand", ("OldPassword", Pw), ("NewPassword", "NewPassw0rd"), ("CnewPassword", "NewPassw0rd"));
            Assert.Equal("Your session expired, please re-login", Answer());
            TestApp.Screen<WelcomeViewModel>();
            Assert.False(Data.GetIsUserLogin());
            // The handler (of the splash, built logged out) logged the user out and dropped the PIN.
            Assert.Null(Data.GetAccessToken());
            // GetPinData may give null once the PIN data is dropped; ?? "" turns that into an
            // empty string, which cannot contain the address.
            Assert.DoesNotContain(email, Data.GetPinData() ?? "");
        }

        [Fact]
        public void ValidatorsRefuseAHarmlessMistakeOnEachScreen()
        {
            // Runs the command and checks the refusal text. It also checks by reference that the
            // same view model is still current, so the refusal navigated nowhere.
            void Refused(string message, string command, params (string, object)[] values)
            {
                var screen = TestApp.Current;
                Do(command, values);
                Assert.Equal(message, Answer());
                Assert.Same(screen, TestApp.Current);
            }

            var email = SignUp();
            TestApp.Run("run ChangePasswordCommand");
            // All fields are valid except that the new password equals the old one.
            Refused("Old Password and New password should not be same", "ConfirmCommand", ("OldPassword", Pw), ("NewPassword", Pw), ("CnewPassword", Pw));
            // back returns from ChangePassword to the dashboard, and the user logs out from there.
            TestApp.Run("back", "run LogOutCommand", "run LoginInCommand");
            Refused("Please Enter a Valid Email Address", "LogInCommand", ("EmailAddress", "user@"), ("Password", Pw));
            LogIn(email);
            // OTP4 is never set on this VerifyPin screen, so only three digits are present.
            Refused("Please Enter Your Fourth Pin", "SendCodeCommand", ("OTP1", "1"), ("OTP2", "2"), ("OTP3", "3"));
            Fresh("LoginInCommand");
            TestApp.Run("run ForgottPasswordCommand");
            Refused("Please Enter a Valid Email Address", "SendCodeCommand", ("EmailAddress", "user"));
            Do("SendCodeCommand", ("EmailAddress", email));
            // The code has the needed six digits, so only the password mismatch is refused.
            Refused("Password and confirmed password should be same", "ConfirmCommand", ("VerificationCode", "123456"), ("Password", "NewPassw0rd"), ("CPassword", "NewPassw0rd?"));

            var other = TestApp.NewEmail();
            Fresh("IAmNewCommand");
            // IsTermAgree is never set on this new Register screen, so the terms check refuses;
            // the next Do only ticks the box.
            Refused("Please accept Terms and Conditions.", "RegisterCommand", ("EmailAddress", other), ("Password", Pw), ("CPassword", Pw));
            Do("RegisterCommand", ("IsTermAgree", true));
            Refused("Verification Code should be 6 digit", "VerifyCommand", ("VerificationCode", "12345"));
            Verify(other);
            // OTP1 is left unset while the other three are filled, the reverse of the fourth-digit
            // case above.
            Refused("Please Enter Your First Pin", "SendCodeCommand", ("OTP2", "2"), ("OTP3", "3"), ("OTP4", "4"));
        }
    }
}
