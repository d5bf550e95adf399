using System.Windows.Input;
using MvvmCross.Commands;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.KYC
{
    /// <summary>
    /// Shown after the KYC submission; both buttons lead back to the dashboard.
    /// </summary>
    public class DocSubmittedViewModel : BaseViewModel
    {
        private ICommand _continueCommand;

        public string PageTitle => "Documents submitted";

        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(() => NavigationService.Navigate<DashBoardViewModel>());
        public ICommand BackCommand => ContinueCommand;
    }
}
