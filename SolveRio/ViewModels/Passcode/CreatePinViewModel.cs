/*
 * Takes a new PIN from four boxes and checks it with CreatePinValidator. A passed check puts the
 * joined digits into the shared INavigationParameter list and opens ConfirmPinViewModel, whose
 * constructor reads them. A failed check shows the first validation error. Either way the boxes
 * are emptied afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.Validator.Passcode;

namespace SolveRio.ViewModels.Passcode
{
    /// <summary>
    /// First PIN step: takes four digits and hands them to ConfirmPinViewModel under
    /// EnteredPasscode. Nothing is sent to the server here.
    /// </summary>
    public class CreatePinViewModel : BaseViewModel
    {
        private string _otp1;
        private string _otp2;
        private string _otp3;
        private string _otp4;
        private ICommand _sendCodeCommand;

        #region PROPERTIES

        public string PageTitle => "Create PIN";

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

        #endregion

        #region COMMANDS

        public ICommand SendCodeCommand => _sendCodeCommand = _sendCodeCommand ?? new MvxCommand(ProcessSendCodeCommand);

        /// <summary>
        /// The digits are cleared after navigating, so coming back to this screen starts empty.
        /// </summary>
        private void ProcessSendCodeCommand()
        {
            try
            {
                // The validator reads the four boxes from this instance; there is no combined
                // property on this screen.
                ValidationResult result = new CreatePinValidator(this).Validate(this);
                if (result.IsValid)
                {
                    // This replaces the whole parameter list, so any earlier parameters are
                    // dropped. It must be set before Navigate, because ConfirmPinViewModel reads
                    // it in its constructor.
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.EnteredPasscode, OTP1 + OTP2 + OTP3 + OTP4)
                    };
                    // Navigate is not awaited, so the boxes below are cleared while the navigation
                    // is still under way.
                    NavigationService.Navigate<ConfirmPinViewModel>();
                }
                else
                {
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage, null, "Ok");
                }
                // This also runs after a failed check, so an invalid entry is wiped along with a
                // valid one.
                OTP1 = OTP2 = OTP3 = OTP4 = null;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(CreatePinViewModel), ex);
            }
        }

        #endregion
    }
}
