/*
 * Lets the user supply the AddProof document by camera or file pick and passes its bytes to the
 * view model. Initcontrol subscribes to the view model's TakePhoto and ChooseFromLib events, which
 * start external activities with request codes 503 and 2; a third launcher uses code 7.
 * OnActivityResult switches on that code and reads the returned image or file into bytes. It
 * stores them in AddProofBytes only when they are under 5,000,000 bytes, then previews them in
 * addproof_image. Rejections show a non-cancelable dialog whose OK sets ShowAlertBox, which
 * OnBackPressed then consumes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using Java.IO;
using Java.Text;
using Java.Util;
using MvvmCross;
using System;
using System.IO;
using SolveRio.Droid.Helpers;
using SolveRio.Helper.HelperInterface;
using SolveRio.ViewModels.KYC;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using Uri = Android.Net.Uri;
using File = Java.IO.File;

namespace SolveRio.Droid.Views.KYC
{
    [Activity(Theme = "@style/MasterDetailTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class UploadAddProofActivity : BaseActivity<UploadAddProofViewModel>
    {
        /// <summary>
        /// Preview view that shows the picked or captured image, or a tick drawable for a PDF.
        /// </summary>
        MvxCachedImageView addproof_image;

        /// <summary>
        /// Public and set just before the camera launches; request code 503 reads the photo back
        /// from this path.
        /// </summary>
        public string CurrentPhotoPath;
        /// <summary>
        /// Holds the same temp file whose path is in CurrentPhotoPath; TakeActualPhotoOption sets
        /// both together.
        /// </summary>
        public File CameraFile;
      
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Page_Upload_AddProof);
            Initcontrol();
        }

        void Initcontrol()
        {
            try
            {
                // Attaches the launchers that the view model raises when the user asks for a photo
                // or a file.
                ViewModel.TakePhoto += TakeActualPhotoOption;
                ViewModel.ChooseFromLib += ChooseFromLibOption;

                addproof_image = FindViewById<MvxCachedImageView>(Resource.Id.addproof_image);
            }
            catch(Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadAddProofActivity", ex);
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                // The OK button of the rejection dialogs sets ShowAlertBox. The first back press
                // after that only clears the flag, and a later press runs BackCommand.
                // base.OnBackPressed is not called, so leaving the screen depends on BackCommand.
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
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadAddProofActivity", ex);
            }
        }
        void TakePhotoOption()
        {
            try
            {

                // With no output URI, the camera returns only a bitmap in the extras under "data",
                // which case 7 reads.
                var intent = new Intent(MediaStore.ActionImageCapture);
                StartActivityForResult(intent, 7);

            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadAddProofActivity", ex);
            }
        }


        void TakeActualPhotoOption()
        {
            try
            {

                // The prefix is brirobex_ plus a yyyyMMddHHmmss timestamp. CreateTempFile inserts
                // a generated string before .jpg, so two shots in the same second still get
                // distinct files.
                string timeStamp = new SimpleDateFormat("yyyyMMddHHmmss").Format(new Date());
                string imageFileName = "brirobex_" + timeStamp;
                File storageDir = GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);

                File image = File.CreateTempFile(imageFileName, ".jpg", storageDir);
                CameraFile = image;
                CurrentPhotoPath = image.AbsolutePath;

                Intent intent = new Intent(MediaStore.ActionImageCapture);
                if (image != null)
                {
                    // A FileProvider content URI, not a file URI, is handed to the camera app as
                    // ExtraOutput. The authority argument must match a provider the app declares.
                    Uri photoURI = AndroidX.Core.Content.FileProvider.GetUriForFile(this, "com.selvevex.app.fileprovider", image);
                    intent.PutExtra(MediaStore.ExtraOutput, photoURI);
                }
                // Code 503 routes the result to the branch that reads the written file back.
                StartActivityForResult(intent, 503);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadAddProofActivity", ex);
            }
        }

        void ChooseFromLibOption()
        {
            try
            {

                Intent intent = new Intent();
                // Any MIME type can be picked; the type is checked only when the result arrives in
                // case 2.
                intent.SetType("*/*");
                intent.SetAction(Intent.ActionGetContent);
                // The chooser title comes from ViewModel.SelectPic, and code 2 routes the result.
                StartActivityForResult(Intent.CreateChooser(intent, ViewModel.SelectPic), 2);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadAddProofActivity", ex);
            }
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);


                // Each case matches one launcher: 2 from ChooseFromLibOption, 7 from
                // TakePhotoOption, 503 from TakeActualPhotoOption. Any other code does nothing.
                switch (requestCode)
                {
                    // Pick Photo
                    case 2:

                        if (resultCode == Result.Ok)
                        {
                            try
                            {
                                if (resultCode == Result.Ok)
                                {
                                    Uri myUri = data.Data;
                                    string picturePath = data.Data.Path;
                                    // A null type becomes an empty string, which fails every check
                                    // below and leads to the document-type dialog.
                                    string type = ContentResolver.GetType(myUri) ?? string.Empty;
                                    // These are substring checks, so image/jpeg, image/png and
                                    // application/pdf all pass.
                                    if (type.Contains("jpeg") || type.Contains("png")||type.Contains("pdf"))
                                    {
                                        ImageView imageView = new ImageView(this);
                                        imageView.SetImageURI(data.Data);
                                        Bitmap drawingCacheBitmap = imageView.DrawingCache;
                                        Bitmap decodeTemp = BitmapFactory.DecodeFile(GetString(Resource.String.app_name));
                                        using Stream inputStream = ContentResolver.OpenInputStream(myUri);
                                        // The whole stream is read into a byte array before the
                                        // size test. The using declaration closes the stream when
                                        // this block ends.
                                        byte[] inputbytes = CommonAndroid.GetByteFromStream(inputStream);
                                        // The limit is strict: 4,999,999 bytes is accepted, while
                                        // 5,000,000 or more opens the size dialog and leaves
                                        // AddProofBytes unchanged.
                                        if (inputbytes.Length < 5000000)
                                        {
                                            ViewModel.AddProofBytes = inputbytes;

                                            // PDF is tested first and shows a tick drawable, since
                                            // it has no bitmap preview. JPEG and PNG are decoded
                                            // from the same bytes for the preview, and Extension
                                            // records which of the three matched.
                                            if (type.Contains("pdf"))
                                            {
                                                ViewModel.Extension = ".pdf";
                                                addproof_image.SetImageResource(Resource.Drawable.tick);
                                            }
                                            else if (type.Contains("jpeg"))
                                            {
                                                ViewModel.Extension = ".jpeg";
                                                addproof_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(inputbytes));
                                            }
                                            else
                                            {
                                                ViewModel.Extension = ".png";
                                                addproof_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(inputbytes));
                                            }
                                          

                                        }
                                        else
                                        {
                                            var myAlertDialog = new AlertDialog.Builder(this);
                                            myAlertDialog.SetTitle(ViewModel.UploadLabel);
                                            myAlertDialog.SetMessage(ViewModel.UploadFileLessLabel);
                                            // Not cancelable, so only the OK button closes the
                                            // dialog.
                                            myAlertDialog.SetCancelable(false);

                                            // OK disposes the builder and sets ShowAlertBox, so
                                            // the next back press clears the flag instead of
                                            // leaving the screen.
                                            myAlertDialog.SetPositiveButton(ViewModel.OKLabel, delegate
                                            {
                                                myAlertDialog.Dispose();
                                                ViewModel.ShowAlertBox = true;
                                            });

                                            myAlertDialog.Show();
                                        }
                                    }
                                    else
                                    {
                                        var myAlertDialog = new AlertDialog.Builder(this);
                                        myAlertDialog.SetTitle(ViewModel.DocType);
                                        myAlertDialog.SetMessage(ViewModel.Err_PleaseUploadDocType);
                                        myAlertDialog.SetCancelable(false);

                                        myAlertDialog.SetPositiveButton(ViewModel.OKLabel, delegate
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
                                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadPassportActivity", ex);
                            }
                        }

                        break;

                    case 7:

                        if (resultCode == Result.Ok)
                        {
                           
                            if (resultCode == Result.Ok)
                            {
                                // Here the camera returned only its in-extras bitmap. It is
                                // re-encoded as PNG, where the quality argument 0 has no effect
                                // because PNG is lossless.
                                Bitmap bitmap = (Bitmap)data.Extras.Get("data");
                                MemoryStream stream = new MemoryStream();
                                bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
                                byte[] inputbytes = stream.ToArray();

                                // Same 5,000,000-byte limit and dialog as the picked-file path.
                                if (inputbytes.Length < 5000000)
                                {
                                    ViewModel.AddProofBytes = inputbytes;
                                    addproof_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(inputbytes));
                                }
                                else
                                {
                                    var myAlertDialog = new AlertDialog.Builder(this);
                                    myAlertDialog.SetTitle(ViewModel.UploadLabel);
                                    myAlertDialog.SetMessage(ViewModel.UploadFileLessLabel);
                                    myAlertDialog.SetCancelable(false);

                                    myAlertDialog.SetPositiveButton(ViewModel.OKLabel, delegate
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
                            // Reached for any non-OK result, such as the user backing out of the
                            // camera.
                            Toast.MakeText(this, "Image not selected", ToastLength.Long).Show();
                        }
                        break;

                    case 503:
                        if (resultCode == Result.Ok)
                        {
                            // Reopens the file that the camera was told to write, using the path
                            // saved by TakeActualPhotoOption.
                            Java.IO.File imgFile = new Java.IO.File(CurrentPhotoPath);

                            if (imgFile.Exists())
                            {
                                ImageView imageView = new ImageView(this);
                                imageView.SetImageURI(Uri.FromFile(imgFile));
                                Bitmap decodedBitmap = BitmapFactory.DecodeFile(GetString(Resource.String.app_name));
                                using Stream inputStream = ContentResolver.OpenInputStream(Uri.FromFile(imgFile));
                                // The captured file is read through a file URI into bytes, and the
                                // stream closes when this block ends.
                                byte[] inputbytes = CommonAndroid.GetByteFromStream(inputStream);

                                // Only a file under the limit replaces AddProofBytes and the
                                // preview.
                                if (inputbytes.Length < 5000000)
                                {
                                    ViewModel.AddProofBytes = inputbytes;
                                    addproof_image.SetImageBitmap(CommonAndroid.GetImageBitmapFromBytes(inputbytes));
                                }
                                else
                                {
                                    var myAlertDialog = new AlertDialog.Builder(this);
                                    myAlertDialog.SetTitle(ViewModel.UploadLabel);
                                    myAlertDialog.SetMessage(ViewModel.UploadFileLessLabel);
                                    myAlertDialog.SetCancelable(false);

                                    myAlertDialog.SetPositiveButton(ViewModel.OKLabel, delegate
                                    {
                                        myAlertDialog.Dispose();
                                        ViewModel.ShowAlertBox = true;
                                    });

                                    myAlertDialog.Show();
                                }
                            }
                            else
                            {
                                // Shown when the result was OK but no file exists at
                                // CurrentPhotoPath.
                                Toast.MakeText(this, "Image not captured", ToastLength.Long).Show();
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                // Exceptions not caught inside a case end up here and are only logged, e.g. a
                // missing extras bundle in case 7.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("UploadPassportActivity", ex);
            }
        }

     
    }
}
