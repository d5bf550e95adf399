/*
 * Shows how a payout ended. The constructor reads IsSkrill and IsPayoutFail from the shared
 * navigation parameters, and PageTitle and Message are computed from those two flags on every
 * read. Both commands lead to the dashboard.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.Payout
{
    /// <summary>
    /// Result of a payout: [IsSkrill] after success (Skrill or bank), [IsPayoutFail] after a
    /// refusal. Both buttons go to the dashboard.
    /// </summary>
    public class PayoutPaymentDoneViewModel : BaseViewModel
    {
        private ICommand _doneCommand;

        public bool IsSkrill { get; }

        public bool IsPayoutFail { get; }

        public string PageTitle => IsPayoutFail ? "Payout failed" : "Payout done";

        /// <summary>
        /// A failure outranks IsSkrill, which only chooses the account named on success. When both
        /// flags are absent, the message names the bank account.
        /// </summary>
        public string Message => IsPayoutFail
            ? "Your payout could not be made. Please try again later."
            : "Your payout is on its way to your " + (IsSkrill ? "Skrill account." : "bank account.");

        public PayoutPaymentDoneViewModel()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter?.Parameters != null)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        // Both keys are tested on every tuple. A value that is not a bool throws,
                        // and the tuples after it are skipped.
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.IsSkrill))
                            IsSkrill = (bool)item.Item2;
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.IsPayoutFail))
                            IsPayoutFail = (bool)item.Item2;
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PayoutPaymentDoneViewModel), ex);
            }
        }

        public ICommand DoneCommand => _doneCommand = _doneCommand ?? new MvxCommand(() => NavigationService.Navigate<DashBoardViewModel>());
        /// <summary>
        /// This returns the same instance as DoneCommand, so Back also navigates to the dashboard
        /// instead of closing to the earlier payout screens.
        /// </summary>
        public ICommand BackCommand => DoneCommand;
    }
}
