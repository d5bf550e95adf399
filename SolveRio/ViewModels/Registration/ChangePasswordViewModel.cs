/*
 * Lets a user change their password. The confirm command first checks this view model with
 * ChangePasswordValidator. If that passes, it sends the old and new passwords to RegisterService
 * and shows the server's message in an alert. After a success, dismissing the alert closes the
 * screen. Any other non-null response only re-enables the button. The two visibility commands do
 * no work themselves; they raise the CreatePassHidden and ConfirmPassHidden actions, which do
 * nothing until something assigns them.
 */
using System;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Registration;
using System.Windows.Input;

namespace SolveRio.ViewModels.Registration
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// Tag passed to DebugLog so logged exceptions can be traced to this view model.
        /// </summary>
        const string className = nameof(ChangePasswordViewModel);

        /// <summary>
        /// Raised by CreatePassHiddenCommand; while it is unassigned, the null-conditional invoke
        /// makes that command do nothing.
        /// </summary>
        public Action CreatePassHidden;
        public Action ConfirmPassHidden;
        private string _oldPassword;
        private string _newPassword;
        /// <summary>
        /// Confirmation copy of the new password; ProcessConfirmCommand never sends it to the
        /// server, passing only OldPassword and NewPassword.
        /// </summary>
        private string _cnewPassword;
        private ICommand _backCommand;
        private ICommand _createPassHiddenCommand;
        private ICommand _confirmPassHiddenCommand;
        private ICommand _confirmCommand;

        #region PROPERTIES

        public string PageTitle => "Change password";
        public string OldPassword
        {
            get => _oldPassword;
            set
            {
                _oldPassword = value;
                RaisePropertyChanged(() => OldPassword);
            }
        }

        public string NewPassword
        {
            get => _newPassword;
            set
            {
                _newPassword = value;
                RaisePropertyChanged(() => NewPassword);
            }
        }

        public string CnewPassword
        {
            get => _cnewPassword;
            set
            {
                _cnewPassword = value;
                RaisePropertyChanged(() => CnewPassword);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Sets the action button enabled every time the screen is shown, so it starts usable
            // after navigating back here.
            ButtonEnabled = true;
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Each command is built on first access and cached in its backing field, so bindings
        /// always receive the same instance.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        public ICommand CreatePassHiddenCommand => _createPassHiddenCommand = _createPassHiddenCommand ?? new MvxCommand(ProcessCreatePassHiddenCommand);
        public ICommand ConfirmPassHiddenCommand => _confirmPassHiddenCommand = _confirmPassHiddenCommand ?? new MvxCommand(ProcessConfirmPassHiddenCommand);
        public ICommand ConfirmCommand => _confirmCommand = _confirmCommand ?? new MvxCommand(ProcessConfirmCommand);

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        /// <summary>
        /// Declared async void to fit the Action that MvxCommand takes, so callers cannot observe
        /// failures. The catch block is the only place errors are handled: it re-enables the
        /// button, hides the indicator and logs under className.
        /// </summary>
        private async void ProcessConfirmCommand()
        {
            try
            {
                // The validator gets this view model both as its constructor argument and as the
                // object validated, and it runs before any indicator or network call.
                ValidationResult result = new ChangePasswordValidator(this).Validate(this);

                if (result.IsValid)
                {
                    // The loading indicator surrounds only the service call; if the await throws,
                    // the catch block stops it instead.
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                    var response = await RegisterService.ProcessToChangePassword(OldPassword, NewPassword);
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();

                    // Success depends on Code matching AppConstants.SuccessCode, not just on a
                    // non-null response. A null response matches neither branch, so no alert is
                    // shown and the button is left as it is.
                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        UserDialogs.Instance.Alert(new AlertConfig()
                        {
                            Message = response.Message,
                            OkText = OKLabel,
                            OnAction = () =>
                            {
                                // The button is re-enabled and the screen closed only once the
                                // user dismisses the success alert.
                                ButtonEnabled = true;
                                NavigationService.Close(this);
                            }
                        });
                    }
                    else if (response != null)
                    {
                        UserDialogs.Instance.Alert(new AlertConfig()
                        {
                            Message = response.Message,
                            OkText = OKLabel,
                            OnAction = () => { ButtonEnabled = true; }
                        });
                    }
                }
                else
                {
                    // An invalid result always carries at least one error; only the first message
                    // is shown.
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
