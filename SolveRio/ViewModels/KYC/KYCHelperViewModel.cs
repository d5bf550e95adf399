/*
 * Starts account verification. Back closes this screen. Continue logs a KYC-started analytics
 * event, then stores a navigation parameter list that the personal details step reads, and then
 * opens that step. A failure anywhere in Continue is logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;

namespace SolveRio.ViewModels.KYC
{
    /// <summary>
    /// Start of account verification (from BaseViewModel.VerifyAccountCommand): explains the
    /// steps, then opens the personal details step for editing.
    /// </summary>
    public class KYCHelperViewModel : BaseViewModel
    {
        private ICommand _backCommand;
        private ICommand _continueCommand;

        public string PageTitle => "Verify your account";

        /// <summary>
        /// Each command is created on the first get and cached, so every binding shares one
        /// instance.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private void ProcessContinueCommand()
        {
            // Order matters: if the analytics call throws, neither the parameters nor the
            // navigation happen.
            try
            {
                Mvx.IoCProvider.Resolve<IFirebaseAnalytics>().PrintFirebaseAnalytics(FirebasePanelEvent.KYCStarted, true);
                // IsFromDashBoard=false replaces any older list, so saving goes on to the address
                // step.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.IsFromDashBoard, false)
                };
                NavigationService.Navigate<PersonalDetailViewModel>();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the user stays on this screen with no message.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(KYCHelperViewModel), ex);
            }
        }
    }
}
