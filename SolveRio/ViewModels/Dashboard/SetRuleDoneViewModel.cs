/*
 * Shows the confirmation screen after a conversion rule is saved. Both of its commands run the
 * same handler, which sets the app-wide rating pop-up flag and then navigates to the dashboard.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;
using MvvmCross;

namespace SolveRio.ViewModels.Dashboard
{
    /// <summary>
    /// Set rule done view model.
    /// </summary>
    public class SetRuleDoneViewModel : BaseViewModel
    {
        #region Public Properties

        /// <summary>
        /// gets page title
        /// </summary>
        public string PageTitle => "Enjoy your day";

        #endregion

        #region Commands

        private ICommand _gotItCommand;
        public ICommand GotItCommand
        {
            get
            {
                _gotItCommand = _gotItCommand ?? new MvxCommand(ProcessGotItCommand);
                return _gotItCommand;
            }
        }

        private ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                // Back is wired to the Got it handler, so leaving this screen either way goes
                // forward to the dashboard instead of closing it.
                _backCommand = _backCommand ?? new MvxCommand(ProcessGotItCommand);
                return _backCommand;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Processes the got it command.
        /// </summary>
        private void ProcessGotItCommand()
        {
            // The static flag is set before navigation, so it is already in place when the
            // dashboard view model is requested.
            AppConstants.ShowRatingPopUp = true;
            // The returned task is not awaited.
            NavigationService.Navigate<DashBoardViewModel>();
        }
        #endregion


    }
}
