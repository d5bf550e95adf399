using System.Windows.Input;
using MvvmCross.Commands;

namespace SolveRio.ViewModels.More
{
    /// <summary>
    /// Common part of the "More" pages: a title and the AppConstants link the view shows, and Back.
    /// </summary>
    public abstract class WebPageViewModel : BaseViewModel
    {
        private ICommand _backCommand;

        protected WebPageViewModel(string pageTitle, string webUrl)
        {
            PageTitle = pageTitle;
            WebUrl = webUrl;
        }

        public string PageTitle { get; }

        public string WebUrl { get; }

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(() => NavigationService.Close(this));
    }
}
