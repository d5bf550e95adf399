using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace SolveRio.Droid
{
    /// <summary>The app's activities: an MvvmCross activity with a typed view model and binding layouts.</summary>
    public abstract class BaseActivity<T> : MvxActivity<T> where T : class, IMvxViewModel
    {
    }
}
