/*
 * Shows one FAQ entry handed over by an earlier screen through the shared INavigationParameter
 * store, and offers back navigation and a contact-by-email action. The constructor runs Init,
 * which scans the stored key/value tuples and takes the entry stored under the SelectedFAQ key.
 * SelectedFAQ raises a change notification so bound views refresh. Contact-us depends on the
 * platform: on iOS it passes the address to whatever the view assigned to OpenEmailClient, and
 * elsewhere it opens a mailto link through Xamarin.Essentials.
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
    public class FAQDetailViewModel : BaseViewModel
    {
        #region Delegates

        /// <summary>
        /// Assigned by the view for iOS; while it is null the iOS contact action does nothing,
        /// because of the null-conditional invoke.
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
        public FAQData SelectedFAQ
        {
            get { return _selectedFAQ; }
            set
            {
                _selectedFAQ = value;
                RaisePropertyChanged(() => SelectedFAQ);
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

        #endregion

        #region Constructors

        public FAQDetailViewModel()
        {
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
                // A missing store, a null list or an empty list all skip the loop and leave
                // SelectedFAQ null.
                if (navigationParameter != null && navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        // Every tuple is checked, so if the key appears more than once the last
                        // matching value wins.
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.SelectedFAQ))
                        {
                            // A value of another type throws InvalidCastException, which the catch
                            // below logs, leaving SelectedFAQ as it was.
                            SelectedFAQ = (FAQData)item.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("FAQDetailViewModel", ex);
            }
        }

        /// <summary>
        /// Processes the back command.
        /// </summary>
        private void ProcessBackCommand()
        {
            // Closes only this view model and passes no result back.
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
                // The returned task is not awaited, so the command returns at once.
                Launcher.OpenAsync("mailto:" + AppConstants.ContactUsEmail);
            }
        }

        #endregion
    }
}
