/*
 * Shows the document-selection KYC screen by inflating its layout over the base activity bound to
 * SelectDocViewModel, with no further view logic.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using SolveRio.Droid.Helpers;
using SolveRio.ViewModels.KYC;

namespace SolveRio.Droid.Views.KYC
{
    [Activity(Theme = "@style/MasterDetailTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class SelectDocActivity : BaseActivity<SelectDocViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Page_SelectDoc);
        }

    }
}
