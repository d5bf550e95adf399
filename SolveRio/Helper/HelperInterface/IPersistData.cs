/*
 * Lists the values the app keeps on the device between runs: login state and tokens, user data,
 * PIN state and attempt tracking, the biometric opt-in, the device identifiers and one-time flags.
 * Each is a getter/setter pair, plus LogOutUser.
 */
using SolveRio.Models;
using System;

namespace SolveRio.Helper.HelperInterface
{
    public interface IPersistData
    {
        /// <summary>
        /// In PersistData this clears every stored value except the PIN data, the device ID and the
        /// device token.
        /// </summary>
        void LogOutUser();

        bool GetIsUserLogin();
        void SetIsUserLogin(bool islogin);

        string GetUserEmail();
        void SetUserEmail(string email);

        string GetDeviceId();
        void SetDeviceId(string deviceId);

        /// <summary>
        /// PersistData's SetAccessToken stores the value with a "Bearer " prefix, so GetAccessToken
        /// returns the prefixed form rather than the raw token.
        /// </summary>
        string GetAccessToken();
        void SetAccessToken(string accessToken);
        string GetRefreshToken();
        void SetRefreshToken(string token);

        string GetUserData();
        void SetUserData(string userData);

        bool GetIsPinSet();
        void SetIsPinSet(bool ispinSet);

        int GetPinAttempt();
        void SetPinAttempt(int pinAttempt);

        DateTime GetLastPinAttempt();
        void SetLastPinAttempt(DateTime lastAttempted);

        string GetPinData();
        void SetPinData(string pinData);

        bool GetTouchIDLogin();
        void SetTouchIDLogin(bool touchId);


        string GetDeviceToken();
        void SetDeviceToken(string Devicetoken);


        string GetProfileImage();
        void SetProfileImage(string ProfileImage);

        bool GetShowTweetGuide();
        void SetShowTweetGuide(bool isShow);

		bool GetIsFirstAppOpen();
		void SetIsFirstAppOpen(bool firstTime);

		bool GetIsFirstTopUp();
		void SetIsFirstTopUp(bool firstTopUp);

		string GetRateUsData();
		void SetRateUsData(string rateUsData);


	}
}
