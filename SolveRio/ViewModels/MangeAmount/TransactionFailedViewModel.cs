/*
 * Shows a failed payment and offers two ways on. The constructor reads the PaymentURL string from
 * the shared navigation parameter. Try again closes this page so the previous page shows again,
 * while Done and Back both open the dashboard.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.MangeAmount
{
    /// <summary>
    /// Shown after a failed card payment ([PaymentURL]): back to the payment page (which keeps its
    /// payment code) to try again, or go to the dashboard.
    /// </summary>
    public class TransactionFailedViewModel : BaseViewModel
    {
        private ICommand _tryAgainCommand;
        private ICommand _doneCommand;

        /// <summary>
        /// Null when the parameter is missing; a non-string value makes the cast throw, which is
        /// logged.
        /// </summary>
        public string PaymentUrl { get; }

        public string PageTitle => "Payment failed";

        public TransactionFailedViewModel()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter?.Parameters != null)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.PaymentURL))
                            PaymentUrl = (string)item.Item2;
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(TransactionFailedViewModel), ex);
            }
        }

        public ICommand TryAgainCommand => _tryAgainCommand = _tryAgainCommand ?? new MvxCommand(() => NavigationService.Close(this));
        public ICommand DoneCommand => _doneCommand = _doneCommand ?? new MvxCommand(() => NavigationService.Navigate<DashBoardViewModel>());
        /// <summary>
        /// Back is the same instance as Done, so leaving by back also goes to the dashboard.
        /// </summary>
        public ICommand BackCommand => DoneCommand;
    }
}
