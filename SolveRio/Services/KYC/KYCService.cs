/*
 * Posts the two KYC calls to the REST backend through BaseWebService: a submission carrying the
 * caller's prepared request, and a web KYC request that sends only the device platform. Both pass
 * true as the second argument, log any exception under the "KYCService" tag and return null.
 * Callers therefore get null both for thrown failures and for whatever null BaseWebService itself
 * returns.
 */
using MvvmCross;
using RestSharp.Portable;
using System;
using System.Threading.Tasks;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Dashboard;
using SolveRio.Models.ApiRequest.KYC;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.KYC;
using SolveRio.Services.Base;
using SolveRio.Utility;

namespace SolveRio.Services.KYC
{
    public class KYCService
    {
        public static async Task<BaseResponse> ProcessToSubmitKYC(KYCSubmitRequest kycRequest)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.SubmitKYC);
                request.AddJsonBody(kycRequest);
                return await BaseWebService.ExecutePost<BaseResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("KYCService", ex);
                return null;
            }
        }

        public static async Task<WebKYCResponse> ProcessToWebKYC()
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.WebKYC);
                // The body holds nothing but the platform string from AppUtility.GetDeviceType.
                var body = new WebKYCStatus
                {
                    Platform = AppUtility.GetDeviceType()
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<WebKYCResponse>(request, true);

            }
            catch(Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("KYCService", ex);
                return null;
            }
        }
    }
}
