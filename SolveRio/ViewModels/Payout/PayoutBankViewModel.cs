/*
 * Collects the payee's bank account for a payout. The constructor loads the country list, the user
 * picks a country and types the rest of the IBAN, and Validation keeps Continue, the IBAN field
 * and the status message in step with those two inputs. Continue joins the country's two-letter
 * code to the typed IBAN and sends it to the server check. On success the bank name is shown, and
 * the full IBAN with the returned SWIFT code goes into the shared navigation parameters under
 * EnteredBankData before PayoutBankAmountViewModel opens and reads it in its constructor. On
 * non-iOS platforms a placeholder heads the country list and stands for no choice.
 */
using System;
using System.Collections.ObjectModel;
using MvvmCross;
using MvvmCross.Commands;
using System.Windows.Input;
using SolveRio.Services.PayOut;
using SolveRio.Models.ApiRequest.Payout;
using SolveRio.Models.ApiResponse.Payout;
using SolveRio.Models.ApiResponse.Registration;
using System.Threading.Tasks;
using SolveRio.Services.PersonalDetails;
using SolveRio.Utility;
using System.Collections.Generic;
using System.Linq;

namespace SolveRio.ViewModels.Payout
{
    public class PayoutBankViewModel : BaseViewModel
    {
        bool _continueEnabled;
        bool _IBANEnabled;
        bool _countryCodeEnabled;
        string _continueButtonColor;
        ObservableCollection<Country> _countryList;
        string _IBANnumber;
        string _IBANnumberHint;
        string _bankSwiftCode;
        string BTCFormat = "({0} BTC)";
        Country _selectedCountry;
        string _bankDetailMessage;
        string _bankDetailMessageColor;
        ICommand _backCommand;
        ICommand _continueCommand;
        ICommand _selectedCountryCommand;
        public string PageTitle => $"Payout";
        /// <summary>
        /// Also the EnName of the placeholder country, which Validation uses to tell "no choice"
        /// apart from a real country.
        /// </summary>
        public string SelectCountryLabel => $"Select a country";
        public string WaitingForBank => $"Waiting for bank details";
        public string SearchingForBank => $"Searching for bank...";
        public string NorBankFind => $" Can not find bank.Please check your IBAN.";
        public string SelectCountryFirst => $"Select country first";
        public string EnterIBANLength => $"Enter 24-digit IBAN";
        /// <summary>
        /// Setting the flag also sets the button's color name, so the two always agree.
        /// </summary>
        public bool ContinueEnabled
        {
            get => _continueEnabled;
            set
            {
                _continueEnabled = value;
                if (value)
                {
                    ContinueButtonColor = "AppColor";
                }
                else
                {
                    ContinueButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => ContinueEnabled);
            }
        }
        public bool IBANEnabled
        {
            get => _IBANEnabled;
            set
            {
                _IBANEnabled = value;
                RaisePropertyChanged(() => IBANEnabled);
            }
        }
        public bool CountryCodeEnabled
        {
            get => _countryCodeEnabled;
            set
            {
                _countryCodeEnabled = value;
                RaisePropertyChanged(() => CountryCodeEnabled);
            }
        }
        public string ContinueButtonColor
        {
            get => _continueButtonColor;
            set
            {
                _continueButtonColor = value;
                RaisePropertyChanged(() => ContinueButtonColor);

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
        /// <summary>
        /// Every edit runs Validation again, so the status message and Continue follow the typing.
        /// </summary>
        public string IBANnumber
        {
            get => _IBANnumber;
            set
            {

                _IBANnumber = value;
                Validation();
                RaisePropertyChanged(() => IBANnumber);
            }
        }
        public string IBANnumberHint
        {
            get => _IBANnumberHint;
            set
            {
                _IBANnumberHint = value;
                RaisePropertyChanged(() => IBANnumberHint);
            }
        }
        public string BankSwiftCode
        {
            get => _bankSwiftCode;
            set
            {

                _bankSwiftCode = value;
                RaisePropertyChanged(() => BankSwiftCode);
            }
        }
        /// <summary>
        /// The setter does not validate; ProcessSelectedCountryCommand calls Validation after
        /// setting it.
        /// </summary>
        public Country SelectedCountry
        {
            get => _selectedCountry;
            set
            {

                _selectedCountry = value;

                RaisePropertyChanged(() => SelectedCountry);
            }
        }
        public string BankDetailMessage
        {
            get => _bankDetailMessage;
            set
            {
                _bankDetailMessage = value;
                RaisePropertyChanged(() => BankDetailMessage);

            }
        }
        public string BankDetailMessageColor
        {
            get => _bankDetailMessageColor;
            set
            {

                _bankDetailMessageColor = value;
                RaisePropertyChanged(() => BankDetailMessageColor);
            }
        }
        /// <summary>
        /// Continue, the IBAN field and the country code start disabled, with the waiting message,
        /// until a real country is picked.
        /// </summary>
        public PayoutBankViewModel()

        {
            ContinueEnabled = IBANEnabled = CountryCodeEnabled = false;
            BankDetailMessage = WaitingForBank;
            IBANnumberHint = EnterIBANLength;
            BankDetailMessageColor = "Black";
            // GetAwaiter only starts the load without waiting for it, so the constructor returns
            // while the list is still loading; the method catches its own errors.
            ServiceCountryListCommand().GetAwaiter();
        }

        #region Commands
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }
        public ICommand ContinueCommand
        {
            get
            {
                _continueCommand = _continueCommand ?? new MvxCommand(ProcessContinueCommand);
                return _continueCommand;
            }
        }
        public ICommand SelectedCountryCommand
        {
            get
            {
                _selectedCountryCommand = _selectedCountryCommand ?? new MvxCommand<Country>(ProcessSelectedCountryCommand);
                return _selectedCountryCommand;
            }
        }

        void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }


