/*
 * Presents a fixed explanation of the SVD token with back, contact and more-info actions, and
 * exposes two flags that tell the view whether it was opened from the help area. The constructor
 * first fills SelectedFAQ with built-in question and answer text, then Init reads the IsFromHelp
 * flag from the shared INavigationParameter store. ShowIsFromHelp and IsNotFromHelp are assigned
 * as a pair, and each raises its own change notification. Contact-us uses the same platform split
 * as the FAQ detail screen, and more-info opens a browser page.
 */
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using Acr.UserDialogs;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using SolveRio.Models;
using Xamarin.Essentials;

namespace SolveRio.ViewModels.Dashboard
{
    public class SVDDetailViewModel : BaseViewModel
    {
        #region Delegates

        /// <summary>
        /// Assigned by the iOS view; when it is null the iOS contact action has no effect.
        /// </summary>
        public Action<string> OpenEmailClient;

        #endregion

        #region Public Properties

        /// <summary>
        /// gets using for page title
        /// </summary>
        public string PageTitle => "";

        /// <summary>
        /// Gets or sets the selected FAQ.
        /// </summary>
        private FAQData _selectedFAQ;

        /// <summary>
        /// Both backing fields start false; they become opposites only once Init assigns them.
        /// </summary>
        private bool _showIsFromHelp;
        private bool _isNotFromHelp;


        public FAQData SelectedFAQ
        {
            get { return _selectedFAQ; }
            set
            {
                _selectedFAQ = value;
                RaisePropertyChanged(() => SelectedFAQ);
            }
        }

        public bool ShowIsFromHelp
        {
            get
            {
                return _showIsFromHelp;
            }
            set
            {
                _showIsFromHelp = value;
                RaisePropertyChanged(() => ShowIsFromHelp);
            }
        }
        /// <summary>
        /// Gives a view the inverse of ShowIsFromHelp as its own bindable property. Init always
        /// sets it right after ShowIsFromHelp, as that value's negation.
        /// </summary>
        public bool IsNotFromHelp
        {
            get
            {
                return _isNotFromHelp;
            }
            set
            {
                _isNotFromHelp = value;
                RaisePropertyChanged(() => IsNotFromHelp);
            }
        }
        #endregion

        #region Commands

        private ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        private ICommand _contactUsCommand;
        public ICommand ContactUsCommand
        {
            get
            {
                _contactUsCommand = _contactUsCommand ?? new MvxCommand(ProcessContactUsCommand);
                return _contactUsCommand;
            }
        }

        private ICommand _moreInfoCommand;
        public ICommand MoreInfoCommand
        {
            get
            {
                _moreInfoCommand = _moreInfoCommand ?? new MvxCommand(ProcessMoreInfoCommand);
                return _moreInfoCommand;
            }
        }

        #endregion

        #region Constructors

        public SVDDetailViewModel()
        {
            // The text is fixed here and not read from navigation parameters, so Init only decides
            // the help flags.
            SelectedFAQ = new FAQData()
            {
                Question = "What is SVD?",
                Answer = "The SVD token is the utility token for all transaction fees in the selvevex app." + "\n\n" +
                "Technically speaking: with every transaction you literally buy small amounts of SVD which are used to cover your transaction fees." +
                "That is all happening in the background, so you don’t have to bother." + "\n\n" +
                "To deposit and use your SVD tokens for the transactions fees in the selvevex app please contact us: info@app.example " + "\n\n" +
                "For more infomation about the SVD token and the norvimex ICO please check out ico.example"
            };
            // Runs after SelectedFAQ is set, so a failure inside Init cannot leave the question
            // and answer empty.
            Init();

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to initialise all modules and within the provider
        /// </summary>
        private void Init()
        {
            try
            {
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter != null)
                {
                    // If the store holds parameters but none under IsFromHelp, neither flag is
                    // assigned and both stay false.
                    if (navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                    {
                        foreach (var item in navigationParameter.Parameters)
                        {
                            if (item.Item1.Equals(SolveRio.Utility.AppConstants.NavigationParamKeys.IsFromHelp))
                            {
                                // Unboxing a null or non-bool value throws; the catch logs it and
                                // the flags keep their earlier values.
                                ShowIsFromHelp = (bool)item.Item2;
                                IsNotFromHelp = !ShowIsFromHelp;
                            }
                        }
                    }
                    else
                    {
                        // An empty parameter list is treated as not opened from help, giving
                        // ShowIsFromHelp false and IsNotFromHelp true.
                        ShowIsFromHelp = false;
                        IsNotFromHelp = !ShowIsFromHelp;
                    }
                }
                else
                {
                    // A missing store is handled the same way as an empty one.
                    ShowIsFromHelp = false;
                    IsNotFromHelp = !ShowIsFromHelp;
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("SVDDetailViewModel", ex);
            }
        }

        /// <summary>
        /// Processes the back command.
        /// </summary>
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        /// <summary>
        /// Process ContactUs
        /// </summary>
        private void ProcessContactUsCommand()
        {
            if (IsiOS)
            {
                OpenEmailClient?.Invoke(AppConstants.ContactUsEmail);
            }
            else
            {
                Launcher.OpenAsync("mailto:" + AppConstants.ContactUsEmail);
            }
        }

        /// <summary>
        /// Awaits the browser launch for AppConstants.SVDInfoLink; as an async void handler it
        /// hands control back to the command immediately.
        /// </summary>
        private async void ProcessMoreInfoCommand()
        {
            await Browser.OpenAsync(AppConstants.SVDInfoLink);
        }

        #endregion
    }
}
