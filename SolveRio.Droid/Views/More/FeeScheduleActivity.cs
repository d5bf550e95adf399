/*
 * Shows a document in a WebView by passing the view model's WebUrl to the Google Drive embedded
 * viewer. OnCreate inflates the layout and calls InitControl, which finds the WebView, creates the
 * nested client and hands the built URL to SetWebView. SetWebView applies the remaining settings
 * and starts the load. The nested WebViewClientClass keeps every navigation inside the same
 * WebView and shows a loading indicator from page start to page finish. Setup failures are caught
 * and logged through the IAppLogger resolved from the MvvmCross container.
 */
using System;
using static Android.Webkit.WebView;
using Android.Graphics;
using Android.Webkit;
using SolveRio.ViewModels.More;
using MvvmCross;
using SolveRio.Helper.HelperInterface;
using Android.App;
using Android.Content.PM;

namespace SolveRio.Droid.Views.More
{
    /// <summary>
    /// The activity stays in portrait. Layout-direction and screen-size changes are declared as
    /// handled, so Android does not recreate the activity or reload the page for them.
    /// </summary>
    [Activity(Theme = "@style/MasterDetailTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.LayoutDirection | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FeeScheduleActivity : BaseActivity<FeeScheduleViewModel>
    {
		private WebView myWebView;
        /// <summary>
        /// Created in InitControl and attached twice, once there and again in SetWebView; both
        /// registrations use this same instance.
        /// </summary>
        private WebViewClientClass webViewClient;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.feescheduleview);
            InitControl();
           
        }

        //...............init control and actions
        private void InitControl()
        {
            try
            {

				myWebView = FindViewById<WebView>(Resource.Id.WebView);
				// ViewModel.WebUrl is appended unchanged as the viewer's url parameter, so the
				// page shown is the viewer rendering that document.
				string url = "https://drive.google.com/viewerng/viewer?embedded=true&url=" + ViewModel.WebUrl;
				myWebView.Settings.JavaScriptEnabled = true;
				myWebView.Settings.LoadWithOverviewMode = true;
				myWebView.Settings.UseWideViewPort = true;

				webViewClient = new WebViewClientClass(this);
                myWebView.SetWebViewClient(webViewClient);
                myWebView.SetWebChromeClient(new WebChromeClient());

                // SetWebView repeats the settings above, starts the load and then attaches a new
                // WebChromeClient in place of the one set just before.
                SetWebView(myWebView, url); 
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("FeeScheduleActivity", ex);
            }
        }

        /// <summary>
        /// Loads the given URL as is, without the Drive viewer prefix that InitControl adds.
        /// </summary>
        private void ViewModel_ReloadData(string WebUrl)
        {
            try
            {
				myWebView.LoadUrl(WebUrl);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("FeeScheduleActivity", ex);
            }
        }

        private void SetWebView(WebView webView, string externalurl)
        {
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.SupportZoom();
            webView.Settings.SetAppCacheEnabled(true);
            webView.Settings.DomStorageEnabled = true;
            webView.ZoomOut();
            webView.ZoomIn();
            webView.Settings.BuiltInZoomControls = false;
            webView.Settings.LoadWithOverviewMode = true;
            webView.Settings.UseWideViewPort = true;
            webView.Settings.SetPluginState(WebSettings.PluginState.On);
            var plugin = webView.Settings.GetPluginState();
            // The client from InitControl is already attached before this load starts, so
            // OnPageStarted and OnPageFinished still fire for it.
            webView.LoadUrl(externalurl);
            webView.SetWebViewClient(webViewClient);
            webView.SetWebChromeClient(new WebChromeClient());
        }

        public class WebViewClientClass : WebViewClient
        {
            FeeScheduleActivity activity;
            public WebViewClientClass(FeeScheduleActivity activity)
            {
                this.activity = activity;
            }
            /// <summary>
            /// Calling LoadUrl on the same view and returning true keeps tapped links inside this
            /// WebView instead of handing them to another app.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                view.LoadUrl(request.Url.ToString());
                return true;
            }

            /// <summary>
            /// This runs for every page start, including links followed through
            /// ShouldOverrideUrlLoading. It shows the indicator from the shared IAppLoader, and
            /// OnPageFinished hides it again.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                try
                {
                    Mvx.IoCProvider.Resolve<IAppLoader>().ShowIndicator();
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("FeeScheduleActivity", ex);

                }
            }

            public override void OnPageFinished(WebView view, string url)
            {
                try
                {
                    Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("FeeScheduleActivity", ex);
                }
            }
        }
	}
}
