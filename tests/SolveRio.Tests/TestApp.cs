using System;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Android.App;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using SolveRio.Backend;
using SolveRio.ViewModels.Passcode;
using SolveRio.ViewModels.Registration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolveRio.Tests
{
    /// <summary>
    /// One backend replacement for the test run (in-process, on a free loopback port) and the app started on the phone
    /// stand-in as the README's start command starts it. Every test begins with <see cref="Start"/>: a fresh data folder,
    /// so the app starts as a new install.
    /// </summary>
    public static class TestApp
    {
        private static BackendState _backend;

        public static BackendState Backend
        {
            get
            {
                lock (typeof(TestApp))
                {
                    if (_backend == null)
                    {
                        var (app, state) = BackendServer.Start(0);
                        Environment.SetEnvironmentVariable("SOLVERIO_API_URL", BackendServer.BaseUrl(app));
                        _backend = state;
                    }
                    return _backend;
                }
            }
        }

        /// <summary>Starts the app; with <paramref name="keepData"/> it restarts on the data of the run before.</summary>
        public static void Start(bool keepData = false)
        {
            _ = Backend;
            if (!keepData)
                Environment.SetEnvironmentVariable("SOLVERIO_DATA_DIR", Path.Combine(Path.GetTempPath(), "solverio-test-" + Guid.NewGuid().ToString("N")));
            Phone.Start(typeof(SolveRio.Droid.MainApplication).Assembly);
        }

        /// <summary>Runs typed lines on the phone, one after the other; returns what the last one printed.</summary>
        public static string Run(params string[] lines)
        {
            string output = null;
            foreach (var line in lines)
                output = Phone.Execute(line);
            return output;
        }

        public static IMvxViewModel Current => Phone.CurrentViewModel;

        /// <summary>Null dereferences the app has logged so far (each is caught and logged where it happens).</summary>
        public static int NullReferences => Phone.Log.Count(l => l.Contains(nameof(NullReferenceException)));

        /// <summary>Runs typed lines with the device offline, so each server call fails as on a network failure.</summary>
        public static void Offline(params string[] lines)
        {
            CrossConnectivity.Current.IsConnected = false;
            try
            {
                Run(lines);
            }
            finally
            {
                CrossConnectivity.Current.IsConnected = true;
            }
        }

        /// <summary>The screen shown, which must be a <typeparamref name="T"/> (given a few seconds on a loaded machine).</summary>
        public static T Screen<T>() where T : class
        {
            for (var i = 0; i < 100 && !(Phone.CurrentViewModel is T); i++)
                System.Threading.Thread.Sleep(100);
            return Assert.IsType<T>(Phone.CurrentViewModel);
        }

        /// <summary>The oldest dialog that waits for an answer.</summary>
        public static PendingDialog Dialog => UserDialogs.Pending.FirstOrDefault();

        /// <summary>A new e-mail address for a test's own account.</summary>
        public static string NewEmail() => "user" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";

        /// <summary>
        /// Welcome → Register → VerifyEmail with the mailed code → CreatePin → ConfirmPin → Dashboard, as a user does it.
        /// </summary>
        public static string SignUp(string email = null, string password = "Passw0rd!", string pin = "1234")
        {
            email ??= NewEmail();
            Start();
            Run("run NavigateToLoginCommand", "run TryNowCommand", "run IAmNewCommand",
                "set EmailAddress " + email, "set Password " + password, "set CPassword " + password, "set IsTermAgree true",
                "run RegisterCommand");
            Screen<VerifyEmailViewModel>();
            Run("set VerificationCode " + Backend.LastCode(email), "run VerifyCommand");
            Screen<CreatePinViewModel>();
            EnterPin(pin);
            Screen<ConfirmPinViewModel>();
            EnterPin(pin);
            return email;
        }

        /// <summary>Types the four digits of a PIN screen and sends them.</summary>
        public static string EnterPin(string pin) =>
            Run($"set OTP1 {pin[0]}", $"set OTP2 {pin[1]}", $"set OTP3 {pin[2]}", $"set OTP4 {pin[3]}", "run SendCodeCommand");
    }
}
