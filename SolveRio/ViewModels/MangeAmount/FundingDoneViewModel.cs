using System.Windows.Input;
using MvvmCross.Commands;
using SolveRio.ViewModels.Dashboard;

namespace SolveRio.ViewModels.MangeAmount
{
    /// <summary>
    /// Shown after a successful card payment; both buttons lead to the dashboard.
    /// </summary>
    public class FundingDoneViewModel : BaseViewModel
    {
        private ICommand _doneCommand;

        public string PageTitle => "Payment successful";

        public ICommand DoneCommand => _doneCommand = _doneCommand ?? new MvxCommand(() => NavigationService.Navigate<DashBoardViewModel>());
        public ICommand BackCommand => DoneCommand;
    }
}
