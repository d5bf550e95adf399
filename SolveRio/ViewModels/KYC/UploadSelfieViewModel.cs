/*
 * Drives the KYC step where the user supplies a selfie, uploads it, then submits the collected KYC
 * data. On construction it reads the KYCSubmitRequest passed through INavigationParameter and asks
 * the server for a selfie already stored, enabling Submit if one is found. A non-empty SelfieBytes
 * enables Upload and disables Submit, and a successful upload reverses that, so Submit becomes
 * available only once the server holds a selfie. The terms and fees links check the connection
 * first, then open an in-app page on iOS or hand a link to the view elsewhere.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models;
using SolveRio.Models.ApiRequest.KYC;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.Document;
using SolveRio.Services.Common;
using SolveRio.Services.KYC;
using SolveRio.Utility;
using static MvvmCross.Mvx;

namespace SolveRio.ViewModels.KYC
{
    public class UploadSelfieViewModel : BaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Assigning through the property runs its setter, which also sets the colour to
        /// "LightGray"; the field initializer alone leaves the colour unset. LoadSelfieData is
        /// async void, so the constructor returns before the server reply arrives.
        /// </summary>
        public UploadSelfieViewModel()
        {
            UploadSelfieEnabled = false;
            Init();
            LoadSelfieData();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Set by the platform view: OpenPDF receives a link, ReloadPopUp asks it to redraw the
        /// picker popup after ShowAlertBox changes, TakePhoto and ChooseFromLib hand control to it
        /// once the popup closes, and SetUserImages signals a new SelfieImage. Each is null-checked
        /// before use.
        /// </summary>
        public Action<string> OpenPDF;
        public Action ReloadPopUp;
        public Action TakePhoto;
        public Action ChooseFromLib;
        public Action SetUserImages;

        #endregion

        #region Properties

        public string PageTitle => "Upload selfie holding note";
        public string SaveAndContinue => "Submit";

        /// <summary>
        /// True only between UserPicCommand and the next cancel, take-photo or choose-from-library
        /// command.
        /// </summary>
        bool _showAlertBox;
        public bool ShowAlertBox
        {
            get { return _showAlertBox; }
            set
            {
                _showAlertBox = value;
                RaisePropertyChanged(() => ShowAlertBox);
            }
        }

        /// <summary>
        /// Each enabled setter also picks a colour key, "AppColor" when true and "LightGray" when
        /// false, so the colour follows the last assignment.
        /// </summary>
        bool _uploadSelfieEnabled = true;
        public bool UploadSelfieEnabled
        {
            get { return _uploadSelfieEnabled; }
            set
            {
                _uploadSelfieEnabled = value;
                if (value)
                {
                    UploadSelfieButtonColor = "AppColor";
                }
                else
                {
                    UploadSelfieButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => UploadSelfieEnabled);
            }
        }

        bool _saveContinueEnabled;
        public bool SaveContinueEnabled
        {
            get { return _saveContinueEnabled; }
            set
            {
                _saveContinueEnabled = value;
                if (value)
                {
                    SaveContinueButtonColor = "AppColor";
                }
                else
                {
                    SaveContinueButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => SaveContinueEnabled);
            }
        }

        /// <summary>
        /// Only a non-empty array changes the buttons: a new image must be uploaded first, so
        /// Upload turns on and Submit off until ProcessUploadSelfieCommand succeeds. A zero-length
        /// array is stored but leaves both buttons as they were.
        /// </summary>
        byte[] _selfieBytes;
        public byte[] SelfieBytes
        {
            get { return _selfieBytes; }
            set
            {
                _selfieBytes = value;
                if(value.Length > 0)
                {
                    UploadSelfieEnabled = true;
                    SaveContinueEnabled = false;
                }
                RaisePropertyChanged(() => SelfieBytes);
            }
        }

        string _selfieImage;
        public string SelfieImage
        {
            get { return _selfieImage; }
            set
            {
                _selfieImage = value;
                RaisePropertyChanged(() => SelfieImage);
            }
        }

        /// <summary>
        /// Sent with the bytes to the upload call; it stays ".png" unless something assigns another
        /// value.
        /// </summary>
        string _extension = ".png";
        public string Extension
        {
            get { return _extension; }
            set
            {
                _extension = value;
                RaisePropertyChanged(() => Extension);
            }
        }

        string _uploadSelfieButtonColor;
        public string UploadSelfieButtonColor
        {
            get { return _uploadSelfieButtonColor; }
            set
            {
                _uploadSelfieButtonColor = value;
                RaisePropertyChanged(() => UploadSelfieButtonColor);
            }
        }

        string _saveContinueButtonColor;
        public string SaveContinueButtonColor
        {
            get { return _saveContinueButtonColor; }
            set
            {
                _saveContinueButtonColor = value;
                RaisePropertyChanged(() => SaveContinueButtonColor);
            }
        }

        KYCSubmitRequest _KYCData;
        public KYCSubmitRequest KYCData
        {
            get { return _KYCData; }
            set
            {
                _KYCData = value;
                RaisePropertyChanged(() => KYCData);
            }
        }

        #endregion

        #region Commands

        ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        ICommand _saveContinueCommand;
        public ICommand SaveContinueCommand
        {
            get
            {
                _saveContinueCommand = _saveContinueCommand ?? new MvxCommand(ProcessSaveContinueCommand);
                return _saveContinueCommand;
            }
        }

        ICommand _userPicCommand;
        public ICommand UserPicCommand
        {
            get
            {
                _userPicCommand = _userPicCommand ?? new MvxCommand(ProcessUserPicCommand);
                return _userPicCommand;
            }
        }

        ICommand _chooseFromLibCommand;
        public ICommand ChooseFromLibCommand
        {
            get
            {
                _chooseFromLibCommand = _chooseFromLibCommand ?? new MvxCommand(ProcessChooseFromLibCommand);
                return _chooseFromLibCommand;
            }
        }

        ICommand _takePhotoCommand;
        public ICommand TakePhotoCommand
        {
            get
            {
                _takePhotoCommand = _takePhotoCommand ?? new MvxCommand(ProcessTakePhotoCommand);
                return _takePhotoCommand;
            }
        }

        ICommand _cancelAlertCommand;
        public ICommand CancelAlertCommand
        {
            get
            {
                _cancelAlertCommand = _cancelAlertCommand ?? new MvxCommand(ProcessCancelAlertCommand);
                return _cancelAlertCommand;
            }
        }

        ICommand _uploadSelfieCommand;
        public ICommand UploadSelfieCommand
        {
            get
            {
                _uploadSelfieCommand = _uploadSelfieCommand ?? new MvxCommand(ProcessUploadSelfieCommand);
                return _uploadSelfieCommand;
            }
        }

        ICommand _tnCCommand;
        public ICommand TnCCommand
        {
            get
            {
                _tnCCommand = _tnCCommand ?? new MvxCommand(ProcessTnCCommand);
                return _tnCCommand;
            }
        }

        ICommand _feesCommand;
        public ICommand FeesCommand
        {
            get
            {
                _feesCommand = _feesCommand ?? new MvxCommand(ProcessFeesCommand);
                return _feesCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Scans every navigation parameter, so if the KYCData key appears more than once the last
        /// one wins; without it KYCData keeps its previous value. A value that is not a
        /// KYCSubmitRequest makes the cast throw, which is caught and logged.
        /// </summary>
        void Init()
        {
            try
            {
                var param = IoCProvider.Resolve<INavigationParameter>();
                if (param != null && param.Parameters != null && param.Parameters.Count > 0)
                {
                    foreach (var data in param.Parameters)
                    {
                        if (data.Item1.Equals(AppConstants.NavigationParamKeys.KYCData))
                        {
                            KYCData = (KYCSubmitRequest)data.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLogger>().DebugLog("PersonalDetailViewModel", ex);
            }
        }

        void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        /// <summary>
        /// ButtonEnabled is cleared during the request to block repeat taps and restored once a
        /// reply returns. Success moves on to DocSubmittedViewModel, another code shows the server
        /// message, and a null reply only stops the indicator.
        /// </summary>
        async void ProcessSaveContinueCommand()
        {
            try
            {
                ButtonEnabled = false;
                IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                BaseResponse response = await KYCService.ProcessToSubmitKYC(KYCData);
                ButtonEnabled = true;
                IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    NavigationService.Navigate<DocSubmittedViewModel>();
                }
                else if (response != null)
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = response.Message,
                        OkText = Properties.AppResources.Lbl_OK,
                        OnAction = () => { ButtonEnabled = true; }
                    });
                }
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                IoCProvider.Resolve<IAppLoader>().StopIndicator();
                IoCProvider.Resolve<IAppLogger>().DebugLog("UploadSelfieViewModel", ex);
            }
        }

        async void LoadSelfieData()
        {
            try
            {
                GetDocumentResponse response = await CommonService.ProcessToGetImage(AppConstants.DocumentType.Selfie);
                // The null-conditional chain treats a missing reply, data or URL, or an empty URL
                // string, as no stored selfie, which keeps Submit disabled.
                if (!string.IsNullOrEmpty(response?.Data?.Url?.ToString()))
                {
                    // A PDF cannot be shown as an image, so a placeholder resource is used
                    // instead; its name carries a "res:" prefix on platforms other than iOS. Both
                    // branches enable Submit because a stored document was found.
                    if (!response.Data.ContentType.ToLower().Contains("pdf"))
                    {
                        SelfieImage = response.Data.Url.ToString();
                        SaveContinueEnabled = true;
                        SetUserImages?.Invoke();
                    }
                    else
                    {
                        SelfieImage = IsiOS ? "empty_img_pdf" : "res:empty_img_pdf";
                        SaveContinueEnabled = true;
                        SetUserImages?.Invoke();
                    }
                }
                else
                {
                    SaveContinueEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                IoCProvider.Resolve<IAppLoader>().StopIndicator();
                IoCProvider.Resolve<IAppLogger>().DebugLog("UploadSelfieViewModel", ex);
            }
        }

        /// <summary>
        /// The server message is shown for any non-null reply, but only a success code flips the
        /// buttons, making Submit usable and blocking a second upload of the same bytes.
        /// </summary>
        async void ProcessUploadSelfieCommand()
        {
            try
            {
                IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                BaseResponse response = await CommonService.ProcessToUploadImageData(SelfieBytes, AppConstants.DocumentType.Selfie, null, Extension);
                IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                    UploadSelfieEnabled = false;
                    SaveContinueEnabled = true;
                }
                else if (response != null)
                {
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLoader>().StopIndicator();
                IoCProvider.Resolve<IAppLogger>().DebugLog("UploadSelfieViewModel", ex);
            }
        }

        /// <summary>
        /// Closes the picker popup and asks the view to redraw it; UserPicCommand does the reverse.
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

        /// <summary>
        /// The popup is closed before the view takes over; an exception the handler throws
        /// synchronously is shown to the user rather than logged.
        /// </summary>
        void ProcessTakePhotoCommand()
        {
            try
            {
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
        /// The offline check comes first, so neither the in-app terms page nor the link opens
        /// without a connection; the alert's action re-enables ButtonEnabled.
        /// </summary>
        void ProcessTnCCommand()
        {
            try
            {
                if(!AppUtility.IsConnectedToInternet())
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = Properties.AppResources.Lbl_NoInternet,
                        OkText = OKLabel,
                        OnAction = () => { ButtonEnabled = true; }
                    });
                }
                else if (IsiOS)
                {
                    NavigationService.Navigate<More.TermsViewModel>();
                }
                else
                {
                    OpenPDF?.Invoke(AppConstants.TnCLink);
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLogger>().DebugLog("UploadSelfieViewModel", ex);
            }
        }

        /// <summary>
        /// Same order of checks as the terms command, using the fee schedule page and the fees
        /// link.
        /// </summary>
        void ProcessFeesCommand()
        {
            try
            {
                if (!AppUtility.IsConnectedToInternet())
                {
                    UserDialogs.Instance.Alert(new AlertConfig()
                    {
                        Message = Properties.AppResources.Lbl_NoInternet,
                        OkText = OKLabel,
                        OnAction = () => { ButtonEnabled = true; }
                    });
                }
                else if (IsiOS)
                {
                    NavigationService.Navigate<More.FeeScheduleViewModel>();
                }
                else
                {
                    OpenPDF?.Invoke(AppConstants.FeesLink);
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLogger>().DebugLog("UploadSelfieViewModel", ex);
            }
        }

        #endregion
    }
}
