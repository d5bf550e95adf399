/*
 * Covers the first screens. A new install moves from splash through the tutorial to welcome, and
 * sign-up ends on the dashboard.
 */
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.Registration;
using SolveRio.ViewModels.Splash;
using SolveRio.ViewModels.Tutorial;
using Xunit;

namespace SolveRio.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewInstallGoesFromSplashThroughTutorialToWelcome()
        {
            // Start begins with no account, unlike SignUp, so the splash screen leads to the
            // tutorial.
            TestApp.Start();
            TestApp.Screen<SplashViewModel>();
            TestApp.Run("run NavigateToLoginCommand");
            TestApp.Screen<TutorialViewModel>();
            TestApp.Run("run TryNowCommand");
            TestApp.Screen<WelcomeViewModel>();
        }

        [Fact]
        public void SignUpReachesTheDashboard()
        {
            // SignUp is the same step every KYC and payout test begins with, so this test checks
            // it on its own.
            TestApp.SignUp();
            TestApp.Screen<DashBoardViewModel>();
        }
    }
}
