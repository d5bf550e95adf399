/*
 * Chooses the first screen after the splash. A user not marked as logged in, a null JWT check
 * result or any exception leads to the tutorial. For a logged-in user,
 * PreLoginService.ProcessToVerifyJWT returns a code that routes to the tutorial, to PIN creation,
 * or, for any other code except unauthorised, to PIN verification if a stored PIN entry matches
 * CurrentUser.Id and to PIN creation if none does.
 */
using System;
using System.Linq;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.PinData;
using SolveRio.Services.PreLogin;
using SolveRio.Utility;
using SolveRio.ViewModels.Passcode;
using SolveRio.ViewModels.Tutorial;

namespace SolveRio.ViewModels.Splash
{
    public class SplashViewModel: BaseViewModel
    {
        private ICommand _navigateToLoginCommand;

        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public ICommand NavigateToLoginCommand => _navigateToLoginCommand = _navigateToLoginCommand ?? new MvxCommand(ProcessForLogin);

        /// <summary>
        /// Declared public async void, so callers cannot await it; the navigation inside may finish
        /// after the call returns.
        /// </summary>
        public async void ProcessForLogin()
        {
            try
            {
                if (Mvx.IoCProvider.Resolve<IPersistData>().GetIsUserLogin())
                {
                    BaseResponse response = await PreLoginService.ProcessToVerifyJWT();

                    if (response != null)
                    {
                        if (response.Code == AppConstants.VerifyEmailCode)
                        {
                            await NavigationService.Navigate<TutorialViewModel>();
                        }
                        else if (response.Code == AppConstants.SetPassCode)
                        {
                            await NavigationService.Navigate<CreatePinViewModel>();
                        }
                        else if (response.Code == AppConstants.AcceessFailed)
                        {
                            await NavigationService.Navigate<TutorialViewModel>();
                        }
                        else if (response.Code != AppConstants.UnAuthorisedCode)
                        {
                            // A saved PIN for the current user's Id means verification. For
                            // example, with stored entries for Ids 3 and 7 and a CurrentUser.Id of
                            // 7, the user goes to VerifyPinViewModel.
                            if (UsersPinList != null && UsersPinList.Any(a => a.UserID == CurrentUser.Id))
                                await NavigationService.Navigate<VerifyPinViewModel>();
                            else
                                await NavigationService.Navigate<CreatePinViewModel>();
                        }
                    }
                    else
                    {
                        await NavigationService.Navigate<TutorialViewModel>();
                    }
                }
                else
                {
                    await NavigationService.Navigate<TutorialViewModel>();
                }
            }
            catch (Exception)
            {
                await NavigationService.Navigate<TutorialViewModel>();
            }
        }


    }
}
