/*
 * Shows the personal-details KYC screen, where the date of birth is set through a picker and a
 * contact link leads to an email intent. OnCreate inflates the layout, and InitControl wires the
 * date field and builds the colored notice text. OnCreate then subscribes OpenEmailClient to the
 * view model event of the same name. OnTouch opens a DatePickerFragment, and its callback
 * validates the chosen date before writing it into the view model.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Text;
using FFImageLoading.Cross;
using MvvmCross;
using SolveRio.Droid.Fragments;
using SolveRio.Droid.Helpers;
using SolveRio.Helper.HelperInterface;
using SolveRio.ViewModels.KYC;
using static Android.App.DatePickerDialog;

namespace SolveRio.Droid.Views.KYC
{

    [Activity(Theme = "@style/MasterDetailTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class PersonalDetailActivity : BaseActivity<PersonalDetailViewModel>, View.IOnTouchListener
    {
        private EditText edt_dob;
        private TextView title3;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.Page_PersonalDetail);
                InitControl();

                ViewModel.OpenEmailClient += OpenEmailClient;
            }
            catch (Exception ex)
            {

            }
        }

        private void InitControl()
        {
            try
            {
                edt_dob = FindViewById<EditText>(Resource.Id.edt_dob);

                title3 = FindViewById<TextView>(Resource.Id.title3);

                edt_dob.Clickable = true;
                // The activity itself is the listener, so every touch on the date field goes to
                // OnTouch.
                edt_dob.SetOnTouchListener(this);
                try
                {
                    // Non-focusable keeps the keyboard away, so the field changes only through the
                    // picker. If this overload throws, the catch sets the boolean property
                    // instead.
                    edt_dob.SetFocusable(ViewFocusability.NotFocusable);
                }
                catch
                {
                    edt_dob.Focusable = false;
                }

                // Each fragment is wrapped in a font tag, e.g. GetColoredSpanned("Please ",
                // "#C7C8D0") gives <font color=#C7C8D0>Please </font>. The middle fragment also
                // carries u tags for underlining.
                var pleaseHtml = GetColoredSpanned("Please ", "#C7C8D0");

                var contactUsHtml = GetColoredSpanned("<u>contact us</u>", "#0089ED");

                var changeInfoHtml = GetColoredSpanned(" to change your personal information.", "#C7C8D0");

                var html = pleaseHtml + "" + contactUsHtml + "" + changeInfoHtml;
                title3.SetText(HtmlCompat.FromHtml(html, HtmlCompat.FromHtmlModeLegacy), TextView.BufferType.Spannable);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersonalDetailActivity", ex);
            }
        }

        private string GetColoredSpanned(string text, string color)
        {

            return "<font color=" + color + ">" + text + "</font>";
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Acting only on finger release opens one picker per tap, not one per move event.
            if (e.Action == MotionEventActions.Up)
            {
                DatePickerFragment frag = DatePickerFragment.
                NewInstance(delegate (DateTime time)
                {
                    // Future dates are rejected first, then any date later than now minus 18
                    // years. For example, a birth date 17 years ago fails the second test and
                    // shows the age toast.
                    if (time > DateTime.Now)
                    {
                        Toast.MakeText(this, ViewModel.PleaseSelectValidDate, ToastLength.Short).Show();
                    }
                    else if (time > DateTime.Now.AddYears(-18))
                    {
                        Toast.MakeText(this, "You must be 18 years old or above", ToastLength.Short).Show();
                    }
                    else
                    {
                        // FullDOB keeps the DateTime, and Dob keeps its day/month/year text
                        // formatted with the culture from CommonAndroid.EngCulture.
                        ViewModel.FullDOB = time;
                        ViewModel.Dob = time.ToString("dd/MM/yyyy",CommonAndroid.EngCulture());
                    }

                });

                frag.Show(SupportFragmentManager, DatePickerFragment.TAG);
            }

            // Returning false leaves the event unconsumed, so the view's own touch handling still
            // runs.
            return false;
        }
        private void OpenEmailClient(string email)
        {
            try
            {

                // GetApplicationInfo throws when the named package is not installed. In that case
                // the catch logs the exception and no intent starts.
                var gmailInfo = PackageManager.GetApplicationInfo("com.google.android.gm", 0);
                // An installed and enabled package gets the send intent pinned to it. Otherwise
                // any plain-text send handler may take it, with the address in ExtraEmail.
                if (gmailInfo.Enabled == true)
                {
                    var e_intent = new Intent(Intent.ActionSend);
                    e_intent.SetType("text/plain");
                    e_intent.PutExtra(Intent.ExtraEmail, new[] { email });
                    e_intent.SetPackage("com.google.android.gm");
                    StartActivity(e_intent);
                }
                else
                {
                    var e_intent = new Intent(Intent.ActionSend);
                    e_intent.SetType("text/plain");
                    e_intent.PutExtra(Intent.ExtraEmail, new[] { email });
                    StartActivity(e_intent);
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersonalDetailActivity", ex);
            }
        }
    }
}
