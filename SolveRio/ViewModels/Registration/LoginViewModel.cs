/*
 * Runs the sign-in screen. It takes either the bound email and password, or a token that a
 * platform Facebook, Google or Apple flow hands back through one of the string-taking auth
 * commands, and sends it to LoginService. It then routes on the response code to PIN creation or
 * verification, email verification, the register check screen or an error alert. Paths that sign
 * the user in first write the login flag, access and refresh tokens, email and serialized user
 * data through IPersistData. Data for the next screen goes through the shared INavigationParameter
 * list, which is filled before Navigate is called. The loader indicator and ButtonEnabled are set
 * around each server request, and every failure is caught and logged instead of passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Plugin.FacebookClient;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Models.PinData;
using SolveRio.Properties;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.Validator.Registration;
using SolveRio.ViewModels.Passcode;

namespace SolveRio.ViewModels.Registration
{
    /// <summary>
    /// View model for the sign-in screen. Each sign-in path (email and password, Facebook, Google,
    /// Apple) ends by storing the tokens and user data the server returns and then navigating by
    /// response code. ButtonEnabled is turned off while a request runs and turned back on
    /// afterwards.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as null and holds whatever the bound entry sets. The validator, the password
        /// sign-in request and the persisted email on password paths all read it.
        /// </summary>
        string _emailAddress;
        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                // The field is written before the notification, so a binding that reads
                // EmailAddress in response to the change sees the new value. The event is raised
                // on every set, even when the value is unchanged.
                _emailAddress = value;
                RaisePropertyChanged(() => EmailAddress);
            }
        }

        /// <summary>
        /// Holds the typed password. In this class it is only read by the validator and passed to
        /// ProcessToLogin, and it is never written to IPersistData.
        /// </summary>
        string _password;
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Buttons may still be disabled from a navigation started on this screen, so they are
        /// enabled again each time the view comes back.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ButtonEnabled = true;
        }

        ICommand _wrongCommand;
        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand WrongCommand => _wrongCommand = _wrongCommand ?? new MvxCommand(ProcessWrongCommand);
        /// <summary>
        /// Opens WelcomeViewModel without closing this view model. The navigation task is not
        /// awaited, so an error it raises later is not observed here.
        /// </summary>
        void ProcessWrongCommand()
        {
            NavigationService.Navigate<WelcomeViewModel>();
        }

        /// <summary>
        /// These actions are assigned by the platform view. They are invoked with ?. so an unset
        /// action does nothing.
        /// </summary>
        public Action HidePassword;
        /// <summary>
        /// On iOS, ProcessFacebookLogInCommand invokes this action. Other platforms run
        /// LoginFacebookAsync instead, so on those platforms this action is never invoked from this
        /// class.
        /// </summary>
        public Action FacebookLogin;
        /// <summary>
        /// Invoked for every platform, with no IsiOS split, but only after the connectivity check
        /// passes.
        /// </summary>
        public Action GoogleLogin;
        /// <summary>
        /// Invoked by ProcessAppleLogInCommand with no connectivity check and no change to the
        /// indicator or ButtonEnabled.
        /// </summary>
        public Action AppleLogin;
        ICommand _backCommand;
        /// <summary>
        /// Closes this view model, which returns to whatever screen presented it.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);

        ICommand _signInWithCommand;
        /// <summary>
        /// Opens RegisterViewModel, the same target as RegisterCommand.
        /// </summary>
        public ICommand SignInWithCommand => _signInWithCommand = _signInWithCommand ?? new MvxCommand(ProcessSignInWithCommand);

        ICommand _logInCommand;
        /// <summary>
        /// Starts the email and password path: local validation, then the server call, then routing
        /// by response code.
        /// </summary>
        public ICommand LogInCommand => _logInCommand = _logInCommand ?? new MvxCommand(ProcessLogInCommand);

        ICommand _facebookLogInCommand;
        /// <summary>
        /// Starts Facebook sign-in. It only launches the platform or plugin flow. The server
        /// request happens later, in FacebookAutCommand.
        /// </summary>
        public ICommand FacebookLogInCommand => _facebookLogInCommand = _facebookLogInCommand ?? new MvxCommand(ProcessFacebookLogInCommand);

        ICommand _googleLogInCommand;
        /// <summary>
        /// Starts Google sign-in through the view's GoogleLogin action after a connectivity check.
        /// </summary>
        public ICommand GoogleLogInCommand => _googleLogInCommand = _googleLogInCommand ?? new MvxCommand(ProcessGoogleLogInCommand);

        ICommand _appleLogInCommand;
        /// <summary>
        /// Starts Apple sign-in through the view's AppleLogin action.
        /// </summary>
        public ICommand AppleLogInCommand => _appleLogInCommand = _appleLogInCommand ?? new MvxCommand(ProcessAppleLogInCommand);

        ICommand _forgottPasswordCommand;
        /// <summary>
        /// Opens ForgotPasswordViewModel. The flag handling is the same as in the register command.
        /// </summary>
        public ICommand ForgottPasswordCommand => _forgottPasswordCommand = _forgottPasswordCommand ?? new MvxCommand(ProcessForgottPasswordCommand);

        ICommand _registerCommand;
        /// <summary>
        /// Opens RegisterViewModel. Its body is the same as ProcessSignInWithCommand.
        /// </summary>
        public ICommand RegisterCommand => _registerCommand = _registerCommand ?? new MvxCommand(ProcessRegisterCommand);

        ICommand _hidePassCommand;
        /// <summary>
        /// Forwards to the HidePassword action, so the platform view decides how the password field
        /// changes.
        /// </summary>
        public ICommand HidePassCommand => _hidePassCommand = _hidePassCommand ?? new MvxCommand(ProcessHidePassCommand);

        ICommand _facebookAutCommand;
        /// <summary>
        /// Takes the Facebook token as a string argument. LoginFacebookAsync executes this command
        /// after a completed plugin login, and the view may execute it as well.
        /// </summary>
        public ICommand FacebookAutCommand => _facebookAutCommand = _facebookAutCommand ?? new MvxCommand<string>(ProcessFacebookAutCommand);

        ICommand _googleAuthCommand;
        /// <summary>
        /// Takes the Google token string from the view and runs the server sign-in and routing in
        /// ProcessGoogleAuthCommand.
        /// </summary>
        public ICommand GoogleAuthCommand => _googleAuthCommand = _googleAuthCommand ?? new MvxCommand<string>(ProcessGoogleAuthCommand);

        ICommand _appleAuthCommand;
        /// <summary>
        /// Takes the Apple token string from the view and runs the server sign-in and routing in
        /// ProcessAppleAuthCommand.
        /// </summary>
        public ICommand AppleAuthCommand => _appleAuthCommand = _appleAuthCommand ?? new MvxCommand<string>(ProcessAppleAuthCommand);

        /// <summary>
        /// Takes no arguments. IAppLoader, IPersistData, INavigationParameter and IAppLogger are
        /// resolved from Mvx.IoCProvider at each use, not stored in fields.
        /// </summary>
        public LoginViewModel()
        {
            
        }

        void ProcessBackCommand()
        {
            // Close is not awaited, so the command returns as soon as closing starts.
            NavigationService.Close(this);
        }
        void ProcessHidePassCommand()
        {
            HidePassword?.Invoke();
        }
        /// <summary>
        /// Processes the naigation to sign up / register screen.
        /// </summary>
        void ProcessSignInWithCommand()
        {
            // Navigate is not awaited, so ButtonEnabled goes back to true as soon as navigation
            // starts. The false value only blocks taps for that short moment.
            try
            {
                ButtonEnabled = false;
                NavigationService.Navigate(typeof(RegisterViewModel));
                ButtonEnabled = true;
            }
            catch (Exception e)
            {
                // Only exceptions thrown synchronously by Navigate reach this catch. When one
                // does, the step that sets ButtonEnabled back to true is skipped, and the
                // exception is only logged.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }
       
        /// <summary>
        /// Logs the user in the app.
        /// </summary>
        async void ProcessLogInCommand()
        {
            // async void cannot pass exceptions to its caller, so the whole body is wrapped and
            // failures go to the catch below.
            try
            {
                // The indicator is shown before validation, so the invalid branch below must stop
                // it as well.
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // The validator is given this view model and checks the bound EmailAddress and
                // Password.
                ValidationResult results = new LoginValidator(this).Validate(this);
                // Validation runs locally before any network call, so input that fails validation
                // never reaches LoginService.
                if (results.IsValid)
                {
                    // The button is disabled only on the valid path. When validation fails,
                    // ButtonEnabled keeps whatever value it had.
                    ButtonEnabled = false;

                    // ProcessToLogin gets the raw bound values. A null result counts as no
                    // response and skips every branch below.
                    var response = await LoginService.ProcessToLogin(EmailAddress, Password);

                    // The indicator is stopped before branching, so neither the next screen nor an
                    // error alert appears with the spinner still running. A null response shows
                    // nothing and only re-enables the button.
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    if (response != null)
                    {
                        // Codes are tested in a fixed order: success, verify email, set password,
                        // check terms. Any other code falls through to the error alerts at the end
                        // of the chain.
                        if (response != null && response.Code == AppConstants.SuccessCode)
                        {
                            // After a 200, tokens, email and the serialized user data are saved
                            // before navigating, so the PIN screens start with a logged-in state.
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            // This branch reads response.Data and response.Data.UserData without
                            // null checks. A 200 that arrives without Data throws here and lands
                            // in the catch, where it is logged with no alert.
                            Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            // The email saved here is the typed EmailAddress, not an address from
                            // the server, unlike the social paths.
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(EmailAddress);
                            // User data is stored as a JSON string made by Newtonsoft.Json.
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                            // For password sign-in, a saved PIN entry is matched by user id. A
                            // match leads to PIN verification. No match, or a null list, leads to
                            // PIN creation.
                            if (UsersPinList != null && UsersPinList.Any(a=>a.UserID == response.Data.UserData.Id))
                            {
                                // Navigate is not awaited. Control continues to the ButtonEnabled
                                // = true after the branch chain while the next screen is still
                                // opening.
                                NavigationService.Navigate(typeof(VerifyPinViewModel));
                            }
                            else
                            {
                                // Creation is chosen for a null list and also for an empty one,
                                // because Any returns false with no entries. It is also chosen
                                // when no entry's UserID equals the returned Id.
                                NavigationService.Navigate(typeof(CreatePinViewModel));
                            }
                        }
                        else if (response != null && response.Code == AppConstants.VerifyEmailCode)
                        {
                            // The verify-email code stores the login flag, tokens and email but
                            // not the serialized user data, unlike the success branch.
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(EmailAddress);
                            // The assignment replaces any earlier navigation parameters with one
                            // entry holding the typed email.
                            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string, object>(AppConstants.NavigationParamKeys.email, EmailAddress)
                            };
                            // The parameter list is filled before Navigate is called, so it is
                            // already set when VerifyEmailViewModel starts.
                            NavigationService.Navigate<VerifyEmailViewModel>();
                        }
                        else if (response != null && response.Code == AppConstants.SetPassCode)
                        {
                            // The set-password code stores the same values as a 200 and picks the
                            // PIN screen the same way, by matching user id in UsersPinList.
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(EmailAddress);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                            if (UsersPinList != null && UsersPinList.Any(a => a.UserID == response.Data.UserData.Id))
                            {
                                NavigationService.Navigate(typeof(VerifyPinViewModel));
                            }
                            else
                            {
                                NavigationService.Navigate(typeof(CreatePinViewModel));
                            }
                        }
                        else if (response != null && response.Code == AppConstants.CheckTnCCode)
                        {
                            // Nothing is written to IPersistData for this code. The whole
                            // response.Data object, not just the email, is placed under the
                            // SocialUserData key, and any earlier parameters are replaced.
                            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string, object>(AppConstants.NavigationParamKeys.SocialUserData, response.Data)
                            };
                            // RegisterCheckViewModel gets its data only through
                            // INavigationParameter. Nothing is passed as a Navigate argument.
                            NavigationService.Navigate(typeof(RegisterCheckViewModel));
                        }
                        else if (response != null)
                        {
                            // The error fields are tested in order: Email, then Password, then
                            // DeviceToken. Only one message is ever shown. For example, when both
                            // Email and Password are non-empty, only the Email text appears.
                            if (response.Errors != null)
                            {
                                if (!String.IsNullOrEmpty(response.Errors.Email))
                                {
                                    // The alert is not awaited. The ButtonEnabled = true after
                                    // this block runs right away, and OnAction sets it again when
                                    // OK is tapped.
                                    UserDialogs.Instance.Alert(
                                    new AlertConfig()
                                    {
                                        Message = response.Errors.Email,
                                        OkText = AppResources.Lbl_OK,
                                        OnAction = () => ButtonEnabled = true,
                                    });
                                }
                                else if (!String.IsNullOrEmpty(response.Errors.Password))
                                {
                                    // Reached only when Errors.Email is null or empty and
                                    // Errors.Password has text.
                                    UserDialogs.Instance.Alert(
                                    new AlertConfig()
                                    {
                                        Message = response.Errors.Password,
                                        OkText = AppResources.Lbl_OK,
                                        OnAction = () => ButtonEnabled = true,
                                    });
                                }
                                else
                                {
                                    // Reached when Errors exists but both Email and Password are
                                    // null or empty. In that case the DeviceToken text is shown.
                                    UserDialogs.Instance.Alert(
                                     new AlertConfig()
                                     {
                                         Message = response.Errors.DeviceToken,
                                         OkText = AppResources.Lbl_OK,
                                         OnAction = () => ButtonEnabled = true,
                                     });
                                }
                            }
                            else
                            {
                                // With no Errors object, the top-level Message of the response is
                                // shown instead.
                                UserDialogs.Instance.Alert(
                                    new AlertConfig()
                                    {
                                        Message = response.Message,
                                        OkText = AppResources.Lbl_OK,
                                        OnAction = () => ButtonEnabled = true,
                                    });
                            }

                        }



                    }
                    // Runs after every handled response, including a null one. On the navigation
                    // branches it runs right after Navigate starts.
                    ButtonEnabled = true;
                }
                else
                {
                    // When IsValid is false, FluentValidation returns at least one error. Only the
                    // first message is shown.
                    UserDialogs.Instance.Alert(results.Errors[0].ErrorMessage, null, "Ok");
                    // Alert is not awaited, so the indicator stops right away while the alert is
                    // still open. ButtonEnabled was never set to false on this path, so it is left
                    // unchanged.
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }

            }
            catch (Exception e)
            {
                // On any exception, the button is re-enabled and the indicator stopped so the
                // screen stays usable. The error is only logged and no alert is shown.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Processes the naigation to forgot password screen.
        /// </summary>
        void ProcessForgottPasswordCommand()
        {
            try
            {
                // The flag only blocks taps while Navigate is being called, because Navigate is
                // not awaited before the flag is set back to true.
                ButtonEnabled = false;
                NavigationService.Navigate(typeof(ForgotPasswordViewModel));
                ButtonEnabled = true;
            }
            catch (Exception e)
            {
                // If Navigate throws synchronously, the step that re-enables the button is skipped
                // and the exception is only logged.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Processes the naigation to sign up / register screen.
        /// </summary>
        void ProcessRegisterCommand()
        {
            try
            {
                // Same sequence as ProcessSignInWithCommand, with the same target screen.
                ButtonEnabled = false;
                NavigationService.Navigate(typeof(RegisterViewModel));
                ButtonEnabled = true;
            }
            catch (Exception e)
            {
                // Only a synchronous throw from Navigate is caught here. A failure later in the
                // unawaited navigation is not seen by this catch.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Processes the facebook login command.
        /// </summary>
        void ProcessFacebookLogInCommand()
        {
            try
            {
                // Facebook and Google check connectivity before starting. OnAction re-enables the
                // button after OK is tapped.
                if (!AppUtility.IsConnectedToInternet())
                {
                    // This method never shows the indicator or sets ButtonEnabled to false, so
                    // there is nothing to stop before the alert. The OK text comes from OKLabel
                    // here, while the server-error alerts use AppResources.Lbl_OK.
                    UserDialogs.Instance.Alert(
                        new AlertConfig()
                        {
                            Message = AppResources.Lbl_NoInternet,
                            OkText = OKLabel,
                            OnAction = () => ButtonEnabled = true,
                        });
                }
                else
                {
                    // iOS runs Facebook sign-in through the view's action. Other platforms use the
                    // plugin flow in LoginFacebookAsync.
                    if (IsiOS)
                    {
                        // Neither branch shows the indicator or disables the button. Those steps
                        // only happen once ProcessFacebookAutCommand runs with a token.
                        FacebookLogin?.Invoke();
                    }
                    else
                    {
                        // The task is started and not awaited. Exceptions it raises after its
                        // first await do not reach the catch below.
                        _ = LoginFacebookAsync().GetAwaiter();
                    }
                }
            }
            catch (Exception e)
            {
                // Catches synchronous failures, such as one thrown by the connectivity check or by
                // the FacebookLogin action, and only logs them.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Processes the google login command.
        /// </summary>
        void ProcessGoogleLogInCommand()
        {
            try
            {
                if (!AppUtility.IsConnectedToInternet())
                {
                    UserDialogs.Instance.Alert(
                        new AlertConfig()
                        {
                            Message = AppResources.Lbl_NoInternet,
                            OkText = OKLabel,
                            OnAction = () => ButtonEnabled = true,
                        });
                }
                else
                {
                    // The whole Google sign-in UI belongs to the view's action. This class handles
                    // the result only when a token arrives through GoogleAuthCommand.
                    GoogleLogin?.Invoke();
                }
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Processes the apple login command.
        /// </summary>
        void ProcessAppleLogInCommand()
        {
            try
            {
                // Apple sign-in is handed straight to the view's action, with no connectivity
                // check.
                AppleLogin?.Invoke();
            }
            catch (Exception e)
            {
                // A failure thrown by the AppleLogin action is logged only, and no alert is shown.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Processes the facebook authentication Command.
        /// </summary>
        private async void ProcessFacebookAutCommand(string FBToken)
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // Unlike password sign-in there is no local validation, so FBToken is passed to
                // ProcessToFacebookLogin as given, null or empty included.
                ButtonEnabled = false;

                var response = await LoginService.ProcessToFacebookLogin(FBToken);

                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null)
                {
                    // Social sign-in has no typed email, so the address comes from the server
                    // response. It is null if Data or UserData is missing.
                    string userEmail = response?.Data?.UserData?.Email;

                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        // The email is saved before the HasTnc check, so it is stored on both
                        // branches.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        // With HasTnc set, the user is signed in and sent to the PIN screens.
                        // Without it, no tokens are stored, and the response data goes to the
                        // register check screen.
                        if (response.Data.UserData.HasTnc)
                        {
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                            // As with password sign-in, Facebook matches a saved PIN entry by user
                            // id.
                            if (UsersPinList != null && UsersPinList.Any(a => a.UserID == response.Data.UserData.Id))
                            {
                                NavigationService.Navigate(typeof(VerifyPinViewModel));
                            }
                            else
                            {
                                NavigationService.Navigate(typeof(CreatePinViewModel));
                            }
                        }
                        else
                        {
                            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string, object>(AppConstants.NavigationParamKeys.SocialUserData, response.Data)
                            };
                            NavigationService.Navigate(typeof(RegisterCheckViewModel));
                        }
                    }
                    else if (response != null && response.Code == AppConstants.VerifyEmailCode)
                    {
                        // The email stored and passed to VerifyEmailViewModel is userEmail from
                        // the server. EmailAddress is never read on the social paths.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                        {
                            new Tuple<string, object>(AppConstants.NavigationParamKeys.email, userEmail)
                        };
                        NavigationService.Navigate<VerifyEmailViewModel>();
                    }
                    else if (response != null && response.Code == AppConstants.SetPassCode)
                    {
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                        // For Facebook, the set-password code always opens CreatePinViewModel
                        // without checking UsersPinList, unlike the password, Google and Apple
                        // paths.
                        NavigationService.Navigate(typeof(CreatePinViewModel));
                    }
                    else if (response != null)
                    {
                        // There is no DeviceToken case on the social paths. When Email is null or
                        // empty, the Password text is shown, whatever it holds.
                        if (response.Errors != null)
                        {
                            if (!String.IsNullOrEmpty(response.Errors.Email))
                            {
                                UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Errors.Email,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                            }
                            else
                            {
                                UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Errors.Password,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Message,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                        }

                    }
                }
                // Reached on every completed path, including a null response. The button is
                // enabled again even while an alert is still open.
                ButtonEnabled = true;
            }
            catch (Exception e)
            {
                ButtonEnabled = true;
                // The indicator is stopped here as well, because an exception thrown while
                // awaiting the request skips the StopIndicator call that follows the await.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }


        /// <summary>
        /// Processes the google authentication command.
        /// </summary>
        async void ProcessGoogleAuthCommand(string GoogleToken)
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // Same sequence as the Facebook path: indicator, then disabled button, then the
                // awaited server call with the raw token.
                ButtonEnabled = false;

                var response = await LoginService.ProcessToGoogleLogin(GoogleToken);

                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null)
                {
                    string userEmail = response?.Data?.UserData?.Email;

                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        if (response.Data.UserData.HasTnc)
                        {
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                            // On a 200 response, Google matches a saved PIN entry by email,
                            // compared in lower case, not by user id.
                            if (UsersPinList != null && UsersPinList.Any(a => a.UserEmail.ToLower() == userEmail.ToLower()))
                            {
                                NavigationService.Navigate(typeof(VerifyPinViewModel));
                            }
                            else
                            {
                                NavigationService.Navigate(typeof(CreatePinViewModel));
                            }
                        }
                        else
                        {
                            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string, object>(AppConstants.NavigationParamKeys.SocialUserData, response.Data)
                            };
                            NavigationService.Navigate(typeof(RegisterCheckViewModel));
                        }
                    }
                    else if (response != null && response.Code == AppConstants.VerifyEmailCode)
                    {
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                        {
                            new Tuple<string, object>(AppConstants.NavigationParamKeys.email, userEmail)
                        };
                        NavigationService.Navigate<VerifyEmailViewModel>();
                    }
                    else if (response != null && response.Code == AppConstants.SetPassCode)
                    {
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                        // The set-password branch matches by user id, not by email as the 200
                        // branch above does.
                        if (UsersPinList != null && UsersPinList.Any(a => a.UserID == response.Data.UserData.Id))
                        {
                            NavigationService.Navigate(typeof(VerifyPinViewModel));
                        }
                        else
                        {
                            NavigationService.Navigate(typeof(CreatePinViewModel));
                        }
                    }
                    else if (response != null)
                    {
                        if (response.Errors != null)
                        {
                            // Email is tested first. Any other error set, including one with both
                            // fields empty, shows the Password text.
                            if (!String.IsNullOrEmpty(response.Errors.Email))
                            {
                                UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Errors.Email,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                            }
                            else
                            {
                                UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Errors.Password,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Message,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                        }

                    }
                }
                ButtonEnabled = true;
            }
            catch (Exception e)
            {
                ButtonEnabled = true;
                // Stopping the indicator in the catch covers a throw from the request itself or
                // from any persist or navigate step before the normal StopIndicator is reached.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Processes the apple authentication command.
        /// </summary>
        async void ProcessAppleAuthCommand(string AppleToken)
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // The Apple flow has the same structure as Google: an email-based PIN match on a
                // 200 and an id-based match on the set-password code.
                ButtonEnabled = false;

                // The token is the string argument that reached AppleAuthCommand, passed through
                // unchanged.
                var response = await LoginService.ProcessToAppleLogin(AppleToken);

                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null)
                {
                    string userEmail = response?.Data?.UserData?.Email;

                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        if (response.Data.UserData.HasTnc)
                        {
                            Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                            Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                            // Apple also matches a saved PIN entry by email in lower case on a 200
                            // response.
                            if (UsersPinList != null && UsersPinList.Any(a => a.UserEmail.ToLower() == userEmail.ToLower()))
                            {
                                // The same lower-case email match as the Google path: a null
                                // userEmail with a non-empty list throws into the catch.
                                NavigationService.Navigate(typeof(VerifyPinViewModel));
                            }
                            else
                            {
                                NavigationService.Navigate(typeof(CreatePinViewModel));
                            }
                        }
                        else
                        {
                            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                            {
                                new Tuple<string, object>(AppConstants.NavigationParamKeys.SocialUserData, response.Data)
                            };
                            NavigationService.Navigate(typeof(RegisterCheckViewModel));
                        }
                    }
                    else if (response != null && response.Code == AppConstants.VerifyEmailCode)
                    {
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                        {
                            new Tuple<string, object>(AppConstants.NavigationParamKeys.email, userEmail)
                        };
                        NavigationService.Navigate<VerifyEmailViewModel>();
                    }
                    else if (response != null && response.Code == AppConstants.SetPassCode)
                    {
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(response.Data.AccessToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(response.Data.RefreshToken);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserEmail(userEmail);
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(response.Data.UserData));

                        // Matching by UserID here means an entry saved under a different email but
                        // the same id still leads to verification.
                        if (UsersPinList != null && UsersPinList.Any(a => a.UserID == response.Data.UserData.Id))
                        {
                            NavigationService.Navigate(typeof(VerifyPinViewModel));
                        }
                        else
                        {
                            NavigationService.Navigate(typeof(CreatePinViewModel));
                        }
                    }
                    else if (response != null)
                    {
                        if (response.Errors != null)
                        {
                            // The Email field is tested first, then Password, with no DeviceToken
                            // case, as in the other social paths.
                            if (!String.IsNullOrEmpty(response.Errors.Email))
                            {
                                UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Errors.Email,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                            }
                            else
                            {
                                UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Errors.Password,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(
                                new AlertConfig()
                                {
                                    Message = response.Message,
                                    OkText = AppResources.Lbl_OK,
                                    OnAction = () => ButtonEnabled = true,
                                });
                        }

                    }


                }
                // Runs after every handled Apple response, including a null one, before any open
                // alert is dismissed.
                ButtonEnabled = true;
            }
            catch (Exception e)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(LoginViewModel), e);
            }
        }

        /// <summary>
        /// Plugin-based Facebook sign-in, used on platforms other than iOS. It asks for the email
        /// and public_profile permissions.
        /// </summary>
        public async Task LoginFacebookAsync()
        {
            var permissions = new string[] { "email", "public_profile" };

            // LoginAsync is awaited, so this method resumes only after the plugin reports a
            // status. Because ProcessFacebookLogInCommand does not await this method, a throw
            // after this point is not caught there.
            var response = await CrossFacebookClient.Current.LoginAsync(permissions);

            switch (response.Status)
            {
                // Only a completed login continues. The active token is passed as the string
                // argument of FacebookAutCommand, which runs the server sign-in.
                case FacebookActionStatus.Completed:
                    {
                        // The token is read from the plugin's ActiveToken after a Completed
                        // status, not from the response object.
                        var token = CrossFacebookClient.Current.ActiveToken;

                        // FacebookAutCommand is created on first access, so the ?. check never
                        // skips the call here. Execute starts the async void handler and returns
                        // before the server sign-in finishes.
                        FacebookAutCommand?.Execute(token);
                        break;
                    }

                // Cancelled or failed Facebook logins end here silently. No alert is shown and
                // ButtonEnabled is not changed.
                default:
                    break;
            }
        }
    }
}
