/*
 * Backs the landing screen. The new-user and log-in commands each record an analytics event and
 * then navigate to the register or login screen, with the buttons disabled until that navigation
 * finishes. The terms and privacy commands also record an event, then check the internet
 * connection. When offline, they show an alert and stop. On iOS they open an in-app view, and on
 * other platforms they pass a link to OpenPDF, an action the view assigns. ViewAppeared enables
 * the buttons again each time the screen shows.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using Acr.UserDialogs;
using SolveRio.Properties;
using SolveRio.ViewModels.More;

namespace SolveRio.ViewModels.Registration
{
    public class WelcomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned by the view and given AppConstants.TnCLink or AppConstants.PrivacyLink. If it
        /// is null, the terms and privacy commands do nothing on platforms other than iOS.
        /// </summary>
        public Action<string> OpenPDF;

        private ICommand _backCommand;
        private ICommand _IAmNewCommand;
        private ICommand _loginInCommand;
        private ICommand _tnCCommand;
        private ICommand _privacyCommand;

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Restores the buttons on every appearance, including a return from a screen opened by
            // one of the commands below.
            ButtonEnabled = true;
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

        public ICommand IAmNewCommand
        {
            get
            {
                _IAmNewCommand = _IAmNewCommand ?? new MvxCommand(ProcessIAmNewCommand);
                return _IAmNewCommand;
            }
        }

        public ICommand LoginInCommand
        {
            get
            {
                _loginInCommand = _loginInCommand ?? new MvxCommand(ProcessLoginInCommand);
                return _loginInCommand;
            }
        }

        public ICommand TnCCommand
        {
            get
            {
                _tnCCommand = _tnCCommand ?? new MvxCommand(ProcessTnCCommand);
                return _tnCCommand;
            }
        }

        public ICommand PrivacyCommand
        {
            get
            {
                _privacyCommand = _privacyCommand ?? new MvxCommand(ProcessPrivacyCommand);
                return _privacyCommand;
            }
        }
        #endregion

        #region Event Handlers
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private async void ProcessIAmNewCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.NewUserVisitedEvent);
                // The buttons stay off until the navigation has finished.
                ButtonEnabled = false;
                await NavigationService.Navigate<RegisterViewModel>();
                // If the navigation throws, the catch only logs, and the buttons stay disabled
                // until ViewAppeared runs again.
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(WelcomeViewModel), ex);
            }
        }

        private async void ProcessLoginInCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.ExistingUserVisitedEvent);
                // Same disable and re-enable around the awaited navigation.
                ButtonEnabled = false;
                await NavigationService.Navigate<LoginViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(WelcomeViewModel), ex);
            }
        }

        private void ProcessTnCCommand()
        {
            try
            {
                // The event is recorded before the connectivity check, so it is counted even when
                // the device is offline.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.OpenTCEvent);
                // When offline, the alert uses the base class's OKLabel and enables the buttons
                // again on OK, and the method returns without opening anything.
                if (!AppUtility.IsConnectedToInternet())
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = AppResources.Lbl_NoInternet,
                        OkText = OKLabel,
                        OnAction = () =>
                        {
                            ButtonEnabled = true;
                        },
                    });
                    return;
                }

                // IsiOS comes from BaseViewModel. iOS shows the terms through a view model, and
                // other platforms receive the link instead.
                if (IsiOS)
                {
                    // This navigation is not awaited and does not touch ButtonEnabled.
                    NavigationService.Navigate<TermsViewModel>();
                }
                else
                {
                    OpenPDF?.Invoke(AppConstants.TnCLink);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(WelcomeViewModel), ex);
            }
        }

        /// <summary>
        /// Follows the same steps as ProcessTnCCommand, using the privacy event,
        /// PrivacyPolicyViewModel and AppConstants.PrivacyLink.
        /// </summary>
        private void ProcessPrivacyCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.OpenDataPrivacyEvent);
                if (!AppUtility.IsConnectedToInternet())
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = AppResources.Lbl_NoInternet,
                        OkText = OKLabel,
                        OnAction = () =>
                        {
                            ButtonEnabled = true;
                        },
                    });
                    return;
                }

                if (IsiOS)
                {
                    NavigationService.Navigate<PrivacyPolicyViewModel>();
                }
                else
                {
                    OpenPDF?.Invoke(AppConstants.PrivacyLink);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(WelcomeViewModel), ex);
            }
        }
        #endregion
    }
}
