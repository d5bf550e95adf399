/*
 * Lets the user pick the amount for a conversion rule on a slider whose bounds come from the
 * dashboard, then sends that amount to the server. The constructor calls Init, which takes the
 * DashboardData parameter from the shared INavigationParameter store and sets the shared currency
 * symbol and the minimum, maximum and current amounts. Setting SetAmount also rebuilds the
 * ShowSetAmount display text. Confirm checks the amount against the minimum and saves it through
 * DashboardService while a loading indicator shows. On success it moves to the done screen;
 * otherwise it shows the server's message.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SolveRio.Utility;
using MvvmCross.Navigation;
using SolveRio.Helper.HelperInterface;
using System.Globalization;
using SolveRio.Models.ApiResponse.Dashboard;

namespace SolveRio.ViewModels.Dashboard
{
    /// <summary>
    /// Set rule view model.
    /// </summary>
    public class SetRuleViewModel : BaseViewModel
    {
        #region Public Properties

        #region Delegates

        /// <summary>
        /// Invoked by Init after the amounts are loaded; a null delegate is skipped.
        /// </summary>
        public Action ShowSliderValue;

        #endregion

        /// <summary>
        /// gets page title
        /// </summary>
        public string PageTitle => "Conversion rule";

        private string _showSetAmount;
        public string ShowSetAmount
        {
            get
            {
                return _showSetAmount;
            }
            set
            {
                _showSetAmount = string.Format("{0:0.00}", value);
                RaisePropertyChanged(() => ShowSetAmount);
            }
        }

        private double _setAmount;
        public double SetAmount
        {
            get
            {
                return _setAmount;
            }
            set
            {
                _setAmount = value;
                // Example: 12.5 becomes "12.50" under invariant culture, so with a dot and never a
                // comma. AmountFormat then appends a space and the currency symbol, giving "12.50
                // €" when the symbol is €.
                ShowSetAmount = string.Format(AmountFormat, value.ToString("0.00", CultureInfo.InvariantCulture));
                RaisePropertyChanged(() => SetAmount);
            }
        }

        private double _minAmount;
        public double MinAmount
        {
            get
            {
                return _minAmount;
            }
            set
            {
                _minAmount = value;
                RaisePropertyChanged(() => MinAmount);
            }
        }


        private double _maxAmount;
        public double MaxAmount
        {
            get
            {
                return _maxAmount;
            }
            set
            {
                _maxAmount = value;
                RaisePropertyChanged(() => MaxAmount);
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so both formats hold the currency
        /// symbol as it was when the instance was created, before Init assigns the one from the
        /// dashboard data.
        /// </summary>
        private string AmountFormat = "{0} " + BaseViewModel.CurrencySymbol;
        /// <summary>
        /// Example with MinAmount 1 and symbol €: "Amount must be at least 1.00€". Unlike
        /// AmountFormat, there is no space before the symbol.
        /// </summary>
        private string MinAmountFormat = "Amount must be at least {0}" + BaseViewModel.CurrencySymbol;
        #endregion

        #region Commands

        private ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        private ICommand _confirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                _confirmCommand = _confirmCommand ?? new MvxCommand(ProcessConfirmCommand);
                return _confirmCommand;
            }
        }
        #endregion

        #region Constructors

        public SetRuleViewModel()
        {
            Init();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to initialise all modules and within the provider
        /// </summary>
        private void Init()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter != null && navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.DashBoardData))
                        {
                            var dashboardData = (DashboardData)item.Item2;
                            // Assigned through the static BaseViewModel member, so every view
                            // model that reads the symbol sees the new value.
                            CurrencySymbol = dashboardData.CurrencySymbol;
                            // Parsed as decimal under invariant culture, so "2.50" reads as 2.5.
                            // Text that cannot be parsed throws, and the catch leaves the
                            // remaining amounts unset.
                            MinAmount = System.Convert.ToDouble(decimal.Parse(dashboardData.MinTweetAmount, CultureInfo.InvariantCulture));
                            MaxAmount = System.Convert.ToDouble(decimal.Parse(dashboardData.MaxTweetAmount, CultureInfo.InvariantCulture));
                            // TweetAmount is turned into text first and then parsed the same way;
                            // the SetAmount setter also refreshes the display text.
                            SetAmount = System.Convert.ToDouble(decimal.Parse(dashboardData.TweetAmount.ToString(), CultureInfo.InvariantCulture));
                            ShowSliderValue?.Invoke();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("SetRuleViewModel", ex);
            }
        }

        /// <summary>
        /// Processes the confirm command.
        /// </summary>
        private async void ProcessConfirmCommand()
        {
            try
            {
                // Only the lower bound is checked here. With MinAmount 5 and SetAmount 4.99,
                // control goes to the alert branch and no request is sent.
                if(SetAmount >= MinAmount)
                {
                    Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.EnteredAmountEvent);

                    // Shown before the request and stopped after either outcome below; the catch
                    // also stops it if the request throws.
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                    var response = await Services.Dashboard.DashboardService.ProcessToSetTweetAmount(SetAmount);
                    // A null response counts as failure through the null-conditional, but shows no
                    // alert, because the inner check needs a response.
                    if (response?.Code == AppConstants.SuccessCode)
                    {
                        Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.ConfirmConversionRuleEvent);
                        // Navigation is awaited before the indicator is stopped below.
                        await NavigationService.Navigate<SetRuleDoneViewModel>();
                    }
                    else
                    {
                        if (response != null)
                        {
                            UserDialogs.Instance.Alert(new AlertConfig
                            {
                                Message = response.Message,
                                OkText = OKLabel,
                                OnAction = () =>
                                {
                                    // Runs when the user dismisses the alert and re-enables the
                                    // button state held by the base view model.
                                    ButtonEnabled = true;
                                }
                            });
                        }
                    }
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }
                else
                {
                    UserDialogs.Instance.Alert(string.Format(MinAmountFormat, MinAmount.ToString("0.00", CultureInfo.InvariantCulture)), null, OKLabel);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("SetRuleViewModel", ex);
            }
        }  

        /// <summary>
        /// Processes the go back command.
        /// </summary>
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        #endregion

    }
}
