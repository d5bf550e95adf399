/*
 * Wraps the fund and payment endpoints: reading the fund summary, paging and deleting pending
 * tweets, and creating or starting payments. Every method builds a RestRequest for one
 * AppConstants route, attaches query parameters or a JSON body, and hands it to the matching
 * BaseWebService verb. Any exception is logged under the class name and turned into a null result,
 * so callers must treat null as failure.
 */
using MvvmCross;
using RestSharp.Portable;
using System;
using System.Threading.Tasks;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.MangeAmount;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.MangeAmount;
using SolveRio.Services.Base;
using SolveRio.Utility;

namespace SolveRio.Services.MangeAmount
{
    public class FundService
    {
        public static async Task<FundSummaryResponse> ProcessToGetFundSummary(double EnteredAmount)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.FundSummary);
                // Only a positive amount is sent. With 0 or a negative value, req_amount is
                // omitted and the summary is requested without an amount, while 250 yields
                // req_amount=250.
                if (EnteredAmount > 0)
                {
                    request.AddQueryParameter("req_amount", EnteredAmount);
                }
                return await BaseWebService.ExecuteGet<FundSummaryResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(FundService).Name, ex);
                return null;
            }
        }
        public static async Task<PendingTweetResponse> ProcessToGetPendingTweet(int PageNum)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.PendingTweet);
                // The page number is always sent and is passed through as given, including 0 or
                // negative values.
                request.AddQueryParameter("page", PageNum);
                return await BaseWebService.ExecuteGet<PendingTweetResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(FundService).Name, ex);
                return null;
            }
        }

        public static async Task<BaseResponse> ProcessToDeleteAllTweet()
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.DeleteAllTweet);
                // No body or parameter is sent, so the route alone decides which tweets this call
                // removes.
                return await BaseWebService.ExecuteDelete<BaseResponse>(request, true, false);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(FundService).Name, ex);
                return null;
            }
        }

        public static async Task<BaseResponse> ProcessToDeleteTweet(int tweetId)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.DeleteTweet);
                // The id travels in a JSON body on the DELETE request, under the tweet_id field of
                // DeleteTweetRequest.
                var body = new DeleteTweetRequest { tweet_id = tweetId};
                request.AddJsonBody(body);
                return await BaseWebService.ExecuteDelete<BaseResponse>(request, true, false);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(FundService).Name, ex);
                return null;
            }
        }

        public static async Task<PaymentURLResponse> ProcessToGeneratePaymentURL(long amount,long PendingAmount,int tweetCount, string currency, bool isFromInstantPayment)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.CreatePaymentURL);
                // Maps the arguments onto PaymentURLRequest: amount becomes TotalAmountDue,
                // PendingAmount becomes TotalPendingAmount, tweetCount becomes TotalPendingTweets,
                // currency becomes CurrencyCode and isFromInstantPayment becomes InstantPayin. The
                // amounts are longs, so any fractional value must be converted before the call.
                var body = new PaymentURLRequest
                {
                    TotalAmountDue = amount,
                    TotalPendingAmount= PendingAmount,
                    TotalPendingTweets=tweetCount,
                    CurrencyCode= currency,
                    InstantPayin=isFromInstantPayment,
                };
                request.AddJsonBody(body);
                return await BaseWebService.ExecutePost<PaymentURLResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(FundService).Name, ex);
                return null;
            }
        }

        public static async Task<PaymentURLResponse> ProcessToInitiatePayment(InitiatePaymentRequest requestValue)
        {
            try
            {
                // Posts the caller's prepared request as is and reads the reply as the same
                // PaymentURLResponse that ProcessToGeneratePaymentURL returns.
                var request = new RestRequest(AppConstants.RestApi.InitiatePayment);              
                request.AddJsonBody(requestValue);
                return await BaseWebService.ExecutePost<PaymentURLResponse>(request, true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(FundService).Name, ex);
                return null;
            }
        }
    }
}