        void ProcessContinueCommand()
        {
            try
            {
                // Starts the IBAN check without waiting for it; the check handles its own errors
                // and navigation.
                CheckIBANCommand().GetAwaiter();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutBankViewModel", ex);
            }
        }

        /// <summary>
        /// Selecting through this command is what makes the screen check itself again after a
        /// country change.
        /// </summary>
        void ProcessSelectedCountryCommand(Country country)
        {
            try
            {
                SelectedCountry = country;
                Validation();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutBankViewModel", ex);
            }

        }

        #endregion

        #region Service Calling
        /// <summary>
        /// A null response leaves CountryList unset; the indicator is stopped on both the normal
        /// path and the error path.
        /// </summary>
        async Task ServiceCountryListCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().ShowIndicator();
                var response = await PersonalDetailService.ProcessToGetCountryList();
                if (response != null)
                {
                    CountryList = new ObservableCollection<Country>(response.CountryList);
                    foreach (var item in CountryList)
                    {
                        // DisplayData is copied from the English name for the picker to show.
                        item.DisplayData = item.EnName;
                    }
                    if (!IsiOS)
                    {
                        // The placeholder has no Alpha2_Code; while it is selected, Validation
                        // keeps Continue and the IBAN field disabled.
                        CountryList.Insert(0, new Country { EnName = SelectCountryLabel });
                    }
                }
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().StopIndicator();


            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutPaymentDoneViewModel", ex);
            }
        }
        /// <summary>
        /// Until a country is picked, SelectedCountry is null, the first comparison throws, and the
        /// catch leaves every flag as it was. On iOS, with no placeholder, that holds until the
        /// first pick.
        /// </summary>
        void Validation()
        {
            try
            {
                if (SelectedCountry.EnName != SelectCountryLabel)
                {
                    if (string.IsNullOrEmpty(IBANnumber))
                    {
                        ContinueEnabled = false;
                        BankDetailMessage = WaitingForBank;
                        BankDetailMessageColor = "Black";
                    }
                    else
                    {
                        // More than five characters enable Continue: "123456" does, "12345" does
                        // not; the real check is the server's.
                        if (IBANnumber.Length > 5)
                        {
                            ContinueEnabled = true;
                            BankDetailMessage = WaitingForBank;
                            BankDetailMessageColor = "Black";
                        }
                        else
                        {
                            ContinueEnabled = false;
                            BankDetailMessage = WaitingForBank;
                            BankDetailMessageColor = "Black";
                        }
                    }

                    IBANEnabled = true;
                    CountryCodeEnabled = true;
                    // The hint asking for the IBAN length is cleared once a real country is
                    // chosen.
                    IBANnumberHint = "";
                }
                else
                {
                    ContinueEnabled = false;
                    IBANEnabled = false;
                    CountryCodeEnabled = false;
                    IBANnumberHint = EnterIBANLength;
                    if (string.IsNullOrEmpty(IBANnumber))
                    {
                        BankDetailMessage = WaitingForBank;
                        BankDetailMessageColor = "Black";
                    }
                    else
                    {
                        // An IBAN was typed while the placeholder is chosen, so the red message
                        // points to picking a country first.
                        BankDetailMessage = SelectCountryFirst;
                        BankDetailMessageColor = "Red";
                    }
                }
              
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutPaymentDoneViewModel", ex);
            }
        }
        /// <summary>
        /// Called from Continue. Input holding "http" or "/" is rejected before any server call.
        /// </summary>
        async Task CheckIBANCommand()
        {
            try
            {
                BankDetailMessage = SearchingForBank;
                if (!IBANnumber.Contains("http") && !IBANnumber.Contains("https") && !IBANnumber.Contains("/"))
                {
                    // The IBAN is typed without its country prefix: Alpha2_Code "DE" and
                    // "12345678" give "DE12345678", which is both checked and passed on.
                    var fullIban = SelectedCountry.Alpha2_Code?.ToString() + IBANnumber;
                    var response = await PayoutService.CheckIBAN(fullIban);

                    if (response?.Code == AppConstants.SuccessCode)
                    {
                        // The bank name replaces the searching message; the color is left as it
                        // was.
                        BankDetailMessage = response.Data.BankName;
                        BankSwiftCode = response.Data.BankSwiftCode;

                        PayoutSummaryRequest paymentRequest = new PayoutSummaryRequest
                        {
                            PayeeIban = fullIban,
                            BankSwiftCode = BankSwiftCode
                        };
                        // PayoutBankAmountViewModel's Init looks for this key; replacing the list
                        // drops any earlier parameters.
                        Mvx.IoCProvider.Resolve<Helper.HelperInterface.INavigationParameter>().Parameters = new List<Tuple<string, object>>()
                            {
                                new Tuple<string, object>(Utility.AppConstants.NavigationParamKeys.EnteredBankData,paymentRequest)
                            };
                        NavigationService.Navigate<PayoutBankAmountViewModel>();
                    }
                    else
                    {

                        // The server's IBAN error is shown in red. Continue stays enabled, so the
                        // user can edit the IBAN and check again.
                        // An answer without an IBAN error shows the server's message; no answer
                        // clears it.
                        BankDetailMessage = response?.Errors?.Iban ?? response?.Message;
                        BankDetailMessageColor = "Red";
                        ContinueEnabled = true;
                    }
                }
                else
                {
                    // Rejected input disables Continue until the next IBAN edit or country pick
                    // runs Validation again.
                    BankDetailMessage = "Please check your IBAN";
                    BankDetailMessageColor = "Red";
                    ContinueEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, for instance from Contains when IBANnumber is null, the
                // message stays at the searching text.
                Mvx.IoCProvider.Resolve<Helper.HelperInterface.IAppLogger>().DebugLog("PayoutPaymentDoneViewModel", ex);
            }
        }
        #endregion
    }


}
