using System;
using SolveRio.Helper.HelperInterface;
using SolveRio.ViewModels.More;
using Android.Widget;
using Android.OS;
using AndroidX.Core.Text;
using Android.Content;
using SolveRio.Utility;
using MvvmCross;
using Android.Content.PM;
using Android.App;

namespace SolveRio.Droid.Views.More
{
    [Activity(Theme = "@style/MasterDetailTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.LayoutDirection | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ImprintActivity : BaseActivity<ImprintViewModel>
    {

        TextView title2, contact_link_id, company_link_id;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.imprintview);
            // Subscribe before Initcontrol so that email requests from the view model reach this
            // activity. The handler is never detached in the shown code.
            ViewModel.OpenEmailClient += OpenEmailClient;
            Initcontrol();
        }
        private void Initcontrol()
        {
            try
            {
                title2 = FindViewById<TextView>(Resource.Id.title2_id);

                contact_link_id = FindViewById<TextView>(Resource.Id.contact_link_id);
                company_link_id = FindViewById<TextView>(Resource.Id.company_link_id);
                // The FromHtml mode flag 0 is legacy mode. The <font color> and <u> tags are
                // turned into spans. The EU link is underlined text only and has no tap target of
                // its own.
                string text1 = GetColoredSpanned("Go to:", "#E0000000");
                string text2 = GetColoredSpanned("<u>http://ec.europa.eu/consumers/odr</u>. ", "#E0000000");
                string text3 = GetColoredSpanned("You can reach us", "#E0000000");
                // Contact addresses use a distinct colour (#0089ED) from the surrounding
                // near-black text (#E0000000, partly transparent black).
                string email = GetColoredSpanned("<u>" + AppConstants.ContactUsEmail + "</u>", "#0089ED");
                string email2 = GetColoredSpanned("<u>" + AppConstants.CompanyContactEmail + "</u>", "#0089ED");
                string statetext = text1 + text2 + text3;
                title2.SetText(HtmlCompat.FromHtml(statetext, 0), TextView.BufferType.Spannable);
                contact_link_id.SetText(HtmlCompat.FromHtml(email, 0), TextView.BufferType.Spannable);
                company_link_id.SetText(HtmlCompat.FromHtml(email2, 0), TextView.BufferType.Spannable);
            }
            catch (Exception ex)
            {

                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("ImprintActivity", ex);
            }
        }

        /// <summary>
        /// Wraps text in a font tag, for example ("Go to:", "#0089ED") gives &lt;font
        /// color=#0089ED&gt;Go to:&lt;/font&gt;. The color value is left unquoted, so it must not
        /// contain spaces.
        /// </summary>
        private string GetColoredSpanned(string text, string color)
        {
            string input = "<font color=" + color + ">" + text + "</font>";
            return input;
        }

        private void OpenEmailClient(String email)
        {
            try
            {
                // GetApplicationInfo throws when the package is not installed. That case goes to
                // the catch block and no intent is sent.
                var contactUsPackageInfo = PackageManager.GetApplicationInfo("com.google.android.gm", 0);
                if (contactUsPackageInfo.Enabled)
                {
                    var emailintent = new Intent(Intent.ActionSend);
                    emailintent.SetType("text/plain");
                    emailintent.PutExtra(Intent.ExtraEmail, new string[] { email });
                    // Pinning the package skips the app chooser and opens the mail app directly.
                    emailintent.SetPackage("com.google.android.gm");
                    StartActivity(emailintent);
                }
                else
                {
                    // This path runs only when the package is installed but disabled. No package
                    // is pinned here, so the system picks a handler.
                    var emailintent = new Intent(Intent.ActionSend);
                    emailintent.SetType("text/plain");
                    emailintent.PutExtra(Intent.ExtraEmail, new string[] { email });
                    StartActivity(emailintent);
                }
            }
            catch (Exception ex)
            {

                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("ImprintActivity", ex);
            }
        }
    }
}
