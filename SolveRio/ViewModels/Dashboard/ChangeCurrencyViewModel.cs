/*
 * Lets the user pick one of three currencies (EUR, USD, GBP) through three check flags, and sends
 * the choice to the server. ViewAppeared sets the flags from CurrentUser.CurrencyCode and raises
 * CurrencyChanged so the view redraws. Each currency command sets the flags first, raises
 * CurrencyChanged, then calls ProcessChageCurrencyCommand with the stored code and the requested
 * code. CurrentUser.CurrencyCode is the shared state: server replies, error dialogs and
 * GetProfileData all write it, and ViewAppeared is reused to resync the flags from it.
 */
using System;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Acr.UserDialogs;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models;
using SolveRio.Models.ApiRequest.Dashboard;
using SolveRio.Models.ApiResponse.Dashboard;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Dashboard;
using SolveRio.Utility;
using static MvvmCross.Mvx;

namespace SolveRio.ViewModels.Dashboard
{
    public class ChangeCurrencyViewModel : BaseViewModel
    {
        #region Constructor

        public ChangeCurrencyViewModel()
        {
        }

        #endregion

        #region Actions

        /// <summary>
        /// Raised after the three flags are set so the view can redraw its radio controls; every
        /// call is null-checked, so the view model works with no subscriber.
        /// </summary>
        public Action CurrencyChanged;
        #endregion

        #region Properties

        public string PageTitle => "Change currency";

        /// <summary>
        /// Exactly one of the three flags is true after ViewAppeared or after a command that
        /// changes the currency; the setters themselves do not enforce this.
        /// </summary>
        bool _isCheckedEuro;
        public bool IsCheckedEuro
        {
            get { return _isCheckedEuro; }
            set
            {
                _isCheckedEuro = value;
                RaisePropertyChanged(() => IsCheckedEuro);
            }
        }

        bool _isCheckedDollar;
        public bool IsCheckedDollar
        {
            get { return _isCheckedDollar; }
            set
            {
                _isCheckedDollar = value;
                RaisePropertyChanged(() => IsCheckedDollar);
            }
        }

        bool _isCheckedPound;
        public bool IsCheckedPound
        {
            get { return _isCheckedPound; }
            set
            {
                _isCheckedPound = value;
                RaisePropertyChanged(() => IsCheckedPound);
            }
        }
        #endregion

        #region Commands

        ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                // Created on first read and cached, so repeated reads by bindings share one
                // instance; the other commands follow the same pattern.
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        ICommand _changeCurrencyInEuroCommand;
        public ICommand ChangeCurrencyInEuroCommand
        {
            get
            {
                _changeCurrencyInEuroCommand = _changeCurrencyInEuroCommand ?? new MvxCommand(ProcessChangeCurrencyInEuroCommand);
                return _changeCurrencyInEuroCommand;
            }
        }

        ICommand _changeCurrencyInDollarCommand;
        public ICommand ChangeCurrencyInDollarCommand
        {
            get
            {
                _changeCurrencyInDollarCommand = _changeCurrencyInDollarCommand ?? new MvxCommand(ProcessChangeCurrencyInDollarCommand);
                return _changeCurrencyInDollarCommand;
            }
        }

