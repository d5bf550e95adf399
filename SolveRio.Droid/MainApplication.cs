using Android.App;

namespace SolveRio.Droid
{
    /// <summary>
    /// Created by Android before any activity: runs the MvvmCross setup, which registers the platform's services and
    /// initializes the core App.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public override void OnCreate()
        {
            base.OnCreate();
            new Setup().Initialize();
        }
    }
}
