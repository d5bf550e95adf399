/*
 * Wraps dashboard-related REST endpoints as static calls: dashboard counts, profile, KYC status,
 * currency and demo-mode changes, tweet amount, logout and paged transaction history. Each method
 * builds a RestRequest for a path taken from AppConstants.RestApi. It then attaches either a JSON
 * body or page and limit query parameters, and leaves sending and deserialization to
 * BaseWebService. No state is kept between calls. Every method catches any exception, logs it
 * under the class name and returns null, so a null result means the call did not complete.
 */
using System.Threading.Tasks;
using RestSharp.Portable;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Dashboard;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.Dashboard;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Base;
using SolveRio.Utility;
using MvvmCross;

namespace SolveRio.Services.Dashboard
{
    public class DashboardService
    {
        /// <summary>
        /// Sends a parameterless GET for the dashboard counts and passes the same true flag that
        /// the other GETs here use.
        /// </summary>
        public static async Task<DashboardResponse> ProcessToGetDashboardData()
        {
            try
            {
                return await BaseWebService.ExecuteGet<DashboardResponse>(new RestRequest(AppConstants.RestApi.DashboardCount), true);
            }
            catch (System.Exception ex)
            {
                // typeof(DashboardService).Name produces the tag "DashboardService", which matches
                // the literal tag that CommonService uses.
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<BaseResponse> ProcessToSetTweetAmount(double amount)
        {
            try
            {
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.SetTweetAmount);
                restRequest.AddJsonBody(new SetTweetAmountRequest { amount = amount });
                // The response is deserialized as DashboardResponse but returned as BaseResponse.
                // Callers therefore see only the base members unless they cast.
                return await BaseWebService.ExecutePost<DashboardResponse>(restRequest, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<BaseResponse> ProcessToLogOut()
        {
            try
            {
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.Logout);
                // The device token is read from IPersistData at call time and sent in the logout
                // body. Because the resolve happens inside the try, a failure there also yields
                // null.
                restRequest.AddJsonBody(new LogoutRequest { Devicetoken = Mvx.IoCProvider.Resolve<IPersistData>().GetDeviceToken() });
                return await BaseWebService.ExecutePost<DashboardResponse>(restRequest, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<UserTransactionResponse> ProcessToGetUserHistory(int PageNum, int Limit)
        {
            try
            {
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.UserTransaction);
                // PageNum and Limit go through unchecked as page and limit query parameters. No
                // page numbering base or upper bound is enforced here.
                restRequest.AddQueryParameter("page", PageNum);
                restRequest.AddQueryParameter("limit", Limit);
                return await BaseWebService.ExecuteGet<UserTransactionResponse>(restRequest, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<UserTransactionResponse> ProcessToGetUserHistoryPayout(int PageNum, int Limit)
        {
            try
            {
                // Uses the same paging as ProcessToGetUserHistory, but against the payout
                // endpoint.
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.UserTransactionPayout);
                restRequest.AddQueryParameter("page", PageNum);
                restRequest.AddQueryParameter("limit", Limit);
                return await BaseWebService.ExecuteGet<UserTransactionResponse>(restRequest, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<UserTransactionResponse> ProcessToGetUserHistoryPayin(int PageNum, int Limit)
        {
            try
            {
                // Uses the same paging as ProcessToGetUserHistory, but against the pay-in
                // endpoint.
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.UserTransactionPayin);
                restRequest.AddQueryParameter("page", PageNum);
                restRequest.AddQueryParameter("limit", Limit);
                return await BaseWebService.ExecuteGet<UserTransactionResponse>(restRequest, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<ProfileResponse> ProcessToGetProfileData()
        {
            try
            {
                return await BaseWebService.ExecuteGet<ProfileResponse>(new RestRequest(AppConstants.RestApi.ProfileData), true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<ChangeCurrencyResponse> ProcessToChangeCurrency(ChangeCurrencyRequest curencyRequest)
        {
            try
            {
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.ChangeCurrency);
                // The caller's request object is serialized as-is into the JSON body of a PUT,
                // with no field checks here.
                restRequest.AddJsonBody(curencyRequest);
                return await BaseWebService.ExecutePut<ChangeCurrencyResponse>(restRequest, true, false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        /// <summary>
        /// Folds the three single-purpose history methods into one call: Type 0 lists all
        /// transactions, 1 lists pay-ins and 2 lists payouts. For example, Type 1, page 3, limit 20
        /// requests the pay-in path with page=3 and limit=20.
        /// </summary>
        public static async Task<UserTransactionResponse> ProcessToGetUserHistoryAll(int PageNum, int Limit, int Type)
        {
            try
            {
                string Url = string.Empty;
                // Any Type other than 0, 1 or 2 leaves Url as the empty string. The request is
                // then built with an empty resource path instead of being rejected here.
                if (Type == 0)
                    Url = AppConstants.RestApi.UserTransaction;
                else if (Type == 1)
                    Url = AppConstants.RestApi.UserTransactionPayin;
                else if (Type == 2)
                    Url = AppConstants.RestApi.UserTransactionPayout;

                RestRequest restRequest = new RestRequest(Url);
                restRequest.AddQueryParameter("page", PageNum);
                restRequest.AddQueryParameter("limit", Limit);
                return await BaseWebService.ExecuteGet<UserTransactionResponse>(restRequest, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<KYCStatusResponse> ProcessToGetKYCStatus()
        {
            try
            {
                return await BaseWebService.ExecuteGet<KYCStatusResponse>(new RestRequest(AppConstants.RestApi.KYCStatus), true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<BaseResponse> ProcessToSetDemoMode(bool demoMode)
        {
            try
            {
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.SetDemoMode);
                // The flag is wrapped in DemoModeRequest and sent by PUT, with the same extra
                // flags that the currency change passes.
                restRequest.AddJsonBody(new DemoModeRequest { DemoMode = demoMode });
                return await BaseWebService.ExecutePut<BaseResponse>(restRequest, true, false);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
        public static async Task<UserTransactionResponse> ProcessToGetBankPayin(int PageNum, int Limit)
        {
            try
            {
                RestRequest restRequest = new RestRequest(AppConstants.RestApi.UserTransactionPayin);
                restRequest.AddQueryParameter("page", PageNum);
                restRequest.AddQueryParameter("limit", Limit);
                // Targets the same pay-in endpoint as ProcessToGetUserHistoryPayin and adds a
                // fixed method query parameter. For example, page 2 and limit 10 send page=2,
                // limit=10 and method=BTFR.
                restRequest.AddQueryParameter("method", "BTFR");
                return await BaseWebService.ExecuteGet<UserTransactionResponse>(restRequest, true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(DashboardService).Name, ex);
                return null;
            }
        }
    }
}
