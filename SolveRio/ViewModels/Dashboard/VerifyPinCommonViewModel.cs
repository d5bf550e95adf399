/*
 * Drives a four-digit PIN check screen: the digits are entered one per property, joined on submit
 * and sent to the registration service for verification. A wrong PIN raises a counter that is
 * persisted through IPersistData, so the limits survive the screen being closed and reopened. From
 * the fifth failure the user must either wait five minutes or reset the PIN, and at ten failures
 * the reset path runs without asking. Resetting calls the forgot-passcode service, removes the
 * current user's saved PIN entry, logs out and navigates to the welcome screen. The view supplies
 * the keyboard, dot-clearing and success callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.PinData;
using SolveRio.Properties;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Passcode;


namespace SolveRio.ViewModels.Dashboard
{
    public class VerifyPinCommonViewModel : BaseViewModel
    {
        /// <summary>
        /// Callbacks the view assigns; every call site uses ?. so an unassigned one is skipped.
        /// ShowKeyBoard(true) follows a wrong PIN and ShowKeyBoard(false) a correct one.
        /// </summary>
        public Action<bool> ShowKeyBoard;
        /// <summary>
        /// Invoked wherever the four digits are nulled, so the view can empty its dot indicators as
        /// well.
        /// </summary>
        public Action ClearDots;
        /// <summary>
        /// Raised only after the service returns the success code and the counter has been reset to
        /// zero.
        /// </summary>
        public Action PinCorrectEvent;
        /// <summary>
        /// Format string whose {0} CheckCounter fills with the whole minutes still left in the
        /// five-minute lockout.
        /// </summary>
        private string _timeRemainingText = "You have entered an incorrect pin several times.Try after {0} minutes else reset PIN?";

        public string TimeRemainingText
        {
            get => _timeRemainingText;
            set
            {
                _timeRemainingText = value;
                RaisePropertyChanged(() => TimeRemainingText);
            }
        }
        string _errorText;
        public string ErrorText
        {
            get => _errorText;
            set
            {
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }
        /// <summary>
        /// Set only by CheckCounter once at least five minutes have passed since the stored lockout
        /// time; while true, failures five to nine skip the wait-or-reset prompt for the rest of
        /// this instance.
        /// </summary>
        bool _isTimerCompleted;
        public bool IsTimerCompleted
        {
            get => _isTimerCompleted;
            set
            {
                _isTimerCompleted = value;
                RaisePropertyChanged(() => IsTimerCompleted);
            }
        }

        /// <summary>
        /// Consecutive wrong PINs, loaded from IPersistData in the constructor and written back
        /// after each change, so the warnings at 4 and 9, the lockout from 5 and the logout at 10
        /// hold across screens.
        /// </summary>
        int _numberOfAttempt;
        public int NumberOfAttempt
        {
            get => _numberOfAttempt;
            set
            {
                _numberOfAttempt = value;
                RaisePropertyChanged(() => NumberOfAttempt);
            }
        }
        #region OTP ENTRY
        /// <summary>
        /// The o T p1 property.
        /// </summary>
        string _otp1;

        /// <summary>
        /// Gets or sets the O TP1 value.
        /// </summary>
        /// <value>The O TP1.</value>
        public string OTP1
        {
            get { return _otp1; }
            set
            {
                _otp1 = value;
                // A non-empty digit clears the last error as soon as the user types again;
                // assigning null, as the reset paths do, leaves ErrorText alone.
                if (!String.IsNullOrEmpty(value))
                {
                    ErrorText = String.Empty;
                }
                RaisePropertyChanged(() => OTP1);
            }
        }
        /// <summary>
        /// The o T p2 property.
        /// </summary>
        string _otp2;

        /// <summary>
        /// Gets or sets the O TP2 value.
        /// </summary>
        /// <value>The O TP2.</value>
        public string OTP2
        {
            get
            {
                return _otp2;
            }
            set
            {
                _otp2 = value;
                if (!String.IsNullOrEmpty(value))
                {
                    ErrorText = String.Empty;
                }
                RaisePropertyChanged(() => OTP2);
            }
        }
        /// <summary>
        /// The o T p3 property.
        /// </summary>
        string _otp3;

        /// <summary>
        /// Gets or sets the O TP3 value.
        /// </summary>
        /// <value>The O TP3.</value>
        public string OTP3
        {
            get
            {
                return _otp3;
            }
            set
            {
                _otp3 = value;
                if (!String.IsNullOrEmpty(value))
                {
                    ErrorText = String.Empty;
                }
                RaisePropertyChanged(() => OTP3);
            }
        }
        /// <summary>
        /// The o T p4 property.
        /// </summary>
        string _otp4;

        /// <summary>
        /// Gets or sets the O TP4 value.
        /// </summary>
        /// <value>The O TP4.</value>
        public string OTP4
        {
            get
            {
                return _otp4;
            }
            set
            {
                _otp4 = value;
                if (!String.IsNullOrEmpty(value))
                {
                    ErrorText = String.Empty;
                }
                RaisePropertyChanged(() => OTP4);
            }
        }

        /// <summary>
        /// Holds the joined digits only from a submit until a failure or exception clears it; the
        /// verify call uses its own local copy.
        /// </summary>
        string _combinedOTP;
        public string CombinedOTP
        {
            get => _combinedOTP;
            set
            {
                _combinedOTP = value;
                RaisePropertyChanged(() => CombinedOTP);
            }
        }
        #endregion
        /// <summary>
        /// Restores the persisted attempt count first so reopening the screen after failures goes
        /// straight to the lockout or logout check.
        /// </summary>
        public VerifyPinCommonViewModel() : base()
        {
            try
            {
                NumberOfAttempt = Mvx.IoCProvider.Resolve<IPersistData>().GetPinAttempt();
                CheckCounter();
            }
            catch (Exception ex)
            {
                // If the count can't be read it stays 0 and CheckCounter is not run; the error is
                // only logged.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(VerifyPinCommonViewModel), ex);
            }
        }

        /// <summary>
        /// Started from the constructor without being awaited, so its dialogs appear after
        /// construction returns. Counts below 5 need nothing, 5 to 9 apply the timed lockout, and
        /// 10 or more force a new login.
        /// </summary>
        async void CheckCounter()
        {
            // At ten or more the OK button leads into the reset flow, which skips its own
            // confirmation at this count.
            if (NumberOfAttempt >= 10)
            {
                UserDialogs.Instance.Alert(new AlertConfig()
                {
                    Message = "You have entered an incorrect pin several times.You have to login again.",
                    Title = "Wrong PIN",
                    OkText = AppResources.Lbl_OK,
                    OnAction = () => { ForgotCodeCommand?.Execute(this); }
                });
            }
            else if (NumberOfAttempt > 4)
            {
                // The stored time is written only when the user picks Wait after a lockout, and
                // marks the start of the five-minute window.
                var date = Mvx.IoCProvider.Resolve<IPersistData>().GetLastPinAttempt();
                var diff = DateTime.Now.Subtract(date);
                if (diff.TotalMinutes < 5)
                {
                    // diff.Minutes is the whole-minute part, so 2.5 minutes after the stored time
                    // gives 5 - 2 = 3 in the message.
                    var config = new ConfirmConfig()
                    {
                        Message = String.Format(TimeRemainingText, (5 - diff.Minutes)),
                        OkText = "Reset",
                        CancelText = "Wait",
                    };
                    // Reset goes to the forgot-PIN flow; Wait closes this screen so no PIN can be
                    // entered during the lockout.
                    var ok = await UserDialogs.Instance.ConfirmAsync(config);
                    if (ok)
                    {
                        ForgotCodeCommand?.Execute(this);
                    }
                    else
                    {
                        await NavigationService.Close(this);
                    }

                }
                else
                {
                    // The five minutes are over: entry is allowed again and further failures below
                    // ten won't show the lockout prompt on this instance.
                    IsTimerCompleted = true;
                }
            }
        }

        #region FORGOT CODE COMMAND
        /// <summary>
        /// The forgot code command.
        /// </summary>
        ICommand _forgotCodeCommand;

        /// <summary>
        /// Gets the forgot code command.
        /// </summary>
        /// <value>The forgot code command.</value>
        public ICommand ForgotCodeCommand
        {
            get
            {
                // Created on first read and reused, so every caller gets the same command
                // instance.
                _forgotCodeCommand = _forgotCodeCommand ?? new MvxCommand(ProcessForgotCodeCommand);
                return _forgotCodeCommand;
            }
        }

        /// <summary>
        /// Processes the ForgotCode command.
        /// </summary>
        async void ProcessForgotCodeCommand()
        {
            try
            {
                var config = new ConfirmConfig
                {
                    Title = "Forgot your PIN?",
                    Message =
                         "To create new PIN you'll be logged out and you will have log in again.\n\nDo you want to create a new PIN?",
                    OkText = "Continue",
                    CancelText = CancelTitle
                };
                // If the user cancels, nothing changes and no server call is made. Ten or more
                // failures force the logout, so no choice is offered then.
                var ok = NumberOfAttempt >= 10 || await UserDialogs.Instance.ConfirmAsync(config);
                // From here the button stays disabled until the service call returns or an
                // exception is caught.
                if (ok)
                {
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                    ButtonEnabled = false;
                    var response = await RegisterService.ProcessToForgottPasscode();
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    // Only the success code leads to logout; a null response just re-enables the
                    // button below.
                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        // Clearing the counter means the next PIN screen after logging in again
                        // starts with no lockout.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetPinAttempt(0);
                        // Only the first entry whose UserID matches CurrentUser.Id is removed, and
                        // the remaining list is saved back as JSON so other users' entries are
                        // kept.
                        if (UsersPinList != null && UsersPinList.Any(a => a.UserID == CurrentUser.Id))
                        {

                            var pin = UsersPinList.FirstOrDefault(a => a.UserID == CurrentUser.Id);
                            if (pin != null && UsersPinList.Count > 0)
                            {
                                UsersPinList.Remove(pin);
                                Mvx.IoCProvider.Resolve<IPersistData>().SetPinData(JsonConvert.SerializeObject(UsersPinList));
                            }
                        }
                        Mvx.IoCProvider.Resolve<IPersistData>().SetPinAttempt(0);
                        Mvx.IoCProvider.Resolve<IPersistData>().LogOutUser();
                        await NavigationService.Navigate<Registration.WelcomeViewModel>();
                        ButtonEnabled = true;
                    }
                    else if (response != null)
                    {
                        // A non-success reply shows the server message; its OK also re-enables the
                        // button, which the line after this block has already done.
                        UserDialogs.Instance.Alert(new AlertConfig()
                        {
                            Message = response.Message,
                            OkText = AppResources.Lbl_OK,
                            OnAction = () =>
                            {
                                ButtonEnabled = true;
                            }
                        });
                    }

                    ButtonEnabled = true;
                }
            }

            catch (Exception e)
            {
                // Any exception from the dialog or the service re-enables the button and stops the
                // loader so the screen isn't left blocked; the error is only logged.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(VerifyPinCommonViewModel), e);
            }
        }
        #endregion

        #region  SEND CODE COMMAND
        /// <summary>
        /// The send code command.
        /// </summary>
        ICommand _sendCodeCommand;

        /// <summary>
        /// Gets the send code command.
        /// </summary>
        /// <value>The send code command.</value>
        public ICommand SendCodeCommand
        {
            get
            {
                _sendCodeCommand = _sendCodeCommand ?? new MvxCommand(ProcessSendCodeCommand);
                return _sendCodeCommand;
            }
        }

        /// <summary>
        /// Validates, joins the four digits and sends them for verification. Success resets the
        /// counter and hands control to the view through PinCorrectEvent; a wrong PIN clears the
        /// entry, increments and persists the counter and picks a warning, lockout or logout by the
        /// new count.
        /// </summary>
        async void ProcessSendCodeCommand()
        {
            try
            {

                // The validator receives this instance; when it fails only the first error is
                // shown.
                ValidationResult result = new VerifyPinCommonValidator(this).Validate(this);
                if (result.IsValid)
                {
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                    ButtonEnabled = false;
                    // Digits are joined in order, so OTP1 "1", OTP2 "2", OTP3 "3" and OTP4 "4"
                    // send "1234".
                    var passcode = OTP1 + OTP2 + OTP3 + OTP4;
                    CombinedOTP = OTP1 + OTP2 + OTP3 + OTP4;
                    var response = await RegisterService.ProcessToVerifiedPasscode(passcode);
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        // A correct PIN wipes the failure history, so earlier wrong tries never
                        // count toward a later lockout.
                        NumberOfAttempt = 0;
                        Mvx.IoCProvider.Resolve<IPersistData>().SetPinAttempt(NumberOfAttempt);
                        ShowKeyBoard?.Invoke(false);
                        PinCorrectEvent?.Invoke();
                    }
                    else if (response != null)
                    {
                        // The digits are nulled so the next try starts empty; nulls don't clear
                        // ErrorText, so the server message set next stays shown until a new digit
                        // is typed.
                        OTP4 = null;
                        OTP3 = null;
                        OTP2 = null;
                        OTP1 = null;
                        CombinedOTP = null;
                        ClearDots?.Invoke();
                        ErrorText = response.Message;
                        // Persisted at once so that closing the screen or app does not undo the
                        // failure.
                        NumberOfAttempt++;
                        Mvx.IoCProvider.Resolve<IPersistData>().SetPinAttempt(NumberOfAttempt);
                        ShowKeyBoard?.Invoke(true);
                        // The warnings at 4 and 9 fire only on that exact count, one step before
                        // the lockout at 5 and the logout at 10; the fourth failure shows this
                        // one, the fifth reaches the prompt below.
                        if (NumberOfAttempt == 4)
                        {
                            UserDialogs.Instance.Alert(new AlertConfig()
                            {
                                Message = "1 more attempt remains until the app is locked for the next 5 minutes.",
                                Title = "Wrong PIN",
                                OkText = AppResources.Lbl_OK,
                                OnAction = () => { }
                            });

                        }
                        if (NumberOfAttempt == 9)
                        {
                            UserDialogs.Instance.Alert(new AlertConfig()
                            {
                                Message = "1 attempt remaining.You will be logout from app.",
                                Title = "Wrong PIN",
                                OkText = AppResources.Lbl_OK,
                                OnAction = () => { }
                            });

                        }

                        // At ten the alert's OK starts the reset flow, which skips its
                        // confirmation because the count is at least ten.
                        if (NumberOfAttempt >= 10)
                        {

                            UserDialogs.Instance.Alert(new AlertConfig()
                            {
                                Message = "You have entered an incorrect pin several times.You have to login again.",
                                Title = "Wrong PIN",
                                OkText = AppResources.Lbl_OK,
                                OnAction = () => { ForgotCodeCommand?.Execute(this); }
                            });

                        }
                        else if (NumberOfAttempt > 4 && !IsTimerCompleted)
                        {
                            // Counts 5 to 9 offer Reset or Wait unless CheckCounter already found
                            // the five minutes over for this instance.
                            var config = new ConfirmConfig()
                            {
                                Message = "You have entered an incorrect pin several times.Try after 5 minutes else reset PIN?",
                                OkText = "Reset",
                                CancelText = "Wait",
                            };
                            var ok = await UserDialogs.Instance.ConfirmAsync(config);
                            if (ok)
                            {
                                ForgotCodeCommand?.Execute(this);
                            }
                            else
                            {
                                // Wait stores now as the lockout start that CheckCounter measures
                                // five minutes from when the screen opens again, then closes this
                                // screen.
                                Mvx.IoCProvider.Resolve<IPersistData>().SetLastPinAttempt(DateTime.Now);
                                await NavigationService.Close(this);
                            }
                        }

                    }

                    // Reached after success, failure and a null response alike; a null response
                    // changes nothing else.
                    ButtonEnabled = true;
                }
                else
                {
                    // Invalid input shows only the first error and clears the entry; the button
                    // was never disabled on this path.
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage);
                    OTP4 = null;
                    OTP3 = null;
                    OTP2 = null;
                    OTP1 = null;
                    CombinedOTP = null;
                    ClearDots?.Invoke();
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }
            }
            catch (Exception e)
            {
                // An exception after submit re-enables the button, drops the joined digits and
                // clears the dots, but the four digit properties keep their values.
                ButtonEnabled = true; 
                CombinedOTP = null;
                ClearDots?.Invoke();
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(VerifyPinCommonViewModel), e);
            }
        }
        #endregion
    }
}
