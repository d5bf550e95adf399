/*
 * Shows the bank-transfer data for a pay-in. The constructor takes a PaymentURLData from the
 * shared navigation parameter under PaymentBankData. Back closes the page and Done opens the
 * dashboard.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.MangeAmount;
using SolveRio.Utility;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.MangeAmount
{
    /// <summary>
    /// Bank-transfer details to pay in with ([PaymentBankData]): amount, beneficiary, IBAN, BIC and
    /// the reference to quote.
    /// </summary>
    public class PaymentBankTransferViewModel : BaseViewModel
    {
        private ICommand _backCommand;
        private ICommand _doneCommand;

        /// <summary>
        /// Set only in the constructor; stays null when the parameter is missing, and the title is
        /// then null too.
        /// </summary>
        public PaymentURLData BankData { get; }

        public string PageTitle => BankData?.PageTitle;

        public PaymentBankTransferViewModel()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter?.Parameters != null)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.PaymentBankData))
                            BankData = (PaymentURLData)item.Item2;
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PaymentBankTransferViewModel), ex);
            }
        }

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(() => NavigationService.Close(this));
        /// <summary>
        /// Done goes straight to the dashboard rather than back through the payment pages.
        /// </summary>
        public ICommand DoneCommand => _doneCommand = _doneCommand ?? new MvxCommand(() => NavigationService.Navigate<DashBoardViewModel>());
    }
}
