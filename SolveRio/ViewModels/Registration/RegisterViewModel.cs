/*
 * Drives the e-mail sign-up screen. RegisterCommand validates the form with RegisterValidator,
 * then calls RegisterService. A success code or the verify-e-mail code both lead on: the analytics
 * event is tracked, login state, tokens and e-mail are stored, and the e-mail is passed to
 * VerifyEmailViewModel. TnCCommand and PrivacyCommand share OpenDocument. It checks connectivity
 * first, then opens an in-app page on iOS or passes the link to OpenPDF elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Properties;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Registration;
using SolveRio.ViewModels.More;

namespace SolveRio.ViewModels.Registration
{
    /// <summary>
    /// E-mail sign-up: validates the form, registers the account, stores the tokens and e-mail as
    /// the login's 444 path does, and opens the e-mail verification screen.
    /// </summary>
    public class RegisterViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the view; off iOS it receives the document link to show.
        /// </summary>
        public Action<string> OpenPDF;

        private string _emailAddress;
        private string _password;
        private string _cPassword;
        private bool _isTermAgree;
        private ICommand _backCommand;
        private ICommand _registerCommand;
        private ICommand _tnCCommand;
        private ICommand _privacyCommand;

        #region PROPERTIES

        public string PageTitle => "Register";

        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                RaisePropertyChanged(() => EmailAddress);
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string CPassword
        {
            get => _cPassword;
            set
            {
                _cPassword = value;
                RaisePropertyChanged(() => CPassword);
            }
        }

        public bool IsTermAgree
        {
            get => _isTermAgree;
            set
            {
                _isTermAgree = value;
                RaisePropertyChanged(() => IsTermAgree);
            }
        }

        /// <summary>
        /// Resetting the button on every appearance re-enables it when the user comes back to this
        /// screen.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ButtonEnabled = true;
        }

        #endregion

        #region COMMANDS

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        public ICommand RegisterCommand => _registerCommand = _registerCommand ?? new MvxCommand(ProcessRegisterCommand);
        /// <summary>
        /// Both document commands run the same method; the flag only chooses terms (true) or
        /// privacy (false).
        /// </summary>
        public ICommand TnCCommand => _tnCCommand = _tnCCommand ?? new MvxCommand(() => OpenDocument(true));
        public ICommand PrivacyCommand => _privacyCommand = _privacyCommand ?? new MvxCommand(() => OpenDocument(false));

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private async void ProcessRegisterCommand()
        {
            try
            {
                ValidationResult result = new RegisterValidator(this).Validate(this);
                if (!result.IsValid)
                {
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage, null, "Ok");
                    return;
                }

                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // The button stays off during the request, and every path below turns it back on.
                ButtonEnabled = false;
                var response = await RegisterService.ProcessToRegister(EmailAddress, Password, CPassword);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                // The verify-e-mail code counts as a successful registration here, just like the
                // success code.
                if (response != null && (response.Code == AppConstants.SuccessCode || response.Code == AppConstants.VerifyEmailCode))
                {
                    Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.RegisterWithEmailEvent);
                    var persistData = Mvx.IoCProvider.Resolve<IPersistData>();
                    persistData.SetIsUserLogin(true);
                    // Each token is read through Data?., so a response without data stores null
                    // tokens while the login flag and e-mail are still saved.
                    persistData.SetAccessToken(response.Data?.AccessToken);
                    persistData.SetRefreshToken(response.Data?.RefreshToken);
                    persistData.SetUserEmail(EmailAddress);
                    // This replaces the whole parameter list with the e-mail under the email key.
                    // It is set before Navigate so the verification screen finds it.
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.email, EmailAddress)
                    };
                    await NavigationService.Navigate<VerifyEmailViewModel>();
                }
                else if (response != null)
                {
                    // A field error (e.g. the e-mail taken, code 409) is shown before the general
                    // message.
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = response.Errors?.Email ?? response.Errors?.Password ?? response.Message,
                        OkText = AppResources.Lbl_OK,
                        OnAction = () => { ButtonEnabled = true; }
                    });
                }
                // This runs after the alert is raised, so the button is enabled before OK is
                // tapped; OnAction sets it again.
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                // The loader is stopped as well, in case the exception came after it was shown.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(RegisterViewModel), ex);
            }
        }

        /// <summary>
        /// As on the welcome screen: offline shows an alert, iOS opens the in-app page, other
        /// platforms hand the link to the view.
        /// </summary>
        private void OpenDocument(bool isTerms)
        {
            try
            {
                // The event is tracked before the connectivity check, so taps made offline are
                // counted too.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(isTerms ? MixPanelEvent.OpenTCEvent : MixPanelEvent.OpenDataPrivacyEvent);
                if (!AppUtility.IsConnectedToInternet())
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = AppResources.Lbl_NoInternet,
                        OkText = OKLabel,
                        OnAction = () => { ButtonEnabled = true; }
                    });
                    return;
                }

                if (IsiOS)
                {
                    if (isTerms)
                        NavigationService.Navigate<TermsViewModel>();
                    else
                        NavigationService.Navigate<PrivacyPolicyViewModel>();
                }
                else
                {
                    // When the view has not set OpenPDF, the tap does nothing on platforms other
                    // than iOS.
                    OpenPDF?.Invoke(isTerms ? AppConstants.TnCLink : AppConstants.PrivacyLink);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(RegisterViewModel), ex);
            }
        }

        #endregion
    }
}
