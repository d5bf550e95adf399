/*
 * Drives the email-verification screen that follows sign-up. Init works out which address the code
 * was sent to and builds the description. VerifyCommand validates the entered code, parses it to a
 * number and sends it to RegisterService.ProcessToVerifyCode. On the success code, it stores the
 * login flag, tokens and serialized user data through IPersistData and then opens
 * CreatePinViewModel. ResendCommand asks the service for a new code and clears the field. Every
 * assignment to VerificationCode records an analytics event, including the clear done by
 * ResendCommand.
 */
using System;
using System.Windows.Input;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Registration;
using Acr.UserDialogs;
using Newtonsoft.Json;
using SolveRio.Properties;
using SolveRio.ViewModels.Passcode;

namespace SolveRio.ViewModels.Registration
{
    public class VerifyEmailViewModel : BaseViewModel
    {
        public string PageTitle { get { return "Verify email address"; } }

        private bool _showBackButton;
        /// <summary>
        /// Every branch of Init sets this to false.
        /// </summary>
        public bool ShowBackButton
        {
            get
            {
                return _showBackButton;
            }
            set
            {
                _showBackButton = value;
                RaisePropertyChanged(() => ShowBackButton);
            }
        }

        private string _pageDescription;
        public string PageDescription
        {
            get
            {
                return _pageDescription;
            }
            set
            {
                _pageDescription = value;
                RaisePropertyChanged(() => PageDescription);
            }
        }

        private string _verificationCode;
        public string VerificationCode
        {
            get
            {
                return _verificationCode;
            }
            set
            {
                _verificationCode = value;
                // The analytics event fires on every set, before the change notification goes out.
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.EnterVerificationCodeEvent);
                RaisePropertyChanged(() => VerificationCode);
            }
        }

        private string _emailAddress;
        public string EmailAddress
        {
            get
            {
                return _emailAddress;
            }
            set
            {
                _emailAddress = value;
                RaisePropertyChanged(() => EmailAddress);
            }
        }

        private ICommand _backCommand;
        private ICommand _verifyCommand;
        private ICommand _resendCommand;

        public VerifyEmailViewModel()
        {
            Init();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ButtonEnabled = true;
        }

        /// <summary>
        /// Init runs from the constructor, so the email and description are set before binding.
        /// </summary>
        void Init()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter != null)
                {
                    // When parameters are present, the email comes only from the email key. If
                    // that key is missing, the email and description stay unset and the fallback
                    // below is not used.
                    if (navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                    {
                        foreach (var item in navigationParameter.Parameters)
                        {
                            if (item.Item1.Equals(AppConstants.NavigationParamKeys.email))
                            {
                                ShowBackButton = false;
                                EmailAddress = (string)item.Item2;
                                PageDescription = "We sent an email with a verification code to " + EmailAddress + " Enter the code here.";
                            }
                        }
                    }
                    else
                    {
                        // The parameter object exists but holds no entries, so the address is
                        // taken from persisted storage instead.
                        ShowBackButton = false;
                        EmailAddress = Mvx.IoCProvider.Resolve<IPersistData>().GetUserEmail();
                        PageDescription = "We sent an email with a verification code to " + EmailAddress + " Enter the code here.";
                    }
                }
                else
                {
                    // No parameter object was resolved, so the same fallback to the persisted
                    // address applies.
                    ShowBackButton = false;
                    EmailAddress = Mvx.IoCProvider.Resolve<IPersistData>().GetUserEmail();
                    PageDescription = "We sent an email with a verification code to " + EmailAddress + " Enter the code here.";
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(VerifyEmailViewModel), ex);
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

        public ICommand VerifyCommand
        {
            get
            {
                _verifyCommand = _verifyCommand ?? new MvxCommand(ProcessVerifyCommand);
                return _verifyCommand;
            }
        }

        public ICommand ResendCommand
        {
            get
            {
                _resendCommand = _resendCommand ?? new MvxCommand(ProcessResendCommand);
                return _resendCommand;
            }
        }

        #endregion

        #region Handlers

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private async void ProcessVerifyCommand()
        {
            try
            {
                ValidationResult results = new VerifyEmailValidator(this).Validate(this);

                if (results.IsValid)
                {
                    // The code is parsed to a long before it is sent, so leading zeros are lost:
                    // "012345" becomes 12345. Text that is not a number, or is too large for a
                    // long, throws, and the catch handles it.
                    var code = long.Parse(VerificationCode);
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                    ButtonEnabled = false;
                    RegisterResponse response = await RegisterService.ProcessToVerifyCode(code);
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        // The login flag, both tokens and the user data are all saved before
                        // navigation, so the next screen can read them.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        // The user data is stored as a JSON string produced by Newtonsoft.Json.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));
                        // The navigation is not awaited, so the line that sets ButtonEnabled to
                        // true below runs straight after it.
                        NavigationService.Navigate<CreatePinViewModel>();
                    }
                    else if (response != null)
                    {
                        // The server's message is shown; the button comes back below.
                        UserDialogs.Instance.Alert(new AlertConfig()
                        {
                            Message = response.Message,
                            OkText = AppResources.Lbl_OK,
                            OnAction = () =>
                            {
                                ButtonEnabled = true;
                            },
                        });
                    }
                    // Runs after either branch and after a null response, so the buttons are
                    // enabled without waiting for the alert's OK.
                    ButtonEnabled = true;
                }
                else
                {
                    // Only the first validation error is shown.
                    UserDialogs.Instance.Alert(results.Errors[0].ErrorMessage, null, "Ok");
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }
            }
            catch (Exception ex)
            {
                // Stops the indicator here because an exception after ShowIndicator would skip the
                // StopIndicator call in the normal path.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(VerifyEmailViewModel), ex);
            }
        }

        private async void ProcessResendCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // The buttons stay disabled while the resend request is in flight.
                ButtonEnabled = false;
                RegisterResponse response = await RegisterService.ProcessToResendCode(EmailAddress);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.ResendCodeEvent);
                    // Clearing the field fires the analytics event in the VerificationCode setter.
                    VerificationCode = string.Empty;
                }
                else if (response != null)
                {
                    // Shows the server's message with an empty title.
                    Acr.UserDialogs.UserDialogs.Instance.Alert(response.Message, "", AppResources.Lbl_OK);
                }
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(VerifyEmailViewModel), ex);
            }
        }
        #endregion
    }
}
