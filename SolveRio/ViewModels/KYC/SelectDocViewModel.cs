/*
 * Offers a passport or an ID card as the identity document. Either command builds a KYC request
 * from that choice plus the country and nationality codes held on CurrentUser. It then puts the
 * request into the shared navigation parameter under KYCData and opens the matching upload page,
 * which reads it from there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.KYC;
using SolveRio.Utility;

namespace SolveRio.ViewModels.KYC
{
    /// <summary>
    /// Document choice. Starts the KYC request from the choice and the country and nationality
    /// saved by the two steps before, and hands it to the passport or ID-card upload.
    /// </summary>
    public class SelectDocViewModel : BaseViewModel
    {
        private ICommand _backCommand;
        private ICommand _passportCommand;
        private ICommand _iDCardCommand;

        public string PageTitle => "Select document";

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        /// <summary>
        /// Both document commands share StartKYC; only the flag differs.
        /// </summary>
        public ICommand PassportCommand => _passportCommand = _passportCommand ?? new MvxCommand(() => StartKYC(true));
        public ICommand IDCardCommand => _iDCardCommand = _iDCardCommand ?? new MvxCommand(() => StartKYC(false));

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private void StartKYC(bool hasPassport)
        {
            try
            {
                var kycData = new KYCSubmitRequest
                {
                    HasPassport = hasPassport,
                    CountryCode = CurrentUser?.Country?.Alpha2_Code?.ToString(),
                    NationalityCode = CurrentUser?.Nationality?.Alpha2_Code?.ToString()
                };
                // Assigning a new list replaces every earlier navigation entry, so only KYCData
                // reaches the upload page.
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(AppConstants.NavigationParamKeys.KYCData, kycData)
                };
                // Navigation is started but not awaited.
                if (hasPassport)
                    NavigationService.Navigate<UploadPassportViewModel>();
                else
                    NavigationService.Navigate<UploadIDViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(SelectDocViewModel), ex);
            }
        }
    }
}
