/*
 * Implements IPersistData on Xamarin.Essentials Preferences, the platform key-value settings
 * store, keeping every value under a key from AppConstants.SecureStorageKeys. Getters read
 * straight through and return a default when a key is missing; they are not wrapped, so an
 * exception from a read reaches the caller. Setters wrap each write in try/catch and pass any
 * exception to the IAppLogger resolved from the MvvmCross container, so a failed write is logged
 * and swallowed. LogOutUser combines the individual getters and setters to wipe everything except
 * a few device-bound values.
 */
using System;
using MvvmCross;
using Xamarin.Essentials;
using SolveRio.Helper.HelperInterface;
using SolveRio.Utility;

namespace SolveRio.Helper
{

	/// <summary>
	/// The class has no fields; every call goes straight to Preferences, so separate instances see
	/// the same stored values.
	/// </summary>
	public class PersistData : IPersistData
    {
        #region FirstTopUp

        public bool GetIsFirstTopUp() 
        {
            // Returns true when the key has never been written, for example on a fresh install or
            // after LogOutUser has cleared it.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.IsFirstTopUp, true);
        }

        public void SetIsFirstTopUp(bool isFirstTopUp) 
        {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.IsFirstTopUp, isFirstTopUp);
            }
            catch (Exception ex)
            {
                // A failed write is only logged under the tag "PersistData", and the caller gets
                // no exception or return value that reports it. The logger is resolved at the
                // moment of failure, so IAppLogger must be registered in the container before any
                // setter can fail.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }


        #endregion


        #region IsFirstTimeAppOpen

        public bool GetIsFirstAppOpen()  {
            // Also defaults to true. LogOutUser does not restore this key, so it reads true again
            // after a logout.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.IsFirstAppOpen, true);
        }

        public void SetIsFirstAppOpen(bool isFirstTime) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.IsFirstAppOpen, isFirstTime);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }


        #endregion


        #region IsPinSet


        public bool GetIsPinSet()
        {
            // Defaults to false. LogOutUser clears this flag but keeps the PIN data, so after a
            // logout GetIsPinSet returns false while GetPinData can still return the old value.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.IsPInSet, false);
        }

        public void SetIsPinSet(bool isPinSet)
        {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.IsPInSet, isPinSet);
            }
            catch (Exception ex)
            { 
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }

        #endregion

        #region IsUserLogin
        public bool GetIsUserLogin()  {
            // Defaults to false, so both a fresh install and a logged-out user read as not logged
            // in.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.IsUserLoggedIn, false);
        }

        public void SetIsUserLogin(bool islogin) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.IsUserLoggedIn, islogin);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }
        #endregion

        #region DeviceID

        public string GetDeviceId() {
            // Returns null until SetDeviceId has stored a value.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.DeviceId, null);
        }

        public void SetDeviceId(string deviceId) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.DeviceId, deviceId);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }
        #endregion

        #region AccessToken

        public string GetAccessToken()  {
            // Returns the stored string including the "Bearer " prefix that SetAccessToken added,
            // or null if nothing was stored.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.AccessToken, null);
        }

        public void SetAccessToken(string accessToken) {
            try
            {
                // Prepends "Bearer " before storing. For example, "abc" is saved as "Bearer abc",
                // and a null argument concatenates to "Bearer ", so once this setter has run the
                // key never holds null.
                Preferences.Set(AppConstants.SecureStorageKeys.AccessToken, "Bearer " + accessToken);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }
        #endregion

        #region UserData

        public string GetUserData() {
            // Returns null if nothing was stored or after LogOutUser has cleared the key.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.UserData, null);
        }

        public void SetUserData(string userData) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.UserData, userData);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }
        #endregion

        #region  UserEmail


        public string GetUserEmail()  {
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.UserEmail,  null) ;
        }

        public void SetUserEmail(string email) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.UserEmail, email);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }
        #endregion


        #region Logout

        /// <summary>
        /// The three values to keep must be read before Preferences.Clear runs; read afterwards,
        /// the getters would return their null defaults.
        /// </summary>
        public void LogOutUser() {
            try
            {
				var pinData = GetPinData();

				var deviceId = GetDeviceId();

				var devicetoken = GetDeviceToken();

				// Clear removes every other key in the default store: tokens, user data, email,
				// PIN flag and attempt counters, Touch ID opt-in, profile image and the one-time
				// flags. All of these then read back as their getters' defaults.
				Preferences.Clear();

				// Each setter has its own try/catch, so a failed restore is logged and the
				// remaining restores still run. An exception from a getter or from Clear lands in
				// the outer catch and skips every restore.
				SetPinData(pinData);
				SetDeviceId(deviceId);
				SetDeviceToken(devicetoken);
			}
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }

        #endregion

        #region PinAttempt

        public int GetPinAttempt() {

            // Returns zero when no attempt has been recorded, including after LogOutUser has
            // cleared the key.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.PinAttempted, 0);
        }

        public void SetPinAttempt(int PinAttempted)  
        {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.PinAttempted, PinAttempted);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }
        #endregion

        #region LastPinAttempt

        public DateTime GetLastPinAttempt() 
        {
            // Returns DateTime.MinValue when no attempt has been stored, for example on a fresh
            // install or after LogOutUser.
            return  Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.LastPinAttempted, DateTime.MinValue);
        }

        public void SetLastPinAttempt(DateTime lastAttempted) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.LastPinAttempted, lastAttempted);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }

        #endregion

        #region PinData

        public string GetPinData() 
        {
            // The PIN data is stored under the AppPinList key and survives LogOutUser, which reads
            // it before Clear and writes it back afterwards.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.AppPinList, null);
        }

        public void SetPinData(string pinData) 
        {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.AppPinList, pinData);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }

        #endregion

        #region RefreshToken
        public string GetRefreshToken() {
            // Returns null when the key is absent. Unlike SetAccessToken, SetRefreshToken stores
            // its value unchanged.
            return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.RefreshToken, null);
        }

        public void SetRefreshToken(string RefreshToken) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.RefreshToken, RefreshToken);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }
        #endregion

		#region TouchIDLogin

		public bool GetTouchIDLogin()
		{
			// Touch ID login is off by default, and LogOutUser's Clear switches it off again.
			return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.TouchIDEnable, false);
		}

		public void SetTouchIDLogin(bool touchId)
		{
			try
			{
				Preferences.Set(AppConstants.SecureStorageKeys.TouchIDEnable, touchId);
			}
			catch (Exception ex)
			{
				Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
			}
		}
		#endregion

		#region DeviceToken

		public string GetDeviceToken()
		{
			// Preserved across LogOutUser together with the device ID and the PIN data.
			return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.device_token, null);
		}

		public void SetDeviceToken(string Devicetoken)
		{
			try
			{
				Preferences.Set(AppConstants.SecureStorageKeys.device_token, Devicetoken);
			}
			catch (Exception ex)
			{
				Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
			}
		}
		#endregion


		#region ProfileImage

		public string GetProfileImage()
		{
			// Returns null when no profile image string has been stored.
			return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.ProfileImage, null);
		}

		public void SetProfileImage(string ProfileImage)
		{
			try
			{
				Preferences.Set(AppConstants.SecureStorageKeys.ProfileImage, ProfileImage);
			}
			catch (Exception ex)
			{
				Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
			}
		}
		#endregion

		#region Show Tweet Guide

		public bool GetShowTweetGuide()
		{
			// Reads true until false has been stored; LogOutUser removes the key, so it reads true
			// again afterwards.
			return Xamarin.Essentials.Preferences.Get (AppConstants.SecureStorageKeys.ShowTweetGuide, true);
		}

		public void SetShowTweetGuide(bool isShowPopup) {
            try
            {
                Preferences.Set(AppConstants.SecureStorageKeys.ShowTweetGuide, isShowPopup);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
            }
        }

		#endregion


		#region RateUsData


		public string GetRateUsData() {
			// Returns null until SetRateUsData stores a value, and again after LogOutUser.
			return Xamarin.Essentials.Preferences.Get(AppConstants.SecureStorageKeys.RateUsData, null);
		}

		public void SetRateUsData(string rateUsData) {
			try {
				
				Preferences.Set(AppConstants.SecureStorageKeys.RateUsData, rateUsData);
			} catch (Exception ex) {
				
				Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PersistData", ex);
			}
		}
		#endregion
	}
}
