/*
 * Drives the reset-password screen, where the user enters an emailed code and a new password
 * twice. The constructor runs Init, which reads the email address from the shared navigation
 * parameters and builds the page description from it. ConfirmCommand validates the view model,
 * sends the code and both passwords to RegisterService.ProcessToResetPassword and, on the success
 * code, shows the server's message and moves to WelcomeViewModel once OK is tapped. ResendCommand
 * asks the service to send a new code to the stored address, saves the returned tokens and clears
 * the entered code. The two hide commands only forward to actions that the view assigns.
 */
using System;
using System.Windows.Input;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Registration;
using Acr.UserDialogs;
using SolveRio.Properties;

namespace SolveRio.ViewModels.Registration
{
    public class ResetPasswordViewModel : BaseViewModel
    {
        public string PageTitle { get { return "Reset password"; } }

        /// <summary>
        /// Assigned by the view and invoked by CreatePassHiddenCommand; if it is left null, the
        /// null-conditional call makes the command do nothing.
        /// </summary>
        public Action CreatePassHidden;
        /// <summary>
        /// Assigned by the view and invoked by ConfirmPassHiddenCommand, with the same null
        /// handling as CreatePassHidden.
        /// </summary>
        public Action ConfirmPassHidden;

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
                RaisePropertyChanged(() => VerificationCode);
            }
        }

        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        private string _cpassword;
        public string CPassword
        {
            get
            {
                return _cpassword;
            }
            set
            {
                _cpassword = value;
                RaisePropertyChanged(() => CPassword);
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
        private ICommand _createPassHiddenCommand;
        private ICommand _confirmPassHiddenCommand;
        private ICommand _confirmCommand;
        private ICommand _resendCommand;

        /// <summary>
        /// Init runs here, so the email and description are set before the view binds to them.
        /// </summary>
        public ResetPasswordViewModel()
        {
            Init();
        }

        /// <summary>
        /// Sets ButtonEnabled back to true each time the view shows, whatever state an earlier
        /// handler left it in.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ButtonEnabled = true;
        }

        void Init()
        {
            try
            {
                // Each parameter is a pair: Item1 is the key and Item2 is the value.
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter != null && navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        // Only the email key is read and every other key is ignored. If the key
                        // appears more than once, the last value wins.
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.email))
                        {
                            // A value that is not a string makes this cast throw. The catch then
                            // logs it, and the email and description stay unset.
                            EmailAddress = (string)item.Item2;
                            PageDescription = "We sent an email to " + EmailAddress + " Please enter the code and create a password.";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so constructing the view model never fails
                // because of bad parameters.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(ResetPasswordViewModel), ex);
            }
        }

        #region Commands

        public ICommand BackCommand
        {
            get
            {
                // The command is created on the first get and the same instance is returned after
                // that.
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        public ICommand CreatePassHiddenCommand
        {
            get
            {
                _createPassHiddenCommand = _createPassHiddenCommand ?? new MvxCommand(ProcessCreatePassHiddenCommand);
                return _createPassHiddenCommand;
            }
        }

        public ICommand ConfirmPassHiddenCommand
        {
            get
            {
                _confirmPassHiddenCommand = _confirmPassHiddenCommand ?? new MvxCommand(ProcessConfirmPassHiddenCommand);
                return _confirmPassHiddenCommand;
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                _confirmCommand = _confirmCommand ?? new MvxCommand(ProcessConfirmCommand);
                return _confirmCommand;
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

        /// <summary>
        /// Because this is async void, nothing can await it or see its errors, so the try/catch
        /// here handles every failure.
        /// </summary>
        private async void ProcessConfirmCommand()
        {
            try
            {
                // The validator receives this view model both in its constructor and as the object
                // being validated.
                ValidationResult results = new ResetPasswordValidator(this).Validate(this);

                if (results.IsValid)
                {
                    // The loading indicator appears only after validation passes.
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                    RegisterResponse response = await RegisterService.ProcessToResetPassword(VerificationCode, Password, CPassword);
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    // If the response is null, neither branch runs, so the user sees no message
                    // after the indicator stops.
                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        UserDialogs.Instance.Alert(new AlertConfig()
                        {
                            Message = response.Message,
                            OkText = AppResources.Lbl_OK,
                            OnAction = () =>
                            {
                                // After OK, the buttons are enabled again before the app moves to
                                // the welcome screen.
                                ButtonEnabled = true;
                                NavigationService.Navigate<WelcomeViewModel>();
                            },
                        });
                    }
                    else if (response != null)
                    {
                        // Any code other than the success code shows the server's message and
                        // enables the buttons again when OK is tapped.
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
                }
                else
                {
                    // FluentValidation reports IsValid as false only when Errors has at least one
                    // entry. Only that first error is shown.
                    UserDialogs.Instance.Alert(results.Errors[0].ErrorMessage, null, "Ok");
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }
            }
            catch (Exception ex)
            {
                // An exception thrown during the service call would skip the StopIndicator above,
                // so the catch stops the indicator and enables the buttons itself.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(ResetPasswordViewModel), ex);
            }
        }

        private async void ProcessResendCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // The buttons stay disabled while the resend request is in flight.
                ButtonEnabled = false;
                RegisterResponse response = await RegisterService.ProcessToForgottPassword(EmailAddress);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    // On success, response.Data is read directly. If it is null, this line throws
                    // and the catch enables the buttons and logs the error.
                    Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                    Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                    // Clears the field so that the user types the newly sent code.
                    VerificationCode = string.Empty;
                }
                else if (response != null)
                {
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
                // This runs on every path that does not throw, including a null response. Because
                // the alert call returns without waiting for OK, the buttons come back at once.
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(ResetPasswordViewModel), ex);
            }
        }

        /// <summary>
        /// Only calls the action the view assigned; the view model keeps no visibility state of its
        /// own.
        /// </summary>
        private void ProcessCreatePassHiddenCommand()
        {
            CreatePassHidden?.Invoke();
        }

        private void ProcessConfirmPassHiddenCommand()
        {
            ConfirmPassHidden?.Invoke();
        }
        #endregion
    }
}
