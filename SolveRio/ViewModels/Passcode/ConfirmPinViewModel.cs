/*
 * Checks the repeated PIN and then asks the server to set it. The constructor reads the first PIN
 * from the shared INavigationParameter list, where CreatePinViewModel left it. The send command
 * joins the four boxes into CombinedOTP and runs ConfirmPinValidator. A failed check clears every
 * box and stops there. A passed check calls RegisterService, and only a success code saves the PIN
 * on the device through SavePin and opens the dashboard.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.PinData;
using SolveRio.Properties;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Passcode;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.Passcode
{
    /// <summary>
    /// Second PIN step: the digits must repeat the EnteredPasscode from CreatePinViewModel. The PIN
    /// is then set on the server and stored in the device's PIN list under the user's id and
    /// e-mail, which is what Splash, Login and RegisterCheck look up to choose PIN entry over PIN
    /// creation.
    /// </summary>
    public class ConfirmPinViewModel : BaseViewModel
    {
        /// <summary>
        /// The four boxes are joined in order OTP1 to OTP4, so "1", "2", "3", "4" gives "1234".
        /// </summary>
        private string _otp1;
        private string _otp2;
        private string _otp3;
        private string _otp4;
        private string _combinedOTP;
        /// <summary>
        /// This is filled only by the constructor and stays null when the navigation parameter is
        /// absent.
        /// </summary>
        private string _enteredPasscode;
        private ICommand _backCommand;
        private ICommand _sendCodeCommand;

        #region PROPERTIES

        public string PageTitle => "Confirm PIN";

        public string OTP1
        {
            get => _otp1;
            set
            {
                _otp1 = value;
                RaisePropertyChanged(() => OTP1);
            }
        }

        public string OTP2
        {
            get => _otp2;
            set
            {
                _otp2 = value;
                RaisePropertyChanged(() => OTP2);
            }
        }

        public string OTP3
        {
            get => _otp3;
            set
            {
                _otp3 = value;
                RaisePropertyChanged(() => OTP3);
            }
        }

        public string OTP4
        {
            get => _otp4;
            set
            {
                _otp4 = value;
                RaisePropertyChanged(() => OTP4);
            }
        }

        /// <summary>
        /// Set from the four digits before validation; ConfirmPinValidator compares it with
        /// EnteredPasscode.
        /// </summary>
        public string CombinedOTP
        {
            get => _combinedOTP;
            set
            {
                _combinedOTP = value;
                RaisePropertyChanged(() => CombinedOTP);
            }
        }

        public string EnteredPasscode
        {
            get => _enteredPasscode;
            set
            {
                _enteredPasscode = value;
                RaisePropertyChanged(() => EnteredPasscode);
            }
        }

        #endregion

        /// <summary>
        /// Every tuple is scanned, so if the key appears twice the last one wins. A value that is
        /// not a string throws on the cast; the catch logs it and ends the loop, and
        /// EnteredPasscode keeps whatever it held.
        /// </summary>
        public ConfirmPinViewModel()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter?.Parameters != null)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.EnteredPasscode))
                        {
                            EnteredPasscode = (string)item.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(ConfirmPinViewModel), ex);
            }
        }

        #region COMMANDS

        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards.
        /// </summary>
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
                // In C# a null box adds nothing to the string, so "1", null, "3", "4" joins to
                // "134" before the validator sees it.
                CombinedOTP = OTP1 + OTP2 + OTP3 + OTP4;
                ValidationResult result = new ConfirmPinValidator(this).Validate(this);
                if (!result.IsValid)
                {
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage, null, "Ok");
                    // Clearing CombinedOTP together with the boxes means the next attempt starts
                    // from empty input.
                    OTP1 = OTP2 = OTP3 = OTP4 = CombinedOTP = null;
                    return;
                }

                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // The button stays off for the duration of the server call. Every path below turns
                // it back on.
                ButtonEnabled = false;
                var response = await RegisterService.ProcessToSetPasscode(CombinedOTP);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                // Only the success code saves the PIN. Any other code shows the server's message.
                // A null response shows nothing and only re-enables the button.
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    SavePin(CombinedOTP);
                    await NavigationService.Navigate<DashBoardViewModel>();
                }
                else if (response != null)
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = response.Message,
                        OkText = AppResources.Lbl_OK,
                        OnAction = () => { ButtonEnabled = true; }
                    });
                }
                // This runs after the navigation and also after the alert is raised, so the button
                // is usually enabled before OK is tapped; the alert's OnAction sets it again.
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                // The exception may come after the loader was shown, so the loader is stopped here
                // as well as the button restored.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(ConfirmPinViewModel), ex);
            }
        }

        /// <summary>
        /// Replaces any earlier entry of this user (same id, or same e-mail in any case) with the
        /// new PIN, saves the list as JSON and restarts the wrong-attempt count.
        /// </summary>
        private void SavePin(string pin)
        {
            var persistData = Mvx.IoCProvider.Resolve<IPersistData>();
            // The e-mail is taken from CurrentUser.Email, then from the stored e-mail, then falls
            // back to an empty string. With the empty fallback, older entries whose e-mail is also
            // empty match as this user's and get replaced.
            string email = CurrentUser.Email ?? persistData.GetUserEmail() ?? string.Empty;
            var pinList = UsersPinList ?? new ObservableCollection<UserPinData>();
            // ToList copies the matches first. Removing items from pinList while enumerating it
            // directly would throw InvalidOperationException.
            foreach (var old in pinList.Where(a => a.UserID == CurrentUser.Id || string.Equals(a.UserEmail, email, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                pinList.Remove(old);
            }
            pinList.Add(new UserPinData { UserID = CurrentUser.Id, UserPIN = pin, UserEmail = email });
            // Assigning the list back also replaces a null UsersPinList with the new collection.
            UsersPinList = pinList;
            // The whole list is written as one JSON string, not only this user's entry.
            persistData.SetPinData(JsonConvert.SerializeObject(UsersPinList));
            persistData.SetIsPinSet(true);
            persistData.SetPinAttempt(0);
        }

        #endregion
    }
}
