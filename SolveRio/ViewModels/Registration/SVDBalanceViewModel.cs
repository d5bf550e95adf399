/*
 * Shows a balance passed in through the navigation parameters, formatted as a number with
 * thousands separators and two decimals followed by " SVD". The constructor runs Init to fill
 * SVDBalance. Beyond that, the screen only has a back command and a contact command, which opens a
 * fixed web address in the system browser through Xamarin.Essentials Browser.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Properties;
using SolveRio.Utility;
using Xamarin.Essentials;

namespace SolveRio.ViewModels.Registration
{
    public class SVDBalanceViewModel : BaseViewModel
    {
        public string PageTitle { get { return "SVD balance"; } }

        public Action<string> OpenEmailClient;

        private string _SVDBalance;
        public string SVDBalance
        {
            get
            {
                return _SVDBalance;
            }
            set
            {
                _SVDBalance = value;
                RaisePropertyChanged(() => SVDBalance);
            }
        }

        private ICommand _backCommand;
        private ICommand _contactUsCommand;
        /// <summary>
        /// Template for the shown text: {0} is replaced by the formatted amount.
        /// </summary>
        private string SVDBalanceFormat = "{0} SVD";

        public SVDBalanceViewModel()
        {
            Init();
        }

        void Init()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter != null && navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        // Only the balance key is read. If it is absent, SVDBalance stays null.
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.SVDBalance))
                        {
                            string balanceText = (string)item.Item2;
                            if (!string.IsNullOrEmpty(balanceText))
                            {
                                // Both parsing and formatting use the current culture. For
                                // example, "1234.5" parses to 1234.5 and shows as "1,234.50". Text
                                // that is not a number throws and is handled by the catch.
                                var formattedBalance = Convert.ToDecimal(balanceText).ToString("#,##0.00");
                                SVDBalance = string.Format(SVDBalanceFormat, formattedBalance);
                            }
                            else
                            {
                                // A null or empty value shows "0 SVD", with no decimals, unlike
                                // the formatted path.
                                SVDBalance = string.Format(SVDBalanceFormat, "0");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Besides logging, the catch sets ButtonEnabled to true, and SVDBalance keeps
                // whatever value it had.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(SVDBalanceViewModel), ex);
            }
        }

        #region Commands
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        public ICommand ContactUsCommand
        {
            get
            {
                _contactUsCommand = _contactUsCommand ?? new MvxCommand(ProcessContactUsCommand);
                return _contactUsCommand;
            }
        }

        #endregion

        #region Handlers

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }
        private async void ProcessContactUsCommand()
        {
            try
            {
                // Opens the fixed address in the system browser. Any exception from the call is
                // only logged.
                await Browser.OpenAsync("https://app.bancor.network/?from=0xbdEB4b83251Fb146687fa19D1C660F99411eefe3");
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(SVDBalanceViewModel), ex);
            }
        }
        #endregion
    }
}
