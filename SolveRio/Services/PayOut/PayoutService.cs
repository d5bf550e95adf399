/*
 * Wraps the payout endpoints: the payout summary, checking a Skrill recipient email, making the
 * payout, checking an IBAN and reading the locked payout breakdown. Every call goes through
 * BaseWebService with true as the second argument. Every exception is logged under the
 * "PayoutService" tag and returned as null.
 */
using MvvmCross;
using RestSharp.Portable;
using System;
using System.Threading.Tasks;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Payout;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.Payout;
using SolveRio.Services.Base;
using SolveRio.Utility;

namespace SolveRio.Services.PayOut
{
    public class PayoutService
    {
        public static async Task<PayoutSummaryResponse> ProcessToGetPayoutSummary(object requestData)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.PayoutSummary);
                // Unlike the other methods here, the body is attached with AddBody instead of
                // AddJsonBody, so its encoding is left to the request's serializer settings.
                request.AddBody(requestData);
                return await BaseWebService.ExecutePost<PayoutSummaryResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutService", ex);
                return null;
            }
        }

        public static async Task<CheckSkrillEmailResponse> CheckSkrillEmail(string Email)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.CheckSkrillEmail);
                // Only the recipient email goes in the body, under the recipient_email field.
                var body = new CheckSkrillEmailRequest
                {
                    recipient_email = Email
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<CheckSkrillEmailResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutService", ex);
                return null;
            }
        }

        public static async Task<BaseResponse> MakePayoutPayment(object requestData)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.PayoutPayment);
                // requestData is an untyped object serialized as JSON, so its shape must match
                // what the payout endpoint expects; nothing here checks it.
                request.AddJsonBody(requestData);
                return await BaseWebService.ExecutePost<BaseResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutService", ex);
                return null;
            }
        }

        public static async Task<CheckIBANResponse> CheckIBAN(string IBANnumber)
        {
            try
            {
                // The IBAN is appended to the CheckIBAN route as is, with no separator added, so
                // that constant must end where the IBAN should begin. Nothing is sent in a body.
                var request = new RestRequest(AppConstants.RestApi.CheckIBAN+IBANnumber);
                return await BaseWebService.ExecuteGet<CheckIBANResponse>(request,true);                
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutService", ex);
                return null;
            }
        }
        public static async Task<PayOutDetaiilsBreakDownResponce> ProcessToGetPayOutDetailsBreakDown()
        {
            try
            {

                // Takes no input and sends a plain GET to the locked payout breakdown route.
                var request = new RestRequest(AppConstants.RestApi.LockedPayoutBreakdown);
                return await BaseWebService.ExecuteGet<PayOutDetaiilsBreakDownResponce>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("PayoutService", ex);
                return null;
            }
        }
    }
}
