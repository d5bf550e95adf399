/*
 * Decides whether the user may start verification. The constructor reads IsFromDashBoard from the
 * shared navigation parameters, marks IsDoneForRetry when it is set, and then starts LoadKYCStatus
 * without waiting for it. When the status arrives it sets VerifyEnabled and VerificationMessage.
 * Until then, the verify command uses the defaults declared on the fields.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Services.Dashboard;
using SolveRio.Utility;
using SolveRio.ViewModels.KYC;

namespace SolveRio.ViewModels.Payout
{
    /// <summary>
    /// "Verify your account first": shown for a payout by an unverified user, or as the
    /// verification status from the dashboard ([IsFromDashBoard]=true). Verify opens the KYC steps
    /// while the status allows a new attempt (no, init, retry), as on the dashboard.
    /// </summary>
    public class PayoutHelperViewModel : BaseViewModel
    {
        /// <summary>
        /// Verify stays enabled with the default message until a status arrives. It also stays that
        /// way when the request fails or the server returns no status.
        /// </summary>
        private bool _verifyEnabled = true;
        private string _verificationMessage = "Please verify your account before you pay out.";
        private ICommand _backCommand;
        private ICommand _verifyCommand;

        #region PROPERTIES

        /// <summary>
        /// This is a get-only property, so only the constructor can set it.
        /// </summary>
        public bool IsFromDashBoard { get; }

        public string PageTitle => IsFromDashBoard ? "Verification status" : "Payout";

        public bool VerifyEnabled
        {
            get => _verifyEnabled;
            set
            {
                _verifyEnabled = value;
                RaisePropertyChanged(() => VerifyEnabled);
            }
        }

        public string VerificationMessage
        {
            get => _verificationMessage;
            set
            {
                _verificationMessage = value;
                RaisePropertyChanged(() => VerificationMessage);
            }
        }

        #endregion

        public PayoutHelperViewModel()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter?.Parameters != null)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.IsFromDashBoard))
                            IsFromDashBoard = (bool)item.Item2;
                    }
                }
                // The dashboard opens this screen by itself on a "retry" status until this is set.
                if (IsFromDashBoard)
                    IsDoneForRetry = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PayoutHelperViewModel), ex);
            }
            // GetAwaiter() only starts the task, so the constructor returns before the status is
            // known. LoadKYCStatus catches its own exceptions.
            LoadKYCStatus().GetAwaiter();
        }

        #region COMMANDS

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(() => NavigationService.Close(this));
        public ICommand VerifyCommand => _verifyCommand = _verifyCommand ?? new MvxCommand(ProcessVerifyCommand);

        private void ProcessVerifyCommand()
        {
            // When Verify is disabled, the tap repeats whatever message the status set, for
            // example the server's comment.
            if (VerifyEnabled)
                NavigationService.Navigate<KYCHelperViewModel>();
            else
                UserDialogs.Instance.Alert(VerificationMessage, null, OKLabel);
        }

        #endregion

        private async Task LoadKYCStatus()
        {
            try
            {
                var response = await DashboardService.ProcessToGetKYCStatus();
                // The status is lower-cased, so "RETRY" and "Retry" both match "retry" below. A
                // missing response, data or status leaves the defaults in place.
                var status = response?.Data?.KycStatus?.ToLower();
                if (status == null)
                    return;
                // Any other value, for example "pending", disables Verify. Without a server
                // comment the message then becomes "Your verification status is pending.".
                VerifyEnabled = status == "no" || status == "init" || status == "retry";
                // A server comment replaces the message even while Verify stays enabled. With
                // Verify enabled and no comment, the default message is kept.
                if (!string.IsNullOrEmpty(response.Data.KycComment))
                    VerificationMessage = response.Data.KycComment;
                else if (!VerifyEnabled)
                    VerificationMessage = "Your verification status is " + status + ".";
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PayoutHelperViewModel), ex);
            }
        }
    }
}
