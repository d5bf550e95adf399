using System;
using Android.Util;
using SolveRio.Helper.HelperInterface;

namespace SolveRio.Droid.Services
{
    /// <summary>Writes the app's debug lines to logcat; an exception as its type and message.</summary>
    public class AppLogger : IAppLogger
    {
        public void DebugLog(string tag, string message) => Log.Debug(tag, message);

        public void DebugLog(string tag, Exception ex) => Log.Debug(tag, ex == null ? "(no exception)" : ex.GetType().Name + ": " + ex.Message);
    }
}
