/*
 * Runs a registration screen where the user must accept the terms and conditions before logging
 * in. The constructor takes the login data handed over through the shared navigation parameter
 * holder. The view binds IsChecked and the commands, and supplies the Checkbox and OpenPDF
 * callbacks. Continue goes ahead only when IsChecked is true: it stores the tokens, asks the
 * register service to record acceptance, and on success saves the login state and opens PIN
 * verification or PIN creation depending on whether a PIN entry exists for this user.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using Newtonsoft.Json;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.PinData;
using SolveRio.Properties;
using SolveRio.Services.Registration;
using SolveRio.Utility;
using SolveRio.ViewModels.More;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.ViewModels.Passcode;

namespace SolveRio.ViewModels.Registration
{
    /// <summary>
    /// Register check view model.
    /// </summary>
    public class RegisterCheckViewModel : BaseViewModel
    {

        #region Action declaration

        /// <summary>
        /// Set by the view and run by CheckBoxCommand; this class never sets IsChecked to true
        /// itself, so the checked state has to come from outside, such as this callback or a
        /// binding.
        /// </summary>
        public Action Checkbox;
        /// <summary>
        /// Receives the terms link on non-iOS platforms; if nothing is assigned, the terms command
        /// does nothing there.
        /// </summary>
        public Action<string> OpenPDF;

        #endregion

        #region Properties declartion

        bool _isChecked;

        /// <summary>
        /// ContinueCommand uses this as its gate and BackCommand resets it; every set raises a
        /// change notification, even when the value is unchanged.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }


        LoginData _userData;
        /// <summary>
        /// Stays null unless a SocialUserData parameter was passed; ContinueCommand dereferences
        /// it, so a missing value ends in the logged exception path there.
        /// </summary>
        public LoginData userData
        {
            get { return _userData; }
            set
            {
                _userData = value;
                RaisePropertyChanged(() => userData);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SolveRio.ViewModels.Registration.RegisterCheckViewModel"/> class.
        /// </summary>
        public RegisterCheckViewModel()
        {
            Init();
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        void Init()
        {
            try
            {
                // Parameters are key/value tuples. Only entries keyed SocialUserData are used, and
                // if several share that key the last one wins; a value that is not LoginData makes
                // the cast throw into the catch below.
                var navigationParameter = MvvmCross.Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter != null && navigationParameter.Parameters != null
                                  && navigationParameter.Parameters.Count > 0)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.SocialUserData))
                        {
                            userData = (LoginData)item.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MvvmCross.Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(ConfirmPinViewModel), ex);
            }
        }

        #endregion

        #region Commands declaration

        ICommand _backCommand;
        ICommand _checkBoxCommand;
        ICommand _continueCommand;
        ICommand _tnCCommand;
        ICommand _cancelCommand;

        /// <summary>
        /// Gets the back command.
        /// </summary>
        /// <value>The back command.</value>
        public ICommand BackCommand
        {
            get
            {
                // Each command is created on first access and then cached, so bindings always get
                // the same instance.
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        public ICommand CheckBoxCommand
        {
            get
            {
                _checkBoxCommand = _checkBoxCommand ?? new MvxCommand(ProcessCheckBoxCommand);
                return _checkBoxCommand;
            }
        }

        public ICommand ContinueCommand
        {
            get
            {
                _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);
                return _continueCommand;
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

        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxCommand(ProcessCancelCommand);
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Processes the back command.
        /// </summary>
        void ProcessBackCommand()
        {
            // The checkbox is cleared before closing, so returning to a kept instance does not
            // show the terms as accepted.
            IsChecked = false;
            NavigationService.Close(this);
        }

        void ProcessCheckBoxCommand()
        {
            Checkbox?.Invoke();
        }

        async void ProcessContinueCommand()
        {
            try
            {
                if (IsChecked)
                {
                    MvvmCross.Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                    // Blocks repeated taps while the request runs; the button is re-enabled after
                    // either outcome or in the catch.
                    ButtonEnabled = false;
                    // The tokens are stored before the request and the access token again after success.
                    // On failure they stay stored, but the login flag and user data are not saved.
                    MvvmCross.Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(userData.AccessToken);
                    MvvmCross.Mvx.IoCProvider.Resolve<IPersistData>().SetRefreshToken(userData.RefreshToken);
                    // The tokens stored just above are already persisted when this request is
                    // sent.
                    var response = await RegisterService.AcceptTermCondition();
                    MvvmCross.Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                    if (response != null && response.Code == AppConstants.SuccessCode)
                    {
                        MvvmCross.Mvx.IoCProvider.Resolve<IPersistData>().SetIsUserLogin(true);
                        MvvmCross.Mvx.IoCProvider.Resolve<IPersistData>().SetAccessToken(userData.AccessToken);
                        MvvmCross.Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(userData.UserData));

                        // For example, if UsersPinList holds an entry whose UserID equals
                        // userData.UserData.Id, the user goes to PIN verification; a null list or
                        // no match leads to PIN creation.
                        if (UsersPinList != null && UsersPinList.Any(a => a.UserID == userData.UserData.Id))
                        {
                            NavigationService.Navigate<VerifyPinViewModel>();
                        }
                        else
                        {
                            NavigationService.Navigate<CreatePinViewModel>();
                        }
                    }
                    else
                    {
                        // A null response shows no alert, but the button is still re-enabled after
                        // this block.
                        if (response != null)
                        {
                            UserDialogs.Instance.Alert(new AlertConfig
                            {
                                Message = response.Message,
                                OkText = AppResources.Lbl_OK,
                                OnAction = () =>
                                {
                                    // The button is also re-enabled right after the alert is
                                    // shown, so tapping OK mostly repeats that.
                                    ButtonEnabled = true;
                                }
                            });
                        }
                    }
                    ButtonEnabled = true;
                }
                else
                {
                    // With the box unchecked, the only effect is this alert: no indicator, no
                    // tokens stored and no service call.
                    UserDialogs.Instance.Alert("Please accept Terms and Conditions.", null, AppResources.Lbl_OK);
                }
            }
            catch (Exception ex)
            {
                // The exception may come after ShowIndicator, so the catch stops the indicator as
                // well as restoring the button.
                ButtonEnabled = true;
                MvvmCross.Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                MvvmCross.Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(RegisterCheckViewModel), ex);
            }
        }

        void ProcessTnCCommand()
        {
            // When offline, only an alert appears, and its OK re-enables the button; nothing
            // opens.
            if (!AppUtility.IsConnectedToInternet())
            {
                UserDialogs.Instance.Alert(new AlertConfig
                {
                    Message = AppResources.Lbl_NoInternet,
                    OkText = OKLabel,
                    OnAction = () =>
                    {
                        ButtonEnabled = true;
                    }
                });
            }
            else
            {
                // iOS opens the in-app terms screen, while other platforms pass the link to the
                // view's OpenPDF callback.
                if (IsiOS)
                {
                    NavigationService.Navigate<TermsViewModel>();
                }
                else
                {
                    OpenPDF?.Invoke(AppConstants.TnCLink);
                }
            }
        }

        void ProcessCancelCommand()
        {
            try
            {
                ButtonEnabled = false;
                // The navigation call is not awaited, so the button is re-enabled as soon as
                // navigation starts, not after it finishes.
                NavigationService.Navigate<LoginViewModel>();
                ButtonEnabled = true;
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                MvvmCross.Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(RegisterCheckViewModel), ex);
            }
        }

        #endregion
    }
}
