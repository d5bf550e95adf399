/*
 * Lets the user pick a payout method and, for wallet transfers, write an email. PayoutViewModel
 * reads an IsForWalletTransfer flag from the shared navigation parameters in its constructor and
 * routes its commands to the bank, Skrill or wallet pages; the wallet page opens only when that
 * flag is true and the user confirms a fee dialog. PayoutWalletViewModel opens the device email
 * composer with a fixed recipient and subject. Command handlers log exceptions and set
 * ButtonEnabled back to true so the buttons work again after a failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Properties;
using SolveRio.Services.Dashboard;
using SolveRio.Utility;
using Xamarin.Essentials;

namespace SolveRio.ViewModels.Payout
{
    public class PayoutViewModel : BaseViewModel
    {
        //Property
        #region Property
        public string PageTitle => "Payout";

        /// <summary>
        /// False unless the previous page passed the flag; when false, WalletTransferCommand only
        /// shows an insufficient-balance alert.
        /// </summary>
        private bool _isForWalletTransfer;
        public bool IsForWalletTransfer
        {
            get => _isForWalletTransfer;
            set
            {
                _isForWalletTransfer = value;
                RaisePropertyChanged(() => IsForWalletTransfer);
            }
        }
        #endregion

        //Command
        #region Command
        private ICommand _backCommand;
        /// <summary>
        /// Each command is created on first access and cached in its field.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);

        private ICommand _bankAccountCommand;
        public ICommand BankAccountCommand => _bankAccountCommand = _bankAccountCommand ?? new MvxCommand(ProcessBankAccountCommand);

        private ICommand _skrillCommand;
        public ICommand SkrillCommand => _skrillCommand = _skrillCommand ?? new MvxCommand(ProcessSkrillCommand);

        private ICommand _BitcoinTransferCommand;
        public ICommand BitcoinTransferCommand => _BitcoinTransferCommand = _BitcoinTransferCommand ?? new MvxCommand(ProcessToBitcoinTransferCommand);

        private ICommand _WalletTransferCommand;
        /// <summary>
        /// An async command, because its handler awaits a confirmation dialog and navigation.
        /// </summary>
        public ICommand WalletTransferCommand => _WalletTransferCommand = _WalletTransferCommand ?? new MvxAsyncCommand(ProcessToWalletTransferCommand);
        #endregion

        //Initialize
        #region Initialize
        public PayoutViewModel()
        {
            // Checks every navigation parameter; the last IsForWalletTransfer entry wins. A value
            // that is not a bool makes the cast throw, and the exception is logged with the flag
            // left false.
            try
            {
                //Get Passed parametres
                var navigationParam = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParam != null && navigationParam.Parameters != null && navigationParam.Parameters.Count > 0)
                {
                    foreach (var item in navigationParam.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.IsForWalletTransfer))
                        {
                            this.IsForWalletTransfer = (bool)item.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ButtonEnabled comes from BaseViewModel; it is set back to true so the page stays
                // usable after the error.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutViewModel", ex);
            }
        }
        #endregion

        #region Functions

        #region BackCommand
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }
        #endregion

        #region BankAccountCommand
        private void ProcessBankAccountCommand()
        {
            try
            {
                NavigationService.Navigate<PayoutBankViewModel>();
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutViewModel", ex);
            }
        }
        #endregion

        #region SkrillCommand
        private void ProcessSkrillCommand()
        {
            try
            {
                NavigationService.Navigate<PayoutSkrillViewModel>();
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutViewModel", ex);
            }
        }
        #endregion

        #region BitcoinTransferCommand
        private void ProcessToBitcoinTransferCommand()
        {
            try
            {
                NavigationService.Navigate<PayoutSkrillViewModel>();
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutViewModel", ex);
            }
        }
        #endregion

        #region WalletTransferCommand
        /// <summary>
        /// Confirms first, then navigates: the flag decides between the fee confirmation and the
        /// balance alert.
        /// </summary>
        private async Task ProcessToWalletTransferCommand()
        {
            try
            {
                if (IsForWalletTransfer)
                {
                    var isConfirmed = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                    {
                        Message = "There will be a transfer fee of 0.0002 BTC automatically deducted from your wallet. \nDo you want to continue?",
                        OkText = "Yes",
                        CancelText = "No",
                    });

                    // Navigates only when the user taps Yes; No leaves the user on this page.
                    if (isConfirmed)
                        await NavigationService.Navigate<PayoutWalletViewModel>();
                }
                else
                {
                    UserDialogs.Instance.Alert(new AlertConfig
                    {
                        Message = "You do not have enough balance to take this action.",
                        OkText = AppResources.Lbl_OK
                    });
                }
               
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutViewModel", ex);
            }
        }
        #endregion

        #endregion
    }

    public class PayoutWalletViewModel : BaseViewModel
    {
        //Property
        #region Property
        public string PageTitle => "Payout";
        /// <summary>
        /// The fixed recipient used by SendCommand's email.
        /// </summary>
        public string ToEmailID => "info@wallet.example";

        #endregion

        //Command
        #region Command
        private ICommand _backCommand;
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);

        private ICommand _SendCommand;
        public ICommand SendCommand => _SendCommand = _SendCommand ?? new MvxAsyncCommand(ProcessToSendCommand);
        #endregion

        #region Functions

        #region BackCommand
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }
        #endregion

        #region SendCommand
        /// <summary>
        /// Opens the device email composer. Errors from composing, including devices without email
        /// support, are caught by the inner handlers and ignored without any message to the user.
        /// </summary>
        private async Task ProcessToSendCommand()
        {
            try
            {
                try
                {
                    // Xamarin.Essentials Email.ComposeAsync opens the platform composer with this
                    // subject and recipient and an empty body for the user to fill in.
                    await Email.ComposeAsync(new EmailMessage
                    {
                        Subject = "Transfer to wallet",
                        Body = "",
                        To = new List<string> { ToEmailID }
                    });
                }
                catch (FeatureNotSupportedException)
                {
                    // Email is not supported on this device
                }
                catch (Exception)
                {
                    // Some other exception occurred
                }
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutWalletViewModel", ex);
            }
        }
        #endregion

        #endregion
    }
}
