using System;
using System.Windows.Input;
using MvvmCross.Commands;
using SolveRio.Utility;

namespace SolveRio.ViewModels.More
{
    /// <summary>
    /// Imprint page. Its two contact addresses are handed to the view's OpenEmailClient, which
    /// opens the mail app.
    /// </summary>
    public class ImprintViewModel : WebPageViewModel
    {
        public Action<string> OpenEmailClient;

        private ICommand _contactUsCommand;
        private ICommand _companyContactCommand;

        public ImprintViewModel() : base("Imprint", AppConstants.ImpintLink) { }

        public ICommand ContactUsCommand => _contactUsCommand = _contactUsCommand ?? new MvxCommand(() => OpenEmailClient?.Invoke(AppConstants.ContactUsEmail));
        public ICommand CompanyContactCommand => _companyContactCommand = _companyContactCommand ?? new MvxCommand(() => OpenEmailClient?.Invoke(AppConstants.CompanyContactEmail));
    }
}