        ICommand _changeCurrencyInPoundsCommand;
        public ICommand ChangeCurrencyInPoundsCommand
        {
            get
            {
                _changeCurrencyInPoundsCommand = _changeCurrencyInPoundsCommand ?? new MvxCommand(ProcessChangeCurrencyInPoundsCommand);
                return _changeCurrencyInPoundsCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps the stored code onto the flags: "USD" selects dollar, "GBP" selects pound, and any
        /// other value, including "EUR", null or an unknown code, selects euro. For example, a
        /// stored "CHF" shows euro checked. It also re-enables the button, which is why the change
        /// and profile paths call it to restore the flags.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ButtonEnabled = true;
            if (CurrentUser.CurrencyCode == "USD")
            {
                IsCheckedEuro = false;
                IsCheckedDollar = true;
                IsCheckedPound = false;
            }
            else if (CurrentUser.CurrencyCode == "GBP")
            {
                IsCheckedEuro = false;
                IsCheckedDollar = false;
                IsCheckedPound = true;
            }
            else
            {
                IsCheckedEuro = true;
                IsCheckedDollar = false;
                IsCheckedPound = false;
            }

            // Raised only after all three flags are assigned, so the view reads a consistent
            // state.
            CurrencyChanged?.Invoke();
        }

        void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        /// <summary>
        /// Choosing the currency already stored only re-asserts its flag and makes no server call.
        /// Otherwise the flags and CurrencyChanged update before the request, so the UI shows the
        /// new choice while the call runs.
        /// </summary>
        void ProcessChangeCurrencyInEuroCommand()
        {
            try
            {
                if (CurrentUser.CurrencyCode != "EUR")
                {
                    IsCheckedEuro = true;
                    IsCheckedDollar = false;
                    IsCheckedPound = false;

                    CurrencyChanged?.Invoke();

                    // The stored code is still unchanged here, so it goes out as the old currency;
                    // it is overwritten later, from the server reply.
                    ProcessChageCurrencyCommand(CurrentUser.CurrencyCode, "EUR");
                }
                else
                {
                    IsCheckedEuro = true;
                }
            }
            catch (Exception ex)
            {
                // ProcessChageCurrencyCommand is async void, so this catch only sees exceptions
                // raised before its first await; later ones are handled by its own catch.
                IoCProvider.Resolve<IAppLogger>().DebugLog("ChangeCurrencyViewModel", ex);
            }
        }

        /// <summary>
        /// Same flow as the euro command, for "USD".
        /// </summary>
        void ProcessChangeCurrencyInDollarCommand()
        {
            try
            {
                if (CurrentUser.CurrencyCode != "USD")
                {
                    IsCheckedEuro = false;
                    IsCheckedDollar = true;
                    IsCheckedPound = false;

                    CurrencyChanged?.Invoke();

                    ProcessChageCurrencyCommand(CurrentUser.CurrencyCode, "USD");
                }
                else
                {
                    IsCheckedDollar = true;
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLogger>().DebugLog("ChangeCurrencyViewModel", ex);
            }
        }

        /// <summary>
        /// Same flow as the euro command, for "GBP".
        /// </summary>
        void ProcessChangeCurrencyInPoundsCommand()
        {
            try
            {
                if (CurrentUser.CurrencyCode != "GBP")
                {
                    IsCheckedEuro = false;
                    IsCheckedDollar = false;
                    IsCheckedPound = true;

                    CurrencyChanged?.Invoke();

                    ProcessChageCurrencyCommand(CurrentUser.CurrencyCode, "GBP");
                }
                else
                {
                    IsCheckedPound = true;
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLogger>().DebugLog("ChangeCurrencyViewModel", ex);
            }
        }

        /// <summary>
        /// On code 200 the stored currency becomes the code the server returns, not newCurrency. On
        /// code 450 the message is shown, and after dismissal the profile is reloaded to re-sync
        /// the radios. No response redraws the radios from the unchanged stored code. On any
        /// other code, dismissal resets the stored currency to "EUR", but the radios are not
        /// redrawn until the next ViewAppeared. If an exception is thrown, the radios keep the
        /// selection made before the call.
        /// </summary>
        async void ProcessChageCurrencyCommand(string oldCurrency, string newCurrency)
        {
            try
            {
                // The indicator is stopped right after the await whatever the reply, and the catch
                // below also stops it when the call throws.
                IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                ChangeCurrencyResponse response = await DashboardService.ProcessToChangeCurrency(new ChangeCurrencyRequest()
                {
                    OldCurrencyCode = oldCurrency,
                    NewCurrencyCode = newCurrency
                });
                IoCProvider.Resolve<IAppLoader>().StopIndicator();

                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    // The flags are not redrawn here; they already show newCurrency from the
                    // calling command.
                    CurrentUser.CurrencyCode = response.Data.CurrencyCode;
                }
                else if (response == null)
                {
                    // A null response means the call failed; the radios go back to the saved code.
                    ViewAppeared();
                }
                else if (response.Code == AppConstants.PageRefreshCode)
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = response.Message,
                        OkText = OKLabel,
                        OnAction = () =>
                        {
                            // GetProfileData is async void and not awaited, so ButtonEnabled is
                            // set before the profile arrives; the flags change later, when it
                            // calls ViewAppeared.
                            GetProfileData();
                            ButtonEnabled = true;
                        }
                    });
                }
                else
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = response.Message,
                        OkText = OKLabel,
                        OnAction = () =>
                        {
                            ButtonEnabled = true;
                            CurrentUser.CurrencyCode = "EUR";
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                IoCProvider.Resolve<IAppLoader>().StopIndicator();
                IoCProvider.Resolve<IAppLogger>().DebugLog("ChangeCurrencyViewModel", ex);
            }
        }

        /// <summary>
        /// Reloads the stored currency from the profile and redraws the flags through ViewAppeared.
        /// A null reply leaves both the stored code and the flags as they were; a thrown error
        /// stops the indicator and is logged.
        /// </summary>
        async void GetProfileData()
        {
            try
            {
                ProfileResponse response = await DashboardService.ProcessToGetProfileData();
                if (response != null)
                {
                    CurrentUser.CurrencyCode = response.UserData.CurrencyCode;
                    ViewAppeared();
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLoader>().StopIndicator();
                IoCProvider.Resolve<IAppLogger>().DebugLog("DashBoardViewModel", ex);
            }
        }
        #endregion
    }
}
