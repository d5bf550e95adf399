/*
 * Drives the personal-details form of the first verification step. The constructor reads the
 * IsFromDashBoard flag from the shared navigation parameter, prefills the names and date of birth
 * from CurrentUser, and starts loading the nationality list without waiting. Continue validates
 * the form, settles the date of birth and sends a profile update. Only on a non-null response does
 * it copy the values into CurrentUser and persist them as JSON; the flag then decides whether the
 * page closes or moves on to the address step. Contact us hands a support address to the view's
 * OpenEmailClient callback.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;
using SolveRio.Helper;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.PersonalDetail;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.PersonalDetails;
using SolveRio.Utility;
using SolveRio.Validator.KYC;

namespace SolveRio.ViewModels.KYC
{
    /// <summary>
    /// First verification step: name, date of birth and nationality, prefilled from the saved
    /// profile. Saving updates the server profile and the saved user, then goes on to the address
    /// step, or back when opened from the dashboard ([IsFromDashBoard]=true).
    /// </summary>
    public class PersonalDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the view; receives the support address for the mail app.
        /// </summary>
        public Action<string> OpenEmailClient;

        /// <summary>
        /// False unless the navigation parameter carries IsFromDashBoard set to true; decides where
        /// Continue leads.
        /// </summary>
        private bool _isFromDashBoard;
        private string _firstName;
        private string _lastName;
        /// <summary>
        /// _dob is the text shown and possibly typed by the user; _fullDOB is the date used when
        /// that text does not parse.
        /// </summary>
        private string _dob;
        private DateTime _fullDOB;
        private Country _selectedNationality;
        private ObservableCollection<Country> _nationalityList;
        private ICommand _backCommand;
        private ICommand _continueCommand;
        private ICommand _contactUsCommand;
        private ICommand _selectedNationalityCommand;

        #region PROPERTIES

        public string PageTitle => "Personal details";
        public string SelectDateLabel => "Select date";
        public string SelectNationality => "Select nationality";
        /// <summary>
        /// Display-only strings; SelectDateLabel also serves as the empty value of Dob.
        /// </summary>
        public string PleaseSelectValidDate => "Please select a valid date";

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                RaisePropertyChanged(() => FirstName);
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                RaisePropertyChanged(() => LastName);
            }
        }

        /// <summary>
        /// Display form "dd/MM/yyyy"; SelectDateLabel until a date is chosen.
        /// </summary>
        public string Dob
        {
            get => _dob;
            set
            {
                _dob = value;
                RaisePropertyChanged(() => Dob);
            }
        }

        public DateTime FullDOB
        {
            get => _fullDOB;
            set
            {
                _fullDOB = value;
                RaisePropertyChanged(() => FullDOB);
            }
        }

        public Country SelectedNationality
        {
            get => _selectedNationality;
            set
            {
                _selectedNationality = value;
                RaisePropertyChanged(() => SelectedNationality);
            }
        }

        public ObservableCollection<Country> NationalityList
        {
            get => _nationalityList;
            set
            {
                _nationalityList = value;
                RaisePropertyChanged(() => NationalityList);
            }
        }

        #endregion

        public PersonalDetailViewModel()
        {
            try
            {
                // The navigation parameter is a shared object filled by the page that navigated
                // here; every entry is scanned, and the last IsFromDashBoard entry wins.
                var navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter?.Parameters != null)
                {
                    foreach (var item in navigationParameter.Parameters)
                    {
                        if (item.Item1.Equals(AppConstants.NavigationParamKeys.IsFromDashBoard))
                        {
                            // The cast throws if the value is not a bool; the catch below then
                            // skips the whole prefill, leaving the names and Dob unset.
                            _isFromDashBoard = (bool)item.Item2;
                        }
                    }
                }
                FirstName = CurrentUser?.Firstname;
                LastName = CurrentUser?.Lastname;
                // Dob starts as the placeholder label and is replaced only when the saved date
                // parses.
                Dob = SelectDateLabel;
                // The saved value is turned into text and parsed with EngCulture. A saved
                // 1990-05-17, for example, gives FullDOB 17 May 1990 and Dob 17/05/1990, while a
                // value that does not parse keeps the label.
                if (CurrentUser?.Dob != null && DateTime.TryParse(Convert.ToString(CurrentUser.Dob, EngCulture), EngCulture, DateTimeStyles.None, out var dob))
                {
                    FullDOB = dob;
                    Dob = dob.ToString("dd/MM/yyyy", EngCulture);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PersonalDetailViewModel), ex);
            }
            // This call sits outside the try and is not awaited, so the list loads even when the
            // prefill failed, and its exceptions are not observed here.
            LoadCountryList().GetAwaiter();
        }

        #region COMMANDS

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
        public ICommand ContinueCommand => _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);
        public ICommand ContactUsCommand => _contactUsCommand = _contactUsCommand ?? new MvxCommand(ProcessContactUsCommand);
        /// <summary>
        /// Stores the picked Country as is, placeholder included.
        /// </summary>
        public ICommand SelectedNationalityCommand => _selectedNationalityCommand = _selectedNationalityCommand ?? new MvxCommand<Country>(country => SelectedNationality = country);

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private void ProcessContactUsCommand()
        {
            // Falls back to AppConstants.ContactUsEmail when SUPPORTEMAIL is null or empty;
            // nothing happens when the view has not set OpenEmailClient.
            OpenEmailClient?.Invoke(string.IsNullOrEmpty(AppStorageData.SUPPORTEMAIL) ? AppConstants.ContactUsEmail : AppStorageData.SUPPORTEMAIL);
        }

        /// <summary>
        /// The service itself alerts a non-200 answer and returns null then.
        /// </summary>
        private async void ProcessContinueCommand()
        {
            try
            {
                ValidationResult result = new PersonalDetailValidator(this).Validate(this);
                if (!result.IsValid)
                {
                    // Only the first failing rule is shown.
                    UserDialogs.Instance.Alert(result.Errors[0].ErrorMessage, null, "Ok");
                    return;
                }

                // A typed "dd/MM/yyyy" wins over FullDOB, which the date picker or the saved
                // profile sets.
                var dob = DateTime.TryParseExact(Dob, "dd/MM/yyyy", EngCulture, DateTimeStyles.None, out var typed) ? typed : FullDOB;
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                // Disabled during the call; both the normal path and the catch re-enable it.
                ButtonEnabled = false;
                // The date is sent as yyyy-MM-dd, so 03/11/1985 goes out as 1985-11-03. CountryId
                // keeps the user's existing country and falls back to the chosen nationality when
                // none is saved yet, so a first run sends the same NumCode twice.
                var response = await PersonalDetailService.ProcessToUpdateProfile(new UpdateProfileRequest
                {
                    Firstname = FirstName,
                    Lastname = LastName,
                    Dob = dob.ToString("yyyy-MM-dd", EngCulture),
                    CountryId = (CurrentUser?.Country ?? SelectedNationality).NumCode,
                    NationalityId = SelectedNationality.NumCode
                });
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                ButtonEnabled = true;
                if (response != null)
                {
                    // Runs only after a non-null response; a null one leaves the page open with
                    // the entered values.
                    if (CurrentUser != null)
                    {
                        CurrentUser.Firstname = FirstName;
                        CurrentUser.Lastname = LastName;
                        // Stored in the same yyyy-MM-dd form that the constructor parses back on
                        // the next visit.
                        CurrentUser.Dob = dob.ToString("yyyy-MM-dd", EngCulture);
                        CurrentUser.Nationality = SelectedNationality;
                        Mvx.IoCProvider.Resolve<IPersistData>().SetUserData(JsonConvert.SerializeObject(CurrentUser));
                    }
                    // Opened from the dashboard, the edit ends here; otherwise the flow continues
                    // to the address step.
                    if (_isFromDashBoard)
                        await NavigationService.Close(this);
                    else
                        await NavigationService.Navigate<AddressDetailViewModel>();
                }
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PersonalDetailViewModel), ex);
            }
        }

        #endregion

        /// <summary>
        /// Lists nationalities (off iOS behind a SelectNationality placeholder) and selects the
        /// saved one.
        /// </summary>
        private async Task LoadCountryList()
        {
            var list = await GetCountryList(c => c.Nationality, new Country { EnName = SelectNationality, Nationality = SelectNationality, DisplayData = SelectNationality });
            // A null list leaves NationalityList and SelectedNationality untouched.
            if (list == null)
            {
                return;
            }
            NationalityList = list;
            var saved = CurrentUser?.Nationality?.Alpha2_Code?.ToString();
            // Entries are matched on Alpha2_Code compared as strings. Without a saved nationality
            // or a match, iOS leaves nothing selected and other platforms select the first entry.
            SelectedNationality = list.FirstOrDefault(c => saved != null && c.Alpha2_Code?.ToString() == saved) ?? (IsiOS ? null : list[0]);
        }
    }
}
