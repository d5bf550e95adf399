/*
 * Shows the privacy policy page from AppConstants.PrivacyLink in a WebView. OnCreate inflates the
 * layout, and InitControl finds the WebView, enables JavaScript and wide-viewport overview,
 * attaches the nested client and loads the link directly. The nested WebViewClientClass keeps
 * navigations inside the WebView and shows a loading indicator between page start and page finish.
 * Setup errors are caught and logged through the IAppLogger resolved from the MvvmCross container.
 */
using System;
using static Android.Webkit.WebView;
using Android.Graphics;
using Android.Webkit;
using SolveRio.ViewModels.More;
using Android.Content;
using Android.Content.PM;
using SolveRio.Utility;
using MvvmCross;
using SolveRio.Helper.HelperInterface;
using Android.App;

namespace SolveRio.Droid.Views.More
{
    /// <summary>
    /// The activity stays in portrait. Because layout-direction and screen-size changes are
    /// declared as handled, the activity is not recreated and the page is not reloaded for them.
    /// </summary>
    [Activity(Theme = "@style/MasterDetailTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.LayoutDirection | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PrivacyPolicyActivity : BaseActivity<PrivacyPolicyViewModel>
    {
        private WebView myWebView;
        private WebViewClientClass webViewClient;

        /// <summary>
        /// Inflates the layout, then InitControl loads the policy page. SetWebView is not called
        /// in this class.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.privacypolicyview);
            InitControl();
        }

        //...............init control and actions
        private void InitControl()
        {
            try
            {

                myWebView = FindViewById<WebView>(Resource.Id.WebView);
                // The link is loaded as is, with no document-viewer prefix.
                string url = AppConstants.PrivacyLink;
                myWebView.Settings.JavaScriptEnabled = true;
                myWebView.Settings.LoadWithOverviewMode = true;
                myWebView.Settings.UseWideViewPort = true;

                webViewClient = new WebViewClientClass(this);
                // The client is attached before LoadUrl, so OnPageStarted already fires for the
                // first load and the indicator appears.
                myWebView.SetWebViewClient(webViewClient);
                myWebView.LoadUrl(url);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("FeeScheduleActivity", ex);

            }
        }

        /// <summary>
        /// Needs InitControl to have run first, because it uses both myWebView and webViewClient.
        /// It applies zoom, DOM storage, app cache and plugin settings, attaches the stored client
        /// and a new WebChromeClient, and then loads the URL.
        /// </summary>
        private void SetWebView(string externalurl)
        {
            myWebView.Settings.JavaScriptEnabled = true;
            myWebView.Settings.SupportZoom();
            myWebView.Settings.SetAppCacheEnabled(true);
            myWebView.Settings.DomStorageEnabled = true;
            myWebView.ZoomOut();
            myWebView.ZoomIn();
            myWebView.Settings.BuiltInZoomControls = false;
            myWebView.Settings.LoadWithOverviewMode = true;
            myWebView.Settings.UseWideViewPort = true;
            myWebView.Settings.SetPluginState(WebSettings.PluginState.On);
            var plugin = myWebView.Settings.GetPluginState();
            myWebView.SetWebViewClient(webViewClient);
            myWebView.SetWebChromeClient(new WebChromeClient());
            myWebView.LoadUrl(externalurl);
        }

        public class WebViewClientClass : WebViewClient
        {
            PrivacyPolicyActivity activity;
            public WebViewClientClass(PrivacyPolicyActivity activity)
            {
                this.activity = activity;
            }
            /// <summary>
            /// Loading the requested URL into the same view and returning true keeps followed links
            /// inside this activity.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                view.LoadUrl(request.Url.ToString());
                return true;
            }

            /// <summary>
            /// Every page start, including links followed through ShouldOverrideUrlLoading, shows
            /// the shared IAppLoader indicator, and OnPageFinished stops it.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                try
                {
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PrivacyPolicyActivity", ex);

                }
            }

            /// <summary>
            /// If resolving or stopping the indicator throws, the error is only logged and the page
            /// stays loaded.
            /// </summary>
            public override void OnPageFinished(WebView view, string url)
            {
                try
                {
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PrivacyPolicyActivity", ex);
                }
            }
        }
    }
}
