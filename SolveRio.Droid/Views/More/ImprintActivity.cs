/*
 * Fills the imprint screen's three TextViews with HTML-styled text and opens an email app when the
 * view model asks for one. OnCreate inflates the layout, subscribes OpenEmailClient to the view
 * model's event and then calls Initcontrol. Initcontrol builds colored fragments with
 * GetColoredSpanned and parses them in legacy HTML mode. OpenEmailClient sends a plain-text send
 * intent for the address, aimed at Gmail when Gmail's application entry is enabled and left open
 * to any app otherwise. Errors in both paths are caught and logged.
 */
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

        /// <summary>
        /// These fields are assigned in Initcontrol. title2 receives the combined notice, and each
        /// of the other two receives one email address.
        /// </summary>
        TextView title2, contact_link_id, company_link_id;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.imprintview);
            // Subscribe before Initcontrol so that email requests from the view model reach this
            // activity. The handler is never detached.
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
                // In legacy mode the <font color> and <u> tags are turned into spans. The EU link
                // is underlined text only and has no tap target of its own.
                string goToHtml = GetColoredSpanned("Go to:", "#E0000000");
                // The trailing ". " inside this fragment is the only punctuation between the link
                // and the next fragment.
                string odrLinkHtml = GetColoredSpanned("<u>http://ec.europa.eu/consumers/odr</u>. ", "#E0000000");
                string reachUsHtml = GetColoredSpanned("You can reach us", "#E0000000");
                // The contact and company addresses come from AppConstants and get a different
                // color from the notice text.
                string contactEmailHtml = GetColoredSpanned("<u>" + AppConstants.ContactUsEmail + "</u>", "#0089ED");
                string companyEmailHtml = GetColoredSpanned("<u>" + AppConstants.CompanyContactEmail + "</u>", "#0089ED");
                // The three fragments are joined in order into one HTML string, so title2 shows
                // them as a single run of text.
                string noticeHtml = goToHtml + odrLinkHtml + reachUsHtml;
                // With the Spannable buffer type, the spans that FromHtml produces can be changed
                // later without setting the text again.
                title2.SetText(HtmlCompat.FromHtml(noticeHtml, HtmlCompat.FromHtmlModeLegacy), TextView.BufferType.Spannable);
                contact_link_id.SetText(HtmlCompat.FromHtml(contactEmailHtml, HtmlCompat.FromHtmlModeLegacy), TextView.BufferType.Spannable);
                company_link_id.SetText(HtmlCompat.FromHtml(companyEmailHtml, HtmlCompat.FromHtmlModeLegacy), TextView.BufferType.Spannable);
            }
            catch (Exception ex)
            {

                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("ImprintActivity", ex);
            }
        }

        /// <summary>
        /// Wraps the text in a font tag with the color attribute unquoted. For example, "A" with
        /// "#0089ED" gives &lt;font color=#0089ED&gt;A&lt;/font&gt;.
        /// </summary>
        private string GetColoredSpanned(string text, string color)
        {
            return "<font color=" + color + ">" + text + "</font>";
        }

        private void OpenEmailClient(String email)
        {
            try
            {
                // Reads Gmail's application entry; its Enabled flag decides which branch builds
                // the intent.
                var gmailInfo = PackageManager.GetApplicationInfo("com.google.android.gm", 0);
                if (gmailInfo.Enabled)
                {
                    var emailintent = new Intent(Intent.ActionSend);
                    emailintent.SetType("text/plain");
                    // ExtraEmail takes an array of recipients; here it has exactly one, the
                    // address from the view model.
                    emailintent.PutExtra(Intent.ExtraEmail, new string[] { email });
                    // SetPackage sends the intent to Gmail only, so Android shows no app chooser.
                    emailintent.SetPackage("com.google.android.gm");
                    StartActivity(emailintent);
                }
                else
                {
                    // With no package set, Android resolves the intent to any app that handles
                    // text/plain sends, which may show a chooser.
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
