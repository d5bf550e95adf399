/*
 * Reads the country list and sends profile and address updates. The two update methods PUT a JSON
 * body and act on the reply themselves: a non-success code raises an alert with the server's
 * message and yields null. Callers therefore get a response only on success, and null for a
 * failure code, a null reply or an exception.
 */
using Acr.UserDialogs;
using MvvmCross;
using RestSharp.Portable;
using System;
using System.Threading.Tasks;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiRequest.PersonalDetail;
using SolveRio.Models.ApiResponse.PersonalDetails;
using SolveRio.Properties;
using SolveRio.Services.Base;
using SolveRio.Utility;

namespace SolveRio.Services.PersonalDetails
{
    public class PersonalDetailService
    {
        public static async Task<CountryListResponse> ProcessToGetCountryList()
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.CountryList);
                return await BaseWebService.ExecuteGet<CountryListResponse>(request,true);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(PersonalDetailService).Name, ex);
                return null;
            }
        }

        public static async Task<UpdateProfileResponse> ProcessToUpdateProfile(UpdateProfileRequest updateProfileRequest)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.UpdateProfile);
                request.AddJsonBody(updateProfileRequest);
                var response = await BaseWebService.ExecutePut<UpdateProfileResponse>(request, true, false);
                // A null reply skips the code check and is returned as null below. A reply whose
                // Code differs from AppConstants.SuccessCode shows its Message in an OK alert and
                // is dropped, so a caller that also alerts on null would show a second dialog.
                if (response != null)
                {
                    if (response.Code == AppConstants.SuccessCode)
                    {
                        return response;
                    }
                    UserDialogs.Instance.Alert(response.Message, null, AppResources.Lbl_OK);
                    return null;
                }
                return response;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(PersonalDetailService).Name, ex);
                return null;
            }
        }

        public static async Task<UpdateProfileResponse> ProcessToUpdateAddress(UpdateAddressRequest updateAddressRequest)
        {
            try
            {
                var request = new RestRequest(AppConstants.RestApi.UpdateAddress);
                request.AddJsonBody(updateAddressRequest);
                // Uses the same UpdateProfileResponse type and the same success check as
                // ProcessToUpdateProfile, only against the address route.
                var response = await BaseWebService.ExecutePut<UpdateProfileResponse>(request, true, false);
               
                if (response != null)
                {
                    if (response.Code == AppConstants.SuccessCode)
                    {
                        return response;
                    }
                    UserDialogs.Instance.Alert(response.Message, null, AppResources.Lbl_OK);
                    return null;
                }
                // Reached only when the reply was null.
                return response;
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(typeof(PersonalDetailService).Name, ex);
                return null;
            }
        }
    }
}
