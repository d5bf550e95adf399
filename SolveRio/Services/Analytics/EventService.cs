/*
 * Static calls that post an event (a name and an optional payment code) and fetch the event list
 * through BaseWebService. Any exception is logged through the IAppLogger resolved from the Mvx IoC
 * container, and the method then returns null. Callers must therefore handle a null result as a
 * failed call.
 */
using System;
using MvvmCross;
using RestSharp.Portable;
using System.Threading.Tasks;
using SolveRio.Utility;
using SolveRio.Services.Base;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.Analytics;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.Analytics;
namespace SolveRio.Services.Analytics
{
	public class EventService
	{
		public static async Task<BaseResponse> ProcessToSetEvent(string evenName,string paymentcode = null )
		{
			try
			{
                var request = new RestRequest(AppConstants.RestApi.SetEventList);
				request.AddJsonBody(new SetEventRequest()
				{
					name = evenName,
                    code = paymentcode
				});
                return await BaseWebService.ExecutePost<BaseResponse>(request,true);
			}
			catch (Exception ex)
			{
				Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(EventService), ex);
			}
			// Reached only after an exception was logged.
			return null;
		}

		public static async Task<EventListResponse> ProcessToGetEventList()
		{
			try
			{
				var request = new RestRequest(AppConstants.RestApi.GetEventList);
				return await BaseWebService.ExecuteGet<EventListResponse>(request,true);
			}
			catch (Exception ex)
			{
				Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(EventService), ex);
			}
			return null;
		}
	}
}
