using Acr.UserDialogs;
using MvvmCross;
using SolveRio.Helper.HelperInterface;
using SolveRio.Message;
using SolveRio.Properties;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using System;
namespace SolveRio.Utility
{
    /// <summary>
    /// Thin wrappers over the connectivity and device-info plugins, plus the shared session-expired
    /// prompt.
    /// </summary>
    public static class AppUtility
    {
        /// <summary>
        /// Method used to check Network Connectivity
        /// </summary>
        /// <returns>True if device is connected else False</returns>
        public static bool IsConnectedToInternet()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        /// <summary>
        /// Method used to get Device type like Android, iOS
        /// </summary>
        /// <returns>return deviceType</returns>
        public static string GetDeviceType()
        {
            // Lower-cases the platform enum name, e.g. Android becomes "android" and iOS becomes
            // "ios". The result is sent as the platform field of each login request.
            return CrossDeviceInfo.Current.Platform.ToString().ToLower();
        }

        /// <summary>
        /// Method to get OS Version of Device
        /// </summary>
        /// <returns>return os version</returns>
        public static string GetOSVersion()
        {
            return CrossDeviceInfo.Current.Version;
        }

        /// <summary>
        /// Method used to get device Id
        /// </summary>
        /// <returns>returns device Id</returns>
        public static string GetDeviceId()
        {
            var deviceId = "";

            // On iOS a generated id is saved on first use and then read back. The same id is then
            // sent on every later call. A null or empty stored value makes a new id be generated
            // and saved. Other platforms return the plugin's Id directly and store nothing.
            if (string.Compare(CrossDeviceInfo.Current.Platform.ToString().ToLower(), "ios".ToLower(), StringComparison.CurrentCulture) == 0)
            {
                if (string.IsNullOrEmpty(Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceId()))
                {
                    deviceId = CrossDeviceInfo.Current.GenerateAppId(false, null, null);
                    Mvx.IoCProvider.Resolve<IPersistData>().SetDeviceId(deviceId);
                }
                else
                    deviceId = Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceId();
            }
            else
                deviceId = CrossDeviceInfo.Current.Id;

            return deviceId;
        }

        /// <summary>
        /// A remaining time as hours (with the days in them), minutes and seconds, for example
        /// 26:00:05.
        /// </summary>
        public static string ShowTime(TimeSpan span) =>
            ((int)span.TotalHours).ToString("00", AppConstants.EngCulture()) + span.ToString("\\:mm\\:ss", AppConstants.EngCulture());

        static bool isVisible = false;

        /// <summary>
        /// Shows the session-expired alert. The sender is passed on in the LoginMessage so
        /// subscribers can tell where the prompt came from.
        /// </summary>
        public static void  UnAuthorisedPopUp(object sender)
        {
            // One alert at a time: later callers find it visible and add none.
            if (isVisible)
                return;
            isVisible = true;
            UserDialogs.Instance.Alert(new AlertConfig
            {
                Message = AppResources.Lbl_Unauthorized,
                OkText = AppResources.Lbl_OK,
                OnAction = () =>
                {
                    // Published only after the user taps OK, so sign-in handling waits until the
                    // alert is dismissed.
                    Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new LoginMessage(sender));
                    isVisible = false;
                }
            });
        }
    }
}
