using System;
using MvvmCross;
using SolveRio.Helper.HelperInterface;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.Passcode
{
    /// <summary>
    /// PIN entry after start-up or sign-in. Digits, server check, wrong-attempt count, lock and
    /// forgot PIN all come from VerifyPinCommonViewModel (its validator has the same rules as
    /// VerifyPinValidator); a correct PIN opens the dashboard.
    /// </summary>
    public class VerifyPinViewModel : VerifyPinCommonViewModel
    {
        public string PageTitle => "Enter PIN";

        public VerifyPinViewModel()
        {
            PinCorrectEvent += ProcessPinCorrectEvent;
        }

        private async void ProcessPinCorrectEvent()
        {
            try
            {
                await NavigationService.Navigate<DashBoardViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(VerifyPinViewModel), ex);
            }
        }
    }
}
