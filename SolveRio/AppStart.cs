/*
 * Picks the first screen. NavigateToFirstViewModel sends a user stored as logged in to the
 * dashboard and anyone else to the splash screen. The constructor also fires StartApp, which on
 * non-Android devices goes straight to splash. If that navigation throws, it tries the tutorial,
 * and if that fails too the error is only logged.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.Splash;
using SolveRio.ViewModels.Tutorial;
using IMvxNavigationService = MvvmCross.Navigation.IMvxNavigationService;

namespace SolveRio
{
    public class AppStart : MvxAppStart
    {
        private readonly IMvxNavigationService _navigationService;

        public AppStart(IMvxApplication application, IMvxNavigationService navigationService)
               : base(application, navigationService)
        {
            _navigationService = navigationService;
            StartApp();
        }

        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            // The login flag comes from persisted storage, so a stored login survives restarts.
            bool login = Mvx.IoCProvider.Resolve<IPersistData>().GetIsUserLogin();
            if (login)
            {
                return NavigationService.Navigate<DashBoardViewModel>();
            }

            return NavigationService.Navigate<SplashViewModel>();
        }

        /// <summary>
        /// This is async void, so the constructor cannot await it and navigation finishes after
        /// construction returns. Errors are handled only by the catch blocks inside.
        /// </summary>
        async void StartApp()
        {
            try
            {
                // The comparison is case-sensitive, so only a device type of exactly "android"
                // skips this navigation.
                if (!AppUtility.GetDeviceType().Equals("android"))
                {
                    await NavigationService.Navigate<SplashViewModel>();
                }


            }
            catch (Exception)
            {
                try
                {
                    await NavigationService.Navigate<TutorialViewModel>();
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(AppStart), ex);
                }
            }
        }
    }
}
