/*
 * Runs the two-sided ID upload screen of the KYC flow. On creation it reads the KYC request from
 * the shared navigation parameter, then fetches any front and back images already stored and shows
 * each one, or a PDF placeholder. The two pick commands record the side and open a choice dialog,
 * and the photo and library choices are passed to the view through Action fields. New bytes in
 * IDFrontBytes or IDBackBytes turn that side's upload on and Continue off. A successful upload
 * turns that side off and reopens Continue only once the other side is also on file, and Continue
 * hands the KYC request to UploadAddProofViewModel.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.KYC;
using SolveRio.Services.Common;
using SolveRio.Utility;
using Tuple = System.Tuple;
using static SolveRio.Utility.AppConstants;

namespace SolveRio.ViewModels.KYC
{
    public class UploadIDViewModel : BaseViewModel
    {

        /// <summary>
        /// Reads as true until the back pick command sets it false.
        /// </summary>
        bool _isForIDFront = true;
        bool _showAlertBox;
        /// <summary>
        /// These start true, but the constructor sets all three flags to false through their
        /// setters. That is where the three colour strings get their first values; until then they
        /// are null.
        /// </summary>
        bool _uploadIDFrontEnabled = true;
        bool _uploadIDBackEnabled = true;
        bool _saveContinueEnabled;
        byte[] _IDFrontBytes;
        byte[] _IDBackBytes;
        /// <summary>
        /// One extension is shared by both sides. It is ".png" until set, and whatever value was
        /// set last goes with the next upload of either side.
        /// </summary>
        string _extension = ".png";
        string _IDFrontImage;
        string _IDBackImage;
        string _uploadIDFrontButtonColor;
        string _uploadIDBackButtonColor;
        string _saveContinueButtonColor;
        KYCSubmitRequest _KYCData;



        #region Declarations

        /// <summary>
        /// Supplied by the view. Each is invoked with ?., so an action that was never set is
        /// skipped without error.
        /// </summary>
        public Action ReloadPopUp;
        public Action TakePhoto;
        public Action ChooseFromLib;
        public Action SetUserImages;

        public string PageTitle => "Upload your ID";
        public string SaveAndContinue => "Save & Continue";

        /// <summary>
        /// Set by the two pick commands just before the dialog opens, so the handler of TakePhoto
        /// or ChooseFromLib can read it to tell which side the chosen image is for.
        /// </summary>
        public bool IsForIDFront
        {
            get => _isForIDFront;
            set
            {
                _isForIDFront = value;
                RaisePropertyChanged(() => IsForIDFront);
            }
        }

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
        /// Setting the flag also sets its colour string to "AppColor" or "LightGray", so the colour
        /// always matches the last flag value. The colour's change notice is raised before the
        /// flag's own notice.
        /// </summary>
        public bool UploadIDFrontEnabled
        {
            get => _uploadIDFrontEnabled;
            set
            {
                _uploadIDFrontEnabled = value;
                if (value)
                {
                    UploadIDFrontButtonColor = "AppColor";
                }
                else
                {
                    UploadIDFrontButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => UploadIDFrontEnabled);
            }
        }

        public bool UploadIDBackEnabled
        {
            get => _uploadIDBackEnabled;
            set
            {
                _uploadIDBackEnabled = value;
                if (value)
                {
                    UploadIDBackButtonColor = "AppColor";
                }
                else
                {
                    UploadIDBackButtonColor = "LightGray";
                }
                RaisePropertyChanged(() => UploadIDBackEnabled);
            }
        }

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
        /// A non-empty array marks a front that is picked but not yet uploaded: its upload button
        /// turns on and Continue turns off until that upload succeeds. An empty array is stored but
        /// changes neither flag.
        /// </summary>
        public byte[] IDFrontBytes
        {
            get => _IDFrontBytes;
            set
            {
                _IDFrontBytes = value;

                if (value.Length > 0)
                {
                    UploadIDFrontEnabled = true;
                    SaveContinueEnabled = false;
                }
                RaisePropertyChanged(() => IDFrontBytes);
            }
        }

        /// <summary>
        /// Same rule for the back side. A non-empty array turns back upload on and Continue off; an
        /// empty one is stored without touching the flags.
        /// </summary>
        public byte[] IDBackBytes
        {
            get => _IDBackBytes;
            set
            {
                _IDBackBytes = value;

                if (value.Length > 0)
                {
                    UploadIDBackEnabled = true;
                    SaveContinueEnabled = false;
                }
                RaisePropertyChanged(() => IDBackBytes);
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
        /// Holds either the stored image URL from LoadIDData or the PDF placeholder name. Both
        /// upload commands count a non-empty value as that side being on file.
        /// </summary>
        public string IDFrontImage
        {
            get => _IDFrontImage;
            set
            {
                _IDFrontImage = value;
                RaisePropertyChanged(() => IDFrontImage);
            }
        }

        public string IDBackImage
        {
            get => _IDBackImage;
            set
            {
                _IDBackImage = value;
                RaisePropertyChanged(() => IDBackImage);
            }
        }

        public string UploadIDFrontButtonColor
        {
            get => _uploadIDFrontButtonColor;
            set
            {
                _uploadIDFrontButtonColor = value;
                RaisePropertyChanged(() => UploadIDFrontButtonColor);
            }
        }

        public string UploadIDBackButtonColor
        {
            get => _uploadIDBackButtonColor;
            set
            {
                _uploadIDBackButtonColor = value;
                RaisePropertyChanged(() => UploadIDBackButtonColor);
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

        ICommand _IDFrontImagePicCommand;
        public ICommand IDFrontImagePicCommand
        {
            get
            {
                _IDFrontImagePicCommand = _IDFrontImagePicCommand ?? new MvxCommand(ProcessIDFrontImagePicCommand);
                return _IDFrontImagePicCommand;
            }
        }

        ICommand _IDBackImagePicCommand;
        public ICommand IDBackImagePicCommand
        {
            get
            {
                _IDBackImagePicCommand = _IDBackImagePicCommand ?? new MvxCommand(ProcessIDBackImagePicCommand);
                return _IDBackImagePicCommand;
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

        ICommand _uploadIDFrontCommand;
        public ICommand UploadIDFrontCommand
        {
            get
            {
                _uploadIDFrontCommand = _uploadIDFrontCommand ?? new MvxCommand(ProcessUploadIDFrontCommand);
                return _uploadIDFrontCommand;
            }
        }

        ICommand _uploadIDBackCommand;
        public ICommand UploadIDBackCommand
        {
            get
            {
                _uploadIDBackCommand = _uploadIDBackCommand ?? new MvxCommand(ProcessUploadIDBackCommand);
                return _uploadIDBackCommand;
            }
        }

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// The chained assignment runs right to left: SaveContinueEnabled, then the back flag, then
        /// the front flag, each set to false. Init runs first so KYCData is in place. LoadIDData is
        /// async void and not awaited, so the constructor returns before any image arrives, and the
        /// flags can change afterwards.
        /// </summary>
        public UploadIDViewModel()
        {
            UploadIDFrontEnabled = UploadIDBackEnabled = SaveContinueEnabled = false;
            Init();
            LoadIDData();
        }

        #endregion

        #region Methods

        void Init()
        {
            try
            {
                // Parameters is a list of key/object tuples, and only the KYCData key is read. If
                // that key appears more than once, the last entry wins. A null key or an object of
                // another type throws; the catch logs it and keeps whatever KYCData held before.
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
        /// Replaces the whole shared parameter list with a single KYCData entry, which drops any
        /// other entries, then navigates to UploadAddProofViewModel with the same request object.
        /// </summary>
        void ProcessSaveContinueCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new System.Collections.Generic.List<Tuple<string, object>>
                { new Tuple<string, object>(NavigationParamKeys.KYCData, KYCData) };
                NavigationService.Navigate<UploadAddProofViewModel>();
            }
            catch (Exception ex)
            {
                // If setting up the navigation throws, the button flag is restored and any loading
                // indicator is stopped before the error is logged.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(this.GetType().Name, ex);
            }
        }

        /// <summary>
        /// The front fetch is awaited before the back fetch starts, and both finish before any
        /// property is set.
        /// </summary>
        async void LoadIDData()
        {
            try
            {
                var frontimageData = await
                Services.Common.CommonService.ProcessToGetImage(DocumentType.IdFront);
                var backimageData = await
                Services.Common.CommonService.ProcessToGetImage(DocumentType.IdBack);

                // A side with a URL shows it unless its content type contains "pdf" in any letter
                // case. SetUserImages runs after each side is set, so the view can be called twice
                // in one load.
                if (!string.IsNullOrEmpty(frontimageData?.Data?.Url?.ToString()))
                {
                    if (!frontimageData.Data.ContentType.ToLower().Contains("pdf"))
                    {
                        IDFrontImage = frontimageData.Data.Url.ToString();
                        SetUserImages?.Invoke();
                    }
                    else
                    {
                        // A PDF cannot be shown as an image, so a placeholder resource name is
                        // used instead. The name gets a "res:" prefix everywhere except iOS.
                        IDFrontImage = IsiOS ? "empty_img_pdf" : "res:empty_img_pdf";
                        SetUserImages?.Invoke();
                    }

                }
                if (!string.IsNullOrEmpty(backimageData?.Data?.Url?.ToString()))
                {
                    if (!backimageData.Data.ContentType.ToLower().Contains("pdf"))
                    {
                        IDBackImage = backimageData.Data.Url.ToString();
                        SetUserImages?.Invoke();
                    }
                    else
                    {
                        IDBackImage = IsiOS ? "empty_img_pdf" : "res:empty_img_pdf";
                        SetUserImages?.Invoke();
                    }

                }

                // Continue opens only when both sides have an image. For example, a stored front
                // with no stored back leaves it off until the back is picked and uploaded.
                if (!string.IsNullOrEmpty(IDFrontImage) && !string.IsNullOrEmpty(IDBackImage))
                {
                    SaveContinueEnabled = true;
                }
                else
                {
                    SaveContinueEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // Because both fetches run before any assignment, a failure in either one leaves
                // both images unset.
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadPassportViewModel", ex);
            }
        }

        /// <summary>
        /// The indicator is stopped right after the await returns, before any alert appears. A
        /// non-success response shows its message and leaves every flag as it was. A null response
        /// shows nothing. An exception stops the indicator and is logged.
        /// </summary>
        async void ProcessUploadIDFrontCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                var response = await
                    CommonService.ProcessToUploadImageData(IDFrontBytes, DocumentType.IdFront, null, Extension);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                    // Turning the front off is what lets the back upload's check treat this side
                    // as done.
                    UploadIDFrontEnabled = false;
                    // Continue opens only if the back side is also on file. That can be bytes
                    // already uploaded or an image loaded from an earlier upload; bytes picked and
                    // not uploaded keep the back's upload button on.
                    if (!UploadIDBackEnabled && ((IDBackBytes != null && IDBackBytes.Length > 0) || !string.IsNullOrEmpty(IDBackImage)))
                    {
                        SaveContinueEnabled = true;
                    }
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

        async void ProcessUploadIDBackCommand()
        {
            try
            {
                Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                var response = await
                    CommonService.ProcessToUploadImageData(IDBackBytes, DocumentType.IdBack, null, Extension);
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                if (response != null && response.Code == AppConstants.SuccessCode)
                {
                    UserDialogs.Instance.Alert(response.Message, "", OKLabel);
                    UploadIDBackEnabled = false;
                    // Same rule with the sides swapped. For example, if the front came from
                    // LoadIDData, UploadIDFrontEnabled is still false from the constructor and
                    // IDFrontImage holds a URL, so a successful back upload opens Continue.
                    if (!UploadIDFrontEnabled && ((IDFrontBytes != null && IDFrontBytes.Length > 0) || !string.IsNullOrEmpty(IDFrontImage)))
                    {
                        SaveContinueEnabled = true;
                    }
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
        /// The side flag is set before the dialog is shown, so by the time a choice command runs it
        /// already names the side.
        /// </summary>
        void ProcessIDFrontImagePicCommand()
        {
            IsForIDFront = true;
            ShowAlertBox = true;
            ReloadPopUp?.Invoke();
        }

        void ProcessIDBackImagePicCommand()
        {
            IsForIDFront = false;
            ShowAlertBox = true;
            ReloadPopUp?.Invoke();
        }

        /// <summary>
        /// The dialog is hidden before the view action runs. Anything the action throws
        /// synchronously is shown as an alert with its message.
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
        /// Unlike the photo choice, this path has no catch around the view action.
        /// </summary>
        void ProcessChooseFromLibCommand()
        {
            ShowAlertBox = false;
            ChooseFromLib?.Invoke();
        }
        #endregion
    }
}
