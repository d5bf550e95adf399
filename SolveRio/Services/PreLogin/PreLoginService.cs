/*
 * Asks the backend to verify the JWT with a bodiless POST, returning null on any exception.
 */
using MvvmCross;
using RestSharp.Portable;
using System;
using System.Threading.Tasks;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Services.Base;
using SolveRio.Utility;

namespace SolveRio.Services.PreLogin
{
    public static class PreLoginService
    {
        public static async Task<BaseResponse> ProcessToVerifyJWT()
        {
            try
            {
                RestRequest request = new RestRequest(AppConstants.RestApi.VerifyJWT);
                // Equals is case-sensitive, so the one-second pause before the POST happens only
                // when the platform string is exactly "ios"; other platforms post at once.
                if (AppUtility.GetDeviceType().Equals("ios"))
                {
                    await Task.Delay(1000);
                }
                return await BaseWebService.ExecutePost<BaseResponse>(request, true);
               
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(PreLoginService).Name, ex);
                return null;
            }
        }
    }
}
