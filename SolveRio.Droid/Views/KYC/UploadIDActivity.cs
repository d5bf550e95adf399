/*
 * Lets the user supply the front or back image of an identity document, either by taking a photo
 * or by picking a file, and hands the chosen bytes to UploadIDViewModel. The view model raises
 * TakePhoto or ChooseFromLib, which start a camera or picker activity under a request code, and
 * OnActivityResult routes each result by that code. Every path checks the content type where it
 * applies, reads the bytes, rejects anything of 5,000,000 bytes or more with a dialog, and
 * otherwise stores the bytes in IDFrontBytes or IDBackBytes according to IsForIDFront. The same
 * flag decides which of the two preview views is updated.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using Java.Text;
using Java.Util;
using MvvmCross;
using SolveRio.Droid.Helpers;
using SolveRio.Helper.HelperInterface;
using SolveRio.ViewModels.KYC;
using AndroidX.Core.Content;


namespace SolveRio.Droid.Views.KYC
{
    /// <summary>
    /// The activity is locked to portrait and handles orientation and screen-size changes itself,
    /// so rotating does not recreate it and the in-memory CurrentPhotoPath survives until the
    /// camera returns.
    /// </summary>
    [Activity(Theme = "@style/MasterDetailTheme", WindowSoftInputMode = SoftInput.StateHidden, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]


    public class UploadIDActivity : BaseActivity<UploadIDViewModel>
    {
        /// <summary>
        /// Preview views for the two sides; they are looked up in Initcontrol and are null until it
        /// has run.
        /// </summary>
        private MvxCachedImageView idfront_image;
        private MvxCachedImageView idback_image;
        /// <summary>
        /// Absolute path of the file the full-size camera capture is written to.
        /// TakeActualPhotoOption sets it, and case 503 of OnActivityResult reads it back.
        /// </summary>
        public string CurrentPhotoPath;
        /// <summary>
        /// The temp file created for the camera capture; it is kept alongside its path.
        /// </summary>
        public Java.IO.File CameraFile;

        /// <summary>
        /// SetContentView has to run before Initcontrol, because the FindViewById lookups there
        /// need the inflated layout.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.uploadid_layout);

            Initcontrol();
        }

        /// <summary>
        /// Wires the view model's two events to the capture and picker handlers, then caches the
        /// preview views. Any exception is only logged, which can leave the previews null.
        /// </summary>
        private void Initcontrol()
        {
            try
            {
                // The view model only raises these events, so these subscriptions are the sole
                // link from its commands to the Android intents started below.
                ViewModel.TakePhoto += TakeActualPhotoOption;
                ViewModel.ChooseFromLib += ChooseFromLibOption;

                //img
                idfront_image = FindViewById<MvxCachedImageView>(Resource.Id.idfront_image);
                idback_image = FindViewById<MvxCachedImageView>(Resource.Id.idback_image);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(UploadIDActivity), ex);
            }
        }

        /// <summary>
        /// A back press first clears ShowAlertBox if it is set, and only a press with the flag
        /// clear runs BackCommand. The dialogs below set the flag when OK is tapped, so the first
        /// back press after such a dialog stays on this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                if (ViewModel.ShowAlertBox)
                {
                    ViewModel.ShowAlertBox = false;
                }
                else
                {
                    ViewModel.BackCommand?.Execute(this);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(UploadIDActivity), ex);
            }
        }

        private void TakePhotoOption()
        {
            try
            {
                Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                StartActivityForResult(intent, 7);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(UploadIDActivity), ex);
            }
        }

        /// <summary>
        /// Starts a full-size camera capture into a new file in the app's external Pictures
        /// directory, and records the file path so the result handler can find it.
        /// </summary>
        private void TakeActualPhotoOption()
        {
            try
            {
                // The pattern yields a 14-digit timestamp, which is appended to the fixed prefix
                // to form the file name prefix.
                string timeStamp = new SimpleDateFormat("yyyyMMddHHmmss").Format(new Java.Util.Date());
                String imageFileName = "brirobex_" + timeStamp;
                Java.IO.File storageDir = GetExternalFilesDir(global::Android.OS.Environment.DirectoryPictures);
                // CreateTempFile inserts extra characters between the prefix and the .jpg suffix,
                // so two captures within the same second still get distinct files.
                Java.IO.File image = Java.IO.File.CreateTempFile(imageFileName, ".jpg", storageDir);
                CameraFile = image;
                CurrentPhotoPath = image.AbsolutePath;
                Intent takePictureIntent = new Intent(global::Android.Provider.MediaStore.ActionImageCapture);
                if (image != null)
                {
                    // The camera app cannot write to a plain file path, so the file is exposed as
                    // a content URI through FileProvider. The authority string must match a
                    // provider declared for this app, or GetUriForFile throws and the catch below
                    // logs it.
                    global::Android.Net.Uri fileUri = FileProvider.GetUriForFile(this, "com.selvevex.app.fileprovider", image);
                    takePictureIntent.PutExtra(global::Android.Provider.MediaStore.ExtraOutput, fileUri);
                }
                // Request code 503 selects the branch that reads the saved file instead of the
                // "data" extra.
                StartActivityForResult(takePictureIntent, 503);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(UploadAddProofActivity), ex);
            }
        }

        private void ChooseFromLibOption()
        {
            try
            {
                Intent intent = new Intent();
                intent.SetType("*/*");
                intent.SetAction(Intent.ActionGetContent);
                StartActivityForResult(Intent.CreateChooser(intent, ViewModel.SelectPic), 2);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(UploadIDActivity), ex);
            }
        }

        /// <summary>
        /// Request code 2 is the file picker, 7 is a camera result carried as a bitmap in the
        /// "data" extra, and 503 is the camera result written to CurrentPhotoPath. Any other code
        /// is ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                switch (requestCode)
                {
                    case 2:
                        if (resultCode == Result.Ok)
                        {
                            try
                            {
                                if (resultCode == Result.Ok)
                                {
                                    global::Android.Net.Uri selectedImage = data.Data;
                                    string FilePath = data.Data.Path;
                                    // A null MIME type becomes an empty string, which matches none
                                    // of the checks below and leads to the document-type dialog.
                                    string FileType = ContentResolver.GetType(selectedImage) ?? string.Empty;
                                    // Only types containing jpeg, png or pdf are accepted. For
                                    // example, "image/jpeg" and "application/pdf" pass, while
                                    // "image/gif" goes to the else branch.
                                    if (FileType.Contains("jpeg") || FileType.Contains("png") || FileType.Contains("pdf"))
                                    {
                                        ImageView img = new ImageView(this);
                                        img.SetImageURI(data.Data);
                                        Bitmap bitmap = img.DrawingCache;
                                        Bitmap decodedBitmap = BitmapFactory.DecodeFile(GetString(Resource.String.imgPath));
                                        using Stream inputStream = ContentResolver.OpenInputStream(selectedImage);

                                        // The full file is read into memory before the size check,
                                        // so the limit is applied to the actual byte count rather
                                        // than to any reported size.
                                        byte[] fileBytes = CommonAndroid.GetByteFromStream(inputStream);
                                        // The bound is exclusive: 4,999,999 bytes is accepted,
                                        // while 5,000,000 bytes shows the size dialog and leaves
                                        // the stored bytes unchanged.
                                        if (fileBytes.Length < 5000000)
                                        {
                                            // PDF is tested before jpeg, and any type that is
                                            // neither falls to the png branch. Only that branch
                                            // can be reached for "png" here, because the outer
                                            // check already admitted just these three.
                                            if (FileType.Contains("pdf"))
                                            {
                                                // A PDF cannot be drawn as a bitmap, so its slot
                                                // shows a fixed pdf_image drawable while the raw
                                                // bytes are still stored. Extension is shared by
                                                // both sides, so the last file picked sets it.
                                                ViewModel.Extension = ".pdf";

                                                if (ViewModel.IsForIDFront)
                                                {
                                                    ViewModel.IDFrontBytes = fileBytes;
                                                    idfront_image.SetImageResource(Resource.Drawable.pdf_image);
                                                }
                                                else
                                                {
                                                    ViewModel.IDBackBytes = fileBytes;
                                                    idback_image.SetImageResource(Resource.Drawable.pdf_image);
                                                }
                                            }
                                            else if (FileType.Contains("jpeg"))
                                            {
                                                ViewModel.Extension = ".jpeg";

                                                if (ViewModel.IsForIDFront)
                                                {
                                                    ViewModel.IDFrontBytes = fileBytes;
                                                    idfront_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                                }
                                                else
                                                {
                                                    ViewModel.IDBackBytes = fileBytes;
                                                    idback_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                                }
                                            }
                                            else
                                            {
                                                ViewModel.Extension = ".png";
                                                if (ViewModel.IsForIDFront)
                                                {
                                                    ViewModel.IDFrontBytes = fileBytes;
                                                    idfront_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                                }
                                                else
                                                {
                                                    ViewModel.IDBackBytes = fileBytes;
                                                    idback_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The dialog is not cancelable, so OK is the only way
                                            // to close it, and tapping OK sets ShowAlertBox for
                                            // the back-press handling.
                                            AlertDialog.Builder myAlertDialog = new AlertDialog.Builder(this);
                                            myAlertDialog.SetTitle(ViewModel.UploadLabel);
                                            myAlertDialog.SetMessage(ViewModel.UploadFileLessLabel);
                                            myAlertDialog.SetCancelable(false);
                                            myAlertDialog.SetPositiveButton(ViewModel.OKLabel, (c, ev) =>
                                            {
                                                myAlertDialog.Dispose();
                                                ViewModel.ShowAlertBox = true;
                                            });
                                            myAlertDialog.Show();
                                        }
                                    }
                                    else
                                    {
                                        // Shown when the MIME type is not one of the three
                                        // accepted kinds; nothing is stored.
                                        AlertDialog.Builder myAlertDialog = new AlertDialog.Builder(this);
                                        myAlertDialog.SetTitle(ViewModel.DocType);
                                        myAlertDialog.SetMessage(ViewModel.Err_PleaseUploadDocType);
                                        myAlertDialog.SetCancelable(false);
                                        myAlertDialog.SetPositiveButton(ViewModel.OKLabel, (c, ev) =>
                                        {
                                            myAlertDialog.Dispose();
                                            ViewModel.ShowAlertBox = true;
                                        });
                                        myAlertDialog.Show();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(UploadIDActivity), ex);
                            }
                        }
                        break;
                    // Camera results under request code 7 arrive as a bitmap in the intent extras
                    // rather than as a file.
                    case 7:

                        if (resultCode == Result.Ok)
                        {
                            if (resultCode == Result.Ok)
                            {
                                // The bitmap is read from the "data" extra, so this path depends
                                // on the camera app putting one there.
                                Bitmap bitmap = (Bitmap)data.Extras.Get("data");
                                MemoryStream stream = new MemoryStream();
                                // Re-encoding as PNG produces the byte array that is stored and
                                // size-checked, so the limit here applies to the PNG size, not the
                                // camera's original output.
                                bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
                                byte[] fileBytes = stream.ToArray();

                                if (fileBytes.Length < 5000000)
                                {
                                    if (ViewModel.IsForIDFront)
                                    {
                                        ViewModel.IDFrontBytes = fileBytes;
                                        idfront_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                    }
                                    else
                                    {
                                        ViewModel.IDBackBytes = fileBytes;
                                        idback_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                    }
                                }
                                else
                                {
                                    AlertDialog.Builder myAlertDialog = new AlertDialog.Builder(this);
                                    myAlertDialog.SetTitle(ViewModel.UploadLabel);
                                    myAlertDialog.SetMessage(ViewModel.UploadFileLessLabel);
                                    myAlertDialog.SetCancelable(false);
                                    myAlertDialog.SetPositiveButton(ViewModel.OKLabel, (c, ev) =>
                                    {
                                        myAlertDialog.Dispose();
                                        ViewModel.ShowAlertBox = true;
                                    });
                                    myAlertDialog.Show();
                                }
                            }
                        }
                        else
                        {
                            // A cancelled or failed capture under code 7 only shows a toast; code
                            // 503 shows no message when the result is not OK.
                            Toast.MakeText(this, "Image not selected", ToastLength.Long).Show();
                        }
                        break;
                    case 503:

                        if (resultCode == Result.Ok)
                        {
                            // This rebuilds the file from the path saved in TakeActualPhotoOption,
                            // because an output-URI capture returns the image in that file rather
                            // than in the intent.
                            Java.IO.File photoFile = new Java.IO.File(this.CurrentPhotoPath);

                            // The existence check covers a camera app that reported success
                            // without writing the file.
                            if (photoFile.Exists())
                            {
                                ImageView img = new ImageView(this);
                                img.SetImageURI(global::Android.Net.Uri.FromFile(photoFile));
                                Bitmap decodedBitmap = BitmapFactory.DecodeFile(GetString(Resource.String.imgPath));
                                using Stream inputStream = ContentResolver.OpenInputStream(global::Android.Net.Uri.FromFile(photoFile));
                                // The bytes are read from the saved file as written, without
                                // re-encoding, and then go through the same 5,000,000-byte check
                                // and front/back routing as the other paths.
                                byte[] fileBytes = CommonAndroid.GetByteFromStream(inputStream);

                                if (fileBytes.Length < 5000000)
                                {
                                    if (ViewModel.IsForIDFront)
                                    {
                                        ViewModel.IDFrontBytes = fileBytes;
                                        idfront_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                    }
                                    else
                                    {
                                        ViewModel.IDBackBytes = fileBytes;
                                        idback_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(fileBytes));
                                    }
                                }
                                else
                                {
                                    AlertDialog.Builder myAlertDialog = new AlertDialog.Builder(this);
                                    myAlertDialog.SetTitle(ViewModel.UploadLabel);
                                    myAlertDialog.SetMessage(ViewModel.UploadFileLessLabel);
                                    myAlertDialog.SetCancelable(false);
                                    myAlertDialog.SetPositiveButton(ViewModel.OKLabel, (c, ev) =>
                                    {
                                        myAlertDialog.Dispose();
                                        ViewModel.ShowAlertBox = true;
                                    });
                                    myAlertDialog.Show();
                                }
                            }
                            else
                            {
                                // Reached when the result was OK but no file exists at
                                // CurrentPhotoPath.
                                Toast.MakeText(this, "Image not captured", ToastLength.Long).Show();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures in any branch are logged and swallowed, so a half-finished branch can
                // leave the view model partly updated without telling the user.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(UploadIDActivity), ex);
            }
        }
    }
}
