using System.Collections.Generic;
using Android.Util;
using SolveRio.Helper.HelperInterface;

namespace SolveRio.Droid.Services
{
    /// <summary>Records each analytics event (and whether it also goes to Facebook) and logs it.</summary>
    public class FirebaseAnalytics : IFirebaseAnalytics
    {
        private readonly List<string> _events = new List<string>();

        /// <summary>The event names recorded so far, oldest first.</summary>
        public IReadOnlyList<string> Events
        {
            get { lock (_events) return _events.ToArray(); }
        }

        public void PrintFirebaseAnalytics(string screenName, bool isForFB = true)
        {
            lock (_events)
                _events.Add(screenName);
            Log.Info(nameof(FirebaseAnalytics), "event " + screenName + (isForFB ? " (also to Facebook)" : string.Empty));
        }
    }
}
