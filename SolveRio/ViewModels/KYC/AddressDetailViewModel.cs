/*
 * Holds the address form for the second verification step. The constructor copies address,
 * postcode and city from CurrentUser and starts loading the country list without waiting, so
 * CountryList and SelectedCountry arrive later through change notifications. Continue validates
 * the form and sends an update with the chosen country's NumCode. Only on a non-null response does
 * it write the same four values into CurrentUser, persist it and move on to the document choice.
 * Back just closes the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.PersonalDetail;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.PersonalDetails;
using SolveRio.Validator.KYC;

namespace SolveRio.ViewModels.KYC
{
    /// <summary>
    /// Second verification step: the address, prefilled from the saved profile. Saving updates the
    /// server and the saved user (whose country SelectDoc reads), then opens the document choice.
    /// </summary>
    public class AddressDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the bound form values; each setter raises a change notification, so
        /// the view also follows assignments made in code, such as the prefill.
        /// </summary>
        private string _streetNumberFlat;
        private string _postcode;
        private string _city;
        private Country _selectedCountry;
        private ObservableCollection<Country> _countryList;
        private ICommand _backCommand;
        private ICommand _continueCommand;
        private ICommand _selectedCountryCommand;

        #region PROPERTIES

        public string PageTitle => "Address details";
        public string SelectCountry => "Select a country";

        public string StreetNumberFlat
        {
            get => _streetNumberFlat;
            set
            {
                _streetNumberFlat = value;
                RaisePropertyChanged(() => StreetNumberFlat);
            }
        }

        public string Postcode
        {
            get => _postcode;
            set
            {
                _postcode = value;
                RaisePropertyChanged(() => Postcode);
            }
        }

        public string City
        {
            get => _city;
            set
            {
                _city = value;
                RaisePropertyChanged(() => City);
            }
        }

        public Country SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                _selectedCountry = value;
                RaisePropertyChanged(() => SelectedCountry);
            }
        }

        public ObservableCollection<Country> CountryList
        {
            get => _countryList;
            set
            {
                _countryList = value;
                RaisePropertyChanged(() => CountryList);
            }
        }

        #endregion

        public AddressDetailViewModel()
        {
            // A null CurrentUser leaves all three fields null.
            StreetNumberFlat = CurrentUser?.Address;
            Postcode = CurrentUser?.Postcode;
            City = CurrentUser?.City;
            // GetAwaiter does not block, so the constructor returns before the list is loaded, and
            // exceptions thrown inside LoadCountryList are not observed here.
            LoadCountryList().GetAwaiter();
        }

        #region COMMANDS

        /// <summary>
        /// Commands are created on first read and reused afterwards, so the view always binds to
        /// the same instance.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);
        /// <summary>
        /// The view passes the picked Country as the command parameter; it is stored as is,
        /// including the placeholder entry where one exists.
        /// </summary>
        public ICommand SelectedCountryCommand => _selectedCountryCommand = _selectedCountryCommand ?? new MvxCommand<Country>(country => SelectedCountry = country);

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        /// <summary>
        /// The service itself alerts a non-200 answer and returns null then.
        /// </summary>
        private async void ProcessContinueCommand()
        {
            try
            {
                // Only the first failing rule is shown, so the user fixes errors one at a time.
                ValidationResult result = new AddressDetailValidator(this).Validate(this);
                if (!result.IsValid)
                {
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage, null, "Ok");
                    return;
                }

                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // The button stays disabled while the request is in flight; both the normal path
                // and the catch below re-enable it and stop the indicator.
                ButtonEnabled = false;
                var response = await PersonalDetailService.ProcessToUpdateAddress(new UpdateAddressRequest
                {
                    Address = StreetNumberFlat,
                    Postcode = Postcode,
                    City = City,
                    CountryId = SelectedCountry.NumCode
                });
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                ButtonEnabled = true;
                // On a null response the page stays open with the entered values, so the user can
                // correct them and retry.
                if (response != null)
                {
                    if (CurrentUser != null)
                    {
                        CurrentUser.Address = StreetNumberFlat;
                        CurrentUser.Postcode = Postcode;
                        CurrentUser.City = City;
                        CurrentUser.Country = SelectedCountry;
                        // The whole user object is serialized and stored, so the saved copy
                        // matches the in-memory CurrentUser, including the fields updated above.
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(CurrentUser));
                    }
                    // Navigation happens even when CurrentUser is null; SelectDocViewModel then
                    // finds no saved country code.
                    await NavigationService.Navigate<SelectDocViewModel>();
                }
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(AddressDetailViewModel), ex);
            }
        }

        #endregion

        /// <summary>
        /// Lists countries (off iOS behind a SelectCountry placeholder) and selects the saved one.
        /// </summary>
        private async Task LoadCountryList()
        {
            var list = await GetCountryList(c => c.EnName, new Country { EnName = SelectCountry, DisplayData = SelectCountry });
            // A null list leaves CountryList and SelectedCountry untouched.
            if (list == null)
            {
                return;
            }
            CountryList = list;
            var saved = CurrentUser?.Country?.Alpha2_Code?.ToString();
            // Entries are matched on Alpha2_Code compared as strings, so a saved DE selects the
            // entry whose code is DE. With no saved country or no match, iOS leaves nothing
            // selected and other platforms select the first entry.
            SelectedCountry = list.FirstOrDefault(c => saved != null && c.Alpha2_Code?.ToString() == saved) ?? (IsiOS ? null : list[0]);
        }
    }
}
