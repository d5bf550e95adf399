using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using SolveRio.Droid.Services;
using SolveRio.Helper.HelperInterface;

namespace SolveRio.Droid
{
    /// <summary>
    /// Registers the Android implementations of the helper interfaces that the core resolves and does not register
    /// itself; the base setup then adds the presenter and navigation and runs App.Initialize.
    /// </summary>
    public class Setup : MvxAndroidSetup<App>
    {
        protected override void InitializeFirstChance()
        {
            Mvx.IoCProvider.RegisterSingleton<IAppLogger>(new AppLogger());
            Mvx.IoCProvider.RegisterSingleton<IAppLoader>(new AppLoader());
            Mvx.IoCProvider.RegisterSingleton<IFirebaseAnalytics>(new FirebaseAnalytics());
            base.InitializeFirstChance();
        }
    }
}
