using Android.Util;
using SolveRio.Helper.HelperInterface;

namespace SolveRio.Droid.Services
{
    /// <summary>
    /// The loading indicator: one indicator for the whole app, so a show while shown or a stop while hidden changes
    /// nothing; each change is logged.
    /// </summary>
    public class AppLoader : IAppLoader
    {
        private readonly object _lock = new object();

        public bool IsShowing { get; private set; }

        public void ShowIndicator() => Set(true);

        public void StopIndicator() => Set(false);

        private void Set(bool showing)
        {
            lock (_lock)
            {
                if (IsShowing == showing)
                    return;
                IsShowing = showing;
            }
            Log.Info(nameof(AppLoader), showing ? "indicator shown" : "indicator hidden");
        }
    }
}
