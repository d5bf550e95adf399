using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.MangeAmount
{
    /// <summary>
    /// Shown after a failed card payment ([PaymentURL]): try the payment page again, or go to the
    /// dashboard.
    /// </summary>
    public class TransactionFailedViewModel : BaseViewModel
    {
        private ICommand _tryAgainCommand;
        private ICommand _doneCommand;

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

        public ICommand TryAgainCommand => _tryAgainCommand = _tryAgainCommand ?? new MvxCommand(ProcessTryAgainCommand);
        public ICommand DoneCommand => _doneCommand = _doneCommand ?? new MvxCommand(() => NavigationService.Navigate<DashBoardViewModel>());
        public ICommand BackCommand => DoneCommand;

        private void ProcessTryAgainCommand()
        {
            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
            {
                new Tuple<string, object>(AppConstants.NavigationParamKeys.PaymentURL, PaymentUrl)
            };
            NavigationService.Navigate<PaymentGatewayViewModel>();
        }
    }
}
