/*
 * Sets up the MvvmCross container at launch. Every creatable type whose name ends in "Service" is
 * registered as a lazy singleton behind its interfaces. The app start, messenger, dialog service
 * and three helpers are then registered as shared singletons.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SolveRio.Helper;
using SolveRio.Helper.HelperInterface;

namespace SolveRio
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            CreatableTypes()
                 .EndingWith("Service")
                 .AsInterfaces()
                 .RegisterAsLazySingleton();

            // AppStart is built right here, and its constructor starts navigating, so this happens
            // while Initialize is still running.
            Mvx.IoCProvider.ConstructAndRegisterSingleton<IMvxAppStart, AppStart>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();

            // The factory form reads UserDialogs.Instance only on first resolve.
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(() => Acr.UserDialogs.UserDialogs.Instance);

            // These helpers are created eagerly, and one instance of each is shared app-wide.
            Mvx.IoCProvider.RegisterSingleton<INavigationParameter>(new Helper.NavigationParameter());
            Mvx.IoCProvider.RegisterSingleton<IPersistData>(new Helper.PersistData());
            Mvx.IoCProvider.RegisterSingleton<IMixPanelAnalytics>(new Helper.MixPanelAnalytics());
        }

        public override Task Startup()
        {
            return base.Startup();
        }
    }
}
