/*
 * Starts password recovery for an email address. After ForgotPasswordValidator passes,
 * RegisterService is asked to handle the forgotten password. On a success code, the returned
 * access and refresh tokens are stored, the PIN attempt counter is reset to zero, and any saved
 * PIN entry for that email is removed from the persisted list. The lower-cased email is then
 * placed in the shared INavigationParameter service before navigating to ResetPasswordViewModel.
 * Failures show either the email-specific error from a 409 response or the general message.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Models.PinData;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Registration;
using System.Windows.Input;

namespace SolveRio.ViewModels.Registration
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        const string className = nameof(ForgotPasswordViewModel);

        private string _emailAddress;
        private ICommand _backCommand;
        private ICommand _sendCodeCommand;

        #region PROPERTIES

        public string PageTitle => "Forgot password";
        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                RaisePropertyChanged(() => EmailAddress);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ButtonEnabled = true;
        }

        #endregion

        #region COMMANDS

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        public ICommand SendCodeCommand => _sendCodeCommand = _sendCodeCommand ?? new MvxCommand(ProcessSendCodeCommand);

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private async void ProcessSendCodeCommand()
        {
            try
            {
                // The indicator is shown before validation runs, so the invalid branch and the
                // catch block must both stop it.
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                ValidationResult result = new ForgotPasswordValidator(this).Validate(this);

                if (result.IsValid)
                {
                    // Disabled while the request is in flight so repeated taps cannot send it
                    // twice.
                    ButtonEnabled = false;
                    RegisterResponse response = await RegisterService.ProcessToForgottPassword(EmailAddress);
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();

                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        // Tokens from the response replace the stored ones, and SetPinAttempt(0)
                        // clears the count of failed PIN attempts.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetPinAttempt(0);

                        if (UsersPinList != null)
                        {
                            if (UsersPinList != null && UsersPinList.Any(a => a.UserEmail.ToLower() == EmailAddress.ToLower()))
                            {
                                var userPin = UsersPinList.FirstOrDefault(a => a.UserEmail.ToLower() == EmailAddress.ToLower());
                                if (userPin != null && UsersPinList.Count > 0)
                                {
                                    UsersPinList.Remove(userPin);
                                    Mvx.IoCProvider.Resolve<IPersistData>().SetPinData(JsonConvert.SerializeObject(UsersPinList));
                                }
                            }
                        }

                        // Replaces whatever list INavigationParameter held with a single entry:
                        // the lower-cased email under the NavigationParamKeys.email key.
                        Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new System.Collections.Generic.List<Tuple<string, dynamic>>() { new Tuple<string, dynamic>(SolveRio.Utility.AppConstants.NavigationParamKeys.email, EmailAddress.ToLower()) };

                        NavigationService.Navigate<ResetPasswordViewModel>();
                    }
                    else if (response?.Code == 409 && !string.IsNullOrEmpty(response.Errors.Email))
                    {
                        UserDialogs.Instance.Alert(new AlertConfig()
                        {
                            Message = response.Errors.Email,
                            OkText = Properties.AppResources.Lbl_OK,
                            OnAction = () => { ButtonEnabled = true; }
                        });
                    }
                    else if (response != null)
                    {
                        UserDialogs.Instance.Alert(new AlertConfig()
                        {
                            Message = response.Message,
                            OkText = Properties.AppResources.Lbl_OK,
                            OnAction = () => { ButtonEnabled = true; }
                        });
                    }

                    // Runs after every handled response, so the button becomes usable again even
                    // while an alert is still open.
                    ButtonEnabled = true;
                }
                else
                {
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage, null, "Ok");
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(className, ex);
            }
        }

        #endregion
    }
}
