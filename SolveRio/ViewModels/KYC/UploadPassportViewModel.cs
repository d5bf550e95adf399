/*
 * Runs the passport upload screen of the KYC flow, which handles a single document. On creation it
 * reads the KYC request from the shared navigation parameter. It then fetches any stored passport
 * image, showing it or a PDF placeholder, and opens Continue if one exists. UserPicCommand opens
 * the choice dialog, and the photo and library choices are passed to the view through Action
 * fields. New bytes in PassportBytes turn upload on and Continue off. A successful upload turns
 * upload off and Continue on, and Continue passes the KYC request to UploadAddProofViewModel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.KYC;
using SolveRio.Services.Common;
using SolveRio.Utility;
using static SolveRio.Utility.AppConstants;
using Tuple = System.Tuple;

namespace SolveRio.ViewModels.KYC
{
    public class UploadPassportViewModel : BaseViewModel
    {

        bool _showAlertBox;
        /// <summary>
        /// The constructor sets UploadEnabled to false through its setter, which fills
        /// ActiveButtonColor. SaveContinueEnabled is not set there, so SaveContinueButtonColor
        /// stays null until LoadPassportData sets that flag.
        /// </summary>
        bool _uploadEnabled = true;
        bool _saveContinueEnabled;
        byte[] _passportBytes;
        /// <summary>
        /// It is ".png" until set, and it is sent with each passport upload.
        /// </summary>
        string _extension = ".png";
        string _passportImage;
        string _activeButtonColor;
        string _saveContinueButtonColor;
        KYCSubmitRequest _KYCData;


        #region Declarations

        /// <summary>
        /// Supplied by the view and invoked with ?., so an action that was never set is skipped.
        /// </summary>
        public Action ReloadPopUp;
        public Action TakePhoto;
        public Action ChooseFromLib;
        public Action SetUserImages;

        public string PageTitle => "Upload your Passport";
        public string SaveAndContinue => "Save & Continue";

        public bool ShowAlertBox
        {
            get => _showAlertBox;
            set
            {
                _showAlertBox = value;
                RaisePropertyChanged(() => ShowAlertBox);
            }
        }

        /// <summary>
        /// Setting the flag also sets ActiveButtonColor to "AppColor" or "LightGray", so the colour
        /// always matches the last value.
        /// </summary>
        public bool UploadEnabled
        {
            get => _uploadEnabled;
            set
            {
                _uploadEnabled = value;
                if (value)
                {
                    ActiveButtonColor = "AppColor";
                }
                else
                {
                    ActiveButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => UploadEnabled);
            }
        }

        /// <summary>
        /// Same pairing for Continue: true gives "AppColor" and false gives "LightGray".
        /// </summary>
        public bool SaveContinueEnabled
        {
            get => _saveContinueEnabled;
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
        /// A non-empty array marks a passport picked but not yet uploaded: upload turns on and
        /// Continue turns off until the upload succeeds. An empty array is stored without touching
        /// either flag.
        /// </summary>
        public byte[] PassportBytes
        {
            get => _passportBytes;
            set
            {
                _passportBytes = value;

                if (value.Length > 0)
                {
                    UploadEnabled = true;
                    SaveContinueEnabled = false;
                }
                RaisePropertyChanged(() => PassportBytes);
            }
        }

        public string Extension
        {
            get => _extension;
            set
            {
                _extension = value;
                RaisePropertyChanged(() => Extension);
            }
        }

        /// <summary>
        /// Holds the stored image URL, or the PDF placeholder name, loaded by LoadPassportData.
        /// </summary>
        public string PassportImage
        {
            get => _passportImage;
            set
            {
                _passportImage = value;
                RaisePropertyChanged(() => PassportImage);
            }
        }

        public string ActiveButtonColor
        {
            get => _activeButtonColor;
            set
            {
                _activeButtonColor = value;
                RaisePropertyChanged(() => ActiveButtonColor);
            }
        }

        public string SaveContinueButtonColor
        {
            get => _saveContinueButtonColor;
            set
            {
                _saveContinueButtonColor = value;
                RaisePropertyChanged(() => SaveContinueButtonColor);
            }
        }

        public KYCSubmitRequest KYCData
        {
            get => _KYCData;
            set
            {
                _KYCData = value;
                RaisePropertyChanged(() => KYCData);
            }
        }


        #region Commands

        /// <summary>
        /// Each command is built on first read and cached through ??, so every binding gets the
        /// same instance.
        /// </summary>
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

        ICommand _uploadPassportCommand;
        public ICommand UploadPassportCommand
        {
            get
            {
                _uploadPassportCommand = _uploadPassportCommand ?? new MvxCommand(ProcessUploadPassportCommand);
                return _uploadPassportCommand;
            }
        }

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Init runs before LoadPassportData so KYCData is in place. The load is async void and not
        /// awaited, so Continue and its colour are set only after the constructor has returned.
        /// </summary>
        public UploadPassportViewModel()
        {
            UploadEnabled = false;
            Init();
            LoadPassportData();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the KYCData key is read, and if it appears more than once the last entry wins. A
        /// null key or an object of another type throws; the catch logs it and keeps the earlier
        /// value.
        /// </summary>
        void Init()
        {
            try
            {
                var parameter = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (parameter != null && parameter.Parameters != null && parameter.Parameters.Count > 0)
                {
                    foreach (Tuple<string, object> data in parameter.Parameters)
                    {
                        if (data.Item1.Equals(NavigationParamKeys.KYCData))
                        {
                            KYCData = (KYCSubmitRequest)data.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>()
                    .DebugLog("PersonalDetailViewModel", ex);
            }
        }

        void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }
        /// <summary>
        /// Replaces the whole shared parameter list with a single KYCData entry, then navigates to
        /// UploadAddProofViewModel.
        /// </summary>
        void ProcessSaveContinueCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
                { new Tuple<string, object>(NavigationParamKeys.KYCData,KYCData) };
                NavigationService.Navigate<UploadAddProofViewModel>();
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(this.GetType().Name, ex);
            }
        }

        /// <summary>
        /// A stored passport opens Continue whether it is an image or a PDF. No URL sets Continue
        /// off, which is also where its colour first gets a value.
        /// </summary>
        async void LoadPassportData()
        {
            try
            {
                var response = await
                Services.Common.CommonService.ProcessToGetImage(DocumentType.Passport);

                if (!string.IsNullOrEmpty(response?.Data?.Url?.ToString()))
                {
                    // The content type is checked in any letter case. A PDF gets a placeholder
                    // resource name, with a "res:" prefix everywhere except iOS.
                    if (!response.Data.ContentType.ToLower().Contains("pdf"))
                    {
                        PassportImage = response.Data.Url.ToString();
                        SaveContinueEnabled = true;
                        SetUserImages?.Invoke();
                    }
                    else
                    {
                        PassportImage = IsiOS ? "empty_img_pdf" : "res:empty_img_pdf";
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
                // A failed fetch leaves PassportImage unset and Continue unset, and restores the
                // button flag and the indicator.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(this.GetType().Name, ex);
            }
        }

        /// <summary>
        /// The indicator stops as soon as the await returns. A non-success response only shows its
        /// message, a null response shows nothing, and an exception is logged.
        /// </summary>
        async void ProcessUploadPassportCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                var response = await 
                    CommonService.ProcessToUploadImageData(PassportBytes, DocumentType.Passport, null, Extension);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                    // With one document there is no other side to wait for, so success opens
                    // Continue directly.
                    UploadEnabled = false;
                    SaveContinueEnabled = true;
                }
                else if (response != null)
                {
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(this.GetType().Name, ex);
            }
        }

        /// <summary>
        /// Hides the choice dialog and asks the view to reload it.
        /// </summary>
        void ProcessCancelAlertCommand()
        {
            ShowAlertBox = false;
            ReloadPopUp?.Invoke();
        }

        /// <summary>
        /// Opens the choice dialog; there is only one document, so no side needs recording.
        /// </summary>
        void ProcessUserPicCommand()
        {
            ShowAlertBox = true;
            ReloadPopUp?.Invoke();
        }

        /// <summary>
        /// The dialog is hidden first. Anything TakePhoto throws synchronously is shown as an alert
        /// with its message.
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

        /// <summary>
        /// This path has no catch around the view action.
        /// </summary>
        void ProcessChooseFromLibCommand()
        {
            ShowAlertBox = false;
            ChooseFromLib?.Invoke();
        }
        #endregion

    }
}
