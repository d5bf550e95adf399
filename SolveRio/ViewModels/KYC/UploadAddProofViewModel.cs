/*
 * Drives a screen where the user picks an address proof type and supplies an image of the
 * document. The constructor builds the type list with a placeholder, reads KYCData from the shared
 * navigation parameter, and starts LoadAddProofData, which fetches any stored document and its
 * image bytes. Setting AddProofBytes, picking a type through SelectedAddressProofCommand, and a
 * successful upload each toggle UploadAddProofEnabled and SaveContinueEnabled, whose setters also
 * pick the button color names. Save & Continue writes the chosen Key into KYCData and passes it on
 * through the same shared parameter object.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.KYC;
using SolveRio.Models.ApiResponse.Document;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Common;
using SolveRio.Utility;

namespace SolveRio.ViewModels.KYC
{
    public class UploadAddProofViewModel : BaseViewModel
    {
        /// <summary>
        /// Callbacks assigned from outside this class. Each is invoked with ?. so one that is left
        /// unset is skipped.
        /// </summary>
        public Action ReloadPopUp;
        public Action TakePhoto;
        public Action ChooseFromLib;
        public Action SetUserImages;

        /// <summary>
        /// Starts true, so the first bytes set, or the first type pick after loading, counts as
        /// initial state rather than a user change.
        /// </summary>
        bool _isForFirstTime = true;
        private bool _showAlertBox;
        private bool _hasImageChanged;
        private bool _uploadAddProofEnabled = true;
        private bool _saveContinueEnabled;
        /// <summary>
        /// Bytes downloaded in LoadAddProofData. The AddProofBytes setter compares later bytes
        /// against these to tell whether the image changed.
        /// </summary>
        public byte[] OldAddProofBytes = null;
        private byte[] _addProofBytes;
        /// <summary>
        /// Default extension passed to the upload call unless something outside sets another.
        /// </summary>
        private string _extension = ".png";
        private string _addProofImage;
        private string _uploadAddProofButtonColor;
        private string _saveContinueButtonColor;
        private AddressProof _selectedAddressType;
        private ObservableCollection<AddressProof> _listOfAddressProof;

        private KYCSubmitRequest _KYCData;
        public string PageTitle => "Upload Address proof";
        public string SaveAndContinue => "Save & Continue";
        public string SelectTypeLbl => "SELECT TYPE";
        /// <summary>
        /// Type stored with the loaded document. With an unchanged image, picking the same Key
        /// again re-enables Save &amp; Continue.
        /// </summary>
        AddressProof FirstSelectedAddressType = new AddressProof();
        public bool ShowAlertBox
        {
            get { return _showAlertBox; }
            set { _showAlertBox = value; RaisePropertyChanged(() => ShowAlertBox); }
        }
        public bool IsForFirstTime
        {
            get { return _isForFirstTime; }
            set { _isForFirstTime = value; RaisePropertyChanged(() => IsForFirstTime); }
        }
        public bool HasImageChanged
        {
            get { return _hasImageChanged; }
            set { _hasImageChanged = value; RaisePropertyChanged(() => HasImageChanged); }
        }

        /// <summary>
        /// The color is set and raised before the enabled flag itself is raised. A binding
        /// therefore sees "AppColor" or "LightGray" already matching when the flag changes.
        /// </summary>
        public bool UploadAddProofEnabled
        {
            get { return _uploadAddProofEnabled; }
            set
            {
                _uploadAddProofEnabled = value;
                if (value)
                    UploadAddProofButtonColor = "AppColor";
                else
                    UploadAddProofButtonColor = "LightGray";
                RaisePropertyChanged(() => UploadAddProofEnabled);
            }
        }
        public bool SaveContinueEnabled
        {
            get { return _saveContinueEnabled; }
            set
            {
                _saveContinueEnabled = value;
                if (value)
                    SaveContinueButtonColor = "AppColor";
                else
                    SaveContinueButtonColor = "LightGray";
                RaisePropertyChanged(() => SaveContinueEnabled);
            }
        }
        /// <summary>
        /// An empty array is only stored and raised, with no flag changes. Non-empty bytes pass
        /// through one of three branches: first time, same as loaded, or changed.
        /// </summary>
        public byte[] AddProofBytes
        {
            get { return _addProofBytes; }
            set
            {
                _addProofBytes = value;
                if (value.Length != 0)
                {
                    // The first non-empty bytes are treated as a change, and both flags depend
                    // only on whether a real type is selected.
                    if (IsForFirstTime)
                    {
                        // The placeholder inserted by the constructor has Value "SELECT TYPE", so
                        // this case-insensitive match is true while nothing real is picked (or the
                        // stored type is not in the list), and upload stays disabled. A real type
                        // offers the upload; continuing waits for it.
                        if (SelectedAddressType == null || SelectedAddressType.Value.ToLower() == "Select Type".ToLower())
                        {
                            UploadAddProofEnabled = false;
                            SaveContinueEnabled = false;
                        }
                        else
                        {
                            UploadAddProofEnabled = true;
                            SaveContinueEnabled = false;
                        }
                        HasImageChanged = true;
                        IsForFirstTime = false;
                    }
                    else if (OldAddProofBytes != null && OldAddProofBytes.SequenceEqual(AddProofBytes))
                    {
                        // The bytes equal the downloaded ones, so there is nothing new to upload
                        // and the user may continue.
                        HasImageChanged = false;
                        UploadAddProofEnabled = false;
                        SaveContinueEnabled = true;
                    }
                    else
                    {
                        // The bytes differ from the loaded ones, so they must be uploaded before
                        // continuing. Upload is offered only once a real type is chosen.
                        HasImageChanged = true;
                        if (SelectedAddressType == null || SelectedAddressType.Value.ToLower() == "Select Type".ToLower())
                        {
                            UploadAddProofEnabled = false;
                        }
                        else
                        {
                            UploadAddProofEnabled = true;
                        }
                        SaveContinueEnabled = false;
                    }
                }
                RaisePropertyChanged(() => AddProofBytes);
            }
        }
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; RaisePropertyChanged(() => Extension); }
        }

        public string AddProofImage
        {
            get { return _addProofImage; }
            set
            {
                _addProofImage = value;
                RaisePropertyChanged(() => AddProofImage);
            }
        }

        public string UploadAddProofButtonColor
        {
            get { return _uploadAddProofButtonColor; }
            set
            {
                _uploadAddProofButtonColor = value;
                RaisePropertyChanged(() => UploadAddProofButtonColor);
            }
        }

        public string SaveContinueButtonColor
        {
            get { return _saveContinueButtonColor; }
            set
            {
                _saveContinueButtonColor = value;
                RaisePropertyChanged(() => SaveContinueButtonColor);
            }
        }
        public AddressProof SelectedAddressType
        {
            get { return _selectedAddressType; }
            set { _selectedAddressType = value; RaisePropertyChanged(() => SelectedAddressType); }
        }

        public ObservableCollection<AddressProof> ListOfAddressProof
        {
            get { return _listOfAddressProof; }
            set { _listOfAddressProof = value; RaisePropertyChanged(() => ListOfAddressProof); }
        }
        public KYCSubmitRequest KYCData
        {
            get { return _KYCData; }
            set
            {
                _KYCData = value;
                RaisePropertyChanged(() => KYCData);
            }
        }
        /// <summary>
        /// Disabling upload first also sets its color to "LightGray". The list and placeholder are
        /// built only when CurrentUser.AddressProofs is non-null.
        /// </summary>
        public UploadAddProofViewModel()
        {
            UploadAddProofEnabled = false;
            if (CurrentUser.AddressProofs != null)
            {
                ListOfAddressProof = new ObservableCollection<AddressProof>(CurrentUser.AddressProofs);
                AddressProof placeholder = new AddressProof() { Key = "Select Type", Value = "SELECT TYPE" };
                if (ListOfAddressProof == null)
                {
                    ListOfAddressProof = new ObservableCollection<AddressProof> { placeholder };
                }
                else
                    ListOfAddressProof.Insert(0, placeholder);
                // The placeholder sits at index 0, so it is the default selection.
                SelectedAddressType = ListOfAddressProof[0];
            }
            // Init runs first so KYCData is set before anything else. LoadAddProofData is async
            // void, so the constructor returns before the download finishes and its flag changes
            // arrive later.
            Init();
            LoadAddProofData();
        }

        /// <summary>
        /// Scans every navigation parameter. If several carry the KYCData key, the last one wins.
        /// Any exception is logged and KYCData stays unset.
        /// </summary>
        private void Init()
        {
            try
            {
                INavigationParameter navigationParameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navigationParameter != null && navigationParameter.Parameters != null && navigationParameter.Parameters.Count > 0)
                {
                    foreach (var param in navigationParameter.Parameters)
                    {
                        if (param.Item1.Equals(AppConstants.NavigationParamKeys.KYCData))
                        {
                            KYCData = (KYCSubmitRequest)param.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersonalDetailViewModel", ex);
            }
        }
        public ICommand BackCommand
        {
            get
            {
                // Each command is created on first access and cached in the fields declared below,
                // so bindings always get the same instance.
                _backCommand = _backCommand ?? new MvvmCross.Commands.MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }
        public ICommand SaveContinueCommand
        {
            get
            {
                _saveContinueCommand = _saveContinueCommand ?? new MvvmCross.Commands.MvxCommand(ProcessSaveContinueCommand);
                return _saveContinueCommand;
            }
        }
        public ICommand UserPicCommand
        {
            get
            {
                _userPicCommand = _userPicCommand ?? new MvvmCross.Commands.MvxCommand(ProcessUserPicCommand);
                return _userPicCommand;
            }
        }

        public ICommand ChooseFromLibCommand
        {
            get
            {
                _chooseFromLibCommand = _chooseFromLibCommand ?? new MvvmCross.Commands.MvxCommand(ProcessChooseFromLibCommand);
                return _chooseFromLibCommand;
            }
        }
        public ICommand TakePhotoCommand
        {
            get
            {
                _takePhotoCommand = _takePhotoCommand ?? new MvvmCross.Commands.MvxCommand(ProcessTakePhotoCommand);
                return _takePhotoCommand;
            }
        }
        public ICommand CancelAlertCommand
        {
            get
            {
                _cancelAlertCommand = _cancelAlertCommand ?? new MvvmCross.Commands.MvxCommand(ProcessCancelAlertCommand);
                return _cancelAlertCommand;
            }
        }
        public ICommand UploadAddProofCommand
        {
            get
            {
                _uploadAddProofCommand = _uploadAddProofCommand ?? new MvvmCross.Commands.MvxCommand(ProcessUploadAddProofCommand);
                return _uploadAddProofCommand;
            }
        }

        public ICommand SelectedAddressProofCommand
        {
            get
            {
                // Generic command; the view passes the picked AddressProof as the parameter.
                _selectedAddressProofCommand = _selectedAddressProofCommand ?? new MvvmCross.Commands.MvxCommand<AddressProof>(ProcessSelectedAddressProofCommand);
                return _selectedAddressProofCommand;
            }
        }

        private ICommand _backCommand, _saveContinueCommand, _userPicCommand, _chooseFromLibCommand, _takePhotoCommand, _cancelAlertCommand, _uploadAddProofCommand, _selectedAddressProofCommand;
        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        /// <summary>
        /// The placeholder check matches case-insensitively against "SELECT TYPE". Only a real
        /// selection moves on; otherwise an alert is shown.
        /// </summary>
        private void ProcessSaveContinueCommand()
        {
            try
            {
                if (SelectedAddressType != null && SelectedAddressType.Value.ToLower() != "Select Type".ToLower())
                {
                    // The Key of the selection is stored, not its display Value. The placeholder
                    // counts as no selection.
                    KYCData.AddressProof = SelectedAddressType.Key;
                    // Replaces the whole parameter list on the shared INavigationParameter, the
                    // same object Init reads from, so only KYCData is carried forward.
                    Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                    {
                        new Tuple<string, object>(AppConstants.NavigationParamKeys.KYCData, KYCData)
                    };
                    NavigationService.Navigate<UploadSelfieViewModel>();
                }
                else
                {
                    UserDialogs.Instance.Alert("Please Select Address Document Type", "Information", "Ok");
                }
            }
            catch (Exception ex)
            {
                // On failure the button is re-enabled and any loading indicator is stopped before
                // logging.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadAddProofViewModel", ex);
            }
        }
        /// <summary>
        /// Fetches the stored address document. For an image, it downloads the bytes and restores
        /// the type whose Key equals the document's DocType. For a PDF, it shows a placeholder
        /// picture instead. Without a URL, it disables Save &amp; Continue.
        /// </summary>
        private async void LoadAddProofData()
        {
            try
            {
                GetDocumentResponse imageData = await CommonService.ProcessToGetImage(AppConstants.DocumentType.Address);
                // The if statements have no braces. The final else pairs with this URL check, not
                // with the PDF check.
                if (!String.IsNullOrEmpty(imageData?.Data?.Url?.ToString()))
                    if (!imageData.Data.ContentType.ToLower().Contains("pdf"))
                    {
                        AddProofImage = imageData.Data.Url.ToString();
                        using (var client = new HttpClient())
                        {
                            // Downloads the image from the returned URL so its bytes can be
                            // compared against later picks.
                            using (var response = await client.GetAsync(imageData.Data.Url))
                            {
                                OldAddProofBytes = await response.Content.ReadAsByteArrayAsync();
                                // IsForFirstTime is still true here and SelectedAddressType is
                                // still the placeholder. The setter therefore takes its first-time
                                // branch: both flags go false, HasImageChanged becomes true, and
                                // IsForFirstTime becomes false.
                                AddProofBytes = OldAddProofBytes;
                            }
                        }
                        // Overrides the false set by the AddProofBytes setter just above, since a
                        // stored document already exists.
                        SaveContinueEnabled = true;
                        // Null when no list entry's Key equals DocType.
                        SelectedAddressType = ListOfAddressProof.FirstOrDefault(a => a.Key == imageData.Data.DocType);
                        FirstSelectedAddressType = SelectedAddressType;
                        // Resetting to true makes the first type pick on Android take the initial
                        // branch, which enables Continue. On iOS it stays false. Because
                        // HasImageChanged is still true from the load, a pick on iOS instead
                        // enables Upload and disables Continue.
                        IsForFirstTime = true;
                        if (IsiOS)
                        {
                            IsForFirstTime = false;
                        }
                        SetUserImages?.Invoke();
                    }
                    else
                    {
                        // A PDF has no bytes downloaded, so AddProofBytes stays unset. The
                        // placeholder image name gains a "res:" prefix on non-iOS platforms.
                        AddProofImage = IsiOS ? "empty_img_pdf" : "res:empty_img_pdf";
                        SaveContinueEnabled = true;
                        SelectedAddressType = ListOfAddressProof.FirstOrDefault(a => a.Key == imageData.Data.DocType);
                        FirstSelectedAddressType = SelectedAddressType;
                        SetUserImages?.Invoke();
                    }
                else
                    SaveContinueEnabled = false;
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadPassportViewModel", ex);
            }
        }
        /// <summary>
        /// Uploads the current bytes with the selected type and extension. The indicator is stopped
        /// right after the call returns, before the response is checked.
        /// </summary>
        private async void ProcessUploadAddProofCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                var response = await CommonService.ProcessToUploadImageData(AddProofBytes, AppConstants.DocumentType.Address, SelectedAddressType, Extension);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    // On success, the upload is locked and continuing is allowed until the bytes
                    // or the type change again.
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                    UploadAddProofEnabled = false;
                    SaveContinueEnabled = true;
                }
                else if (response != null)
                {
                    // A null response shows nothing; a non-success response shows its message.
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadPassportViewModel", ex);
            }
        }

        /// <summary>
        /// Hides the picker alert. ReloadPopUp is invoked after each show or hide so its caller can
        /// refresh the popup.
        /// </summary>
        void ProcessCancelAlertCommand()
        {
            ShowAlertBox = false;
            ReloadPopUp?.Invoke();
        }
        void ProcessUserPicCommand()
        {
            ShowAlertBox = true;
            ReloadPopUp?.Invoke();
        }

        void ProcessTakePhotoCommand()
        {
            try
            {
                // The alert is hidden before the camera callback runs. An exception from the
                // callback is shown as an alert.
                ShowAlertBox = false;
                TakePhoto?.Invoke();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message, null, "Ok");
            }
        }

        void ProcessChooseFromLibCommand()
        {
            ShowAlertBox = false;
            ChooseFromLib?.Invoke();
        }

        /// <summary>
        /// Updates the flags after a type pick, based on whether this is the first pick and whether
        /// the image changed since loading.
        /// </summary>
        void ProcessSelectedAddressProofCommand(AddressProof selected)
        {
            try
            {
                SelectedAddressType = selected;
                if (IsForFirstTime)
                {
                    // Continuing is enabled only if bytes exist, which happens after an image
                    // document was loaded or a picture was set.
                    if (AddProofBytes != null)
                    {
                        SaveContinueEnabled = true;
                    }
                    UploadAddProofEnabled = false;
                    IsForFirstTime = false;
                }
                else
                {
                    // A changed image must be uploaded again with the newly picked type.
                    if (HasImageChanged)
                    {
                        SaveContinueEnabled = false;
                        UploadAddProofEnabled = true;
                    }
                    else
                    {
                        // With an unchanged image, picking the originally stored type re-enables
                        // Continue. Any other type leaves both flags as they were. A null
                        // selection throws here, and the exception is caught and logged.
                        if (FirstSelectedAddressType?.Key == selected.Key)
                        {
                            SaveContinueEnabled = true;
                            UploadAddProofEnabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadPassportViewModel", ex);
            }
        }
    }
}
