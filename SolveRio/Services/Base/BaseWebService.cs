/*
 * Wraps the app's HTTP calls to its backend API. GET, POST, PUT and DELETE share one RestSharp
 * client that the static constructor builds, and multipart uploads use a fresh HttpClient for each
 * call. Each verb method sets the HTTP method and an app-version header, and adds an Authorization
 * header when the caller asks for one and a stored access token exists. It then checks
 * connectivity, sends the request and switches on the HTTP status. On a 200 the body is first read
 * as a base response. If that carries the unauthorised code, RenewToken posts the stored refresh
 * token, the new tokens are saved, the request's headers are stripped and the same method runs
 * again on the same request object. Failures show as dialogs, and the caller gets default, which
 * is null for the class-constrained methods.
 */
namespace SolveRio.Services.Base
{
    /// <summary>
    /// All state lives in static fields, so every caller in the app shares the same client, base
    /// URL and version header.
    /// </summary>
    public static class BaseWebService
    {
        /// <summary>
        /// T needs only a parameterless constructor, so it may be a value type. The caller gets
        /// default(T) when offline, on any non-200 status and on any exception. Unlike the other
        /// verb methods, the offline case returns early, before the try block.
        /// </summary>
        public static async System.Threading.Tasks.Task<T> ExecuteGet<T>(RestSharp.Portable.RestRequest request, bool isTokenToBeSent) where T : new()
        {
            request.Method = RestSharp.Portable.Method.GET;
            // The value is the AppVersion string built below. For example, version 1.2 and build 5
            // give "TW-v1.2.5".
            request.AddParameter("X-App-Ver", AppVersion, RestSharp.Portable.ParameterType.HttpHeader);
            request.AddParameter("Content-Type", "application/json", RestSharp.Portable.ParameterType.HttpHeader);
            // The token store is read twice, once for the check and once for the value. If
            // isTokenToBeSent is true but no token is stored, the request goes out without an
            // Authorization header.
            if (isTokenToBeSent && !string.IsNullOrEmpty(MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken()))
            {
                request.AddParameter(SolveRio.Utility.AppConstants.RestRequestsKeys.Authorization, MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken(), RestSharp.Portable.ParameterType.HttpHeader);
            }
            // When offline the request is never sent, but the headers just added stay on the
            // request object.
            if (!SolveRio.Utility.AppUtility.IsConnectedToInternet())
            {
                // The alert uses the resource strings for its message and OK button and has no
                // title.
                Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Lbl_NoInternet, null, SolveRio.Properties.AppResources.Lbl_OK);
                // Reached only when offline. Every other early exit in this method happens inside
                // the try block.
                return default;
            }
            try
            {
                // The request is logged before it is sent, with the Authorization value masked by
                // PrintRequest.
                PrintRequest(request);
                // The static constructor sets IgnoreResponseStatusCode, so error statuses come
                // back here as a response to switch on instead of being thrown.
                RestSharp.Portable.IRestResponse response =
                    await _restClient.Execute(request);
                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.OK:

                        // With NullValueHandling.Ignore, JSON nulls are skipped, so model
                        // properties keep whatever values their constructors set.
                        var settings = new Newtonsoft.Json.JsonSerializerSettings
                        {
                            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                        };

                        // The raw body is logged before it is parsed, so a body that fails to
                        // parse is still in the log.
                        PrintResponce(response.Content);

                        // The body is parsed as it came, here and for T below, as on the POST, PUT
                        // and DELETE paths.
                        var baseResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SolveRio.Models.ApiResponse.Base.BaseResponse>(response.Content, settings);
                        // This checks a code inside the body, not the HTTP status, so an HTTP 200
                        // can still mean an expired session. An empty body deserializes to null,
                        // and then this access throws into the general catch below.
                        if (baseResponse.Code == SolveRio.Utility.AppConstants.UnAuthorisedCode)
                        {
                            // RenewToken returns null when offline, on most failure statuses and
                            // on exceptions, and it shows its own alert in those cases.
                            var result = await RenewToken();
                            if (result != null)
                            {
                                // Both tokens are saved only when the renewal gives a non-empty
                                // access token. The refresh token is saved as it came back.
                                if (!string.IsNullOrEmpty(result.Data?.AccessToken))
                                {
                                    MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetAccessToken(result.Data.AccessToken);
                                    MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetRefreshToken(result.Data.RefreshToken);

                                    // Only header parameters are removed and the rest of the
                                    // request is kept. The recursive call then adds X-App-Ver,
                                    // Content-Type and the new Authorization header again.
                                    RemoveHeaders(request);
                                    // The retry's result is returned directly, and nothing from
                                    // the first response is used.
                                    return await ExecuteGet<T>(request, isTokenToBeSent);
                                }
                            }
                            // Reached when renewal gave nothing usable. The dialog appears only
                            // while the user is flagged as logged in, and on this GET path the
                            // flag is cleared only when the user taps OK.
                            if (MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetIsUserLogin())
                            {
                                Acr.UserDialogs.UserDialogs.Instance.Alert(new Acr.UserDialogs.AlertConfig
                                {
                                    Message = "Your session expired, please re-login",
                                    OkText = SolveRio.Properties.AppResources.Lbl_OK,
                                    OnAction = () =>
                                    {
                                        MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetIsUserLogin(false);
                                        // A LoginMessage wrapping a new BaseViewModel is published
                                        // on the MvvmCross messenger, and subscribers elsewhere
                                        // handle it.
                                        MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SolveRio.Message.LoginMessage(new SolveRio.ViewModels.BaseViewModel()));
                                    }
                                });
                            }
                        }
                        else if (baseResponse.Code == 404)
                        {
                            Acr.UserDialogs.UserDialogs.Instance.Alert(new Acr.UserDialogs.AlertConfig
                            {
                                Message = baseResponse.Message,
                                OkText = SolveRio.Properties.AppResources.Lbl_OK,
                                OnAction = () =>
                                {
                                    MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SolveRio.Message.LoginMessage(new SolveRio.ViewModels.BaseViewModel()));
                                }
                            });
                        }

                        // When no retry happened, this runs after either branch above, so the
                        // caller still gets the body parsed as T even after an expiry or 404
                        // dialog.
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.Content, settings);

                    // The error cases below end in break, which leads to the final return of
                    // default after the switch.
                    case System.Net.HttpStatusCode.Unauthorized:
                        Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);
                        break;
                    case System.Net.HttpStatusCode.Gone:
                        Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);
                        break;
                    case System.Net.HttpStatusCode.BadRequest:
                        Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);

                        break;
                    case System.Net.HttpStatusCode.InternalServerError:
                        // For a 500 only the status description is shown, without the status code.
                        Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription, null, null);
                        break;
                    case System.Net.HttpStatusCode.RequestTimeout:
                        Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);
                        break;
                    // PaymentRequired, Forbidden, NotFound and any unlisted status return default
                    // silently.
                    case System.Net.HttpStatusCode.PaymentRequired:
                        break;
                    case System.Net.HttpStatusCode.Forbidden:
                        break;
                    case System.Net.HttpStatusCode.NotFound:
                        break;
                    default:
                        break;
                }
            }
            catch (System.Net.WebException webEx)
            {
                // The WebException catch has to come before the general one, because C# rejects a
                // catch clause that an earlier clause already covers.
                Acr.UserDialogs.UserDialogs.Instance.Alert(webEx.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
            }
            catch (System.Exception ex)
            {
                // Any exception here is reduced to its message in a dialog, and the caller gets
                // default.
                Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
            }




            // Reached after every break in the switch and after either catch.
            return default;
        }
        /// <summary>
        /// The old headers go, so a retry after a token renewal carries only the new token.
        /// </summary>
        private static void RemoveHeaders(RestSharp.Portable.RestRequest request)
        {
            // The matches are copied into a list first, so the loop can remove items from
            // Parameters without changing the sequence it is iterating. Parameters of other types,
            // such as the request body, stay on the request.
            foreach (var header in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(request.Parameters, p => p.Type == RestSharp.Portable.ParameterType.HttpHeader)))
                request.Parameters.Remove(header);
        }

        /// <summary>
        /// Posts the refresh request and returns the parsed LoginResponse on a 200 or 400. Every
        /// other outcome returns null, and the callers then fall through to their session-expired
        /// handling.
        /// </summary>
        private static async System.Threading.Tasks.Task<SolveRio.Models.ApiResponse.Registration.LoginResponse> RenewToken()
        {
            var restRequest = new RestSharp.Portable.RestRequest(SolveRio.Utility.AppConstants.RestApi.RenewToken);
            // The refresh token and the device id travel in the JSON body. No Authorization header
            // is added to this request.
            restRequest.AddJsonBody(new SolveRio.Models.ApiRequest.Token.RenewTokenRequest { Token = MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetRefreshToken(), Fingerprint = SolveRio.Utility.AppUtility.GetDeviceId() });
            restRequest.Method = RestSharp.Portable.Method.POST;
            restRequest.AddParameter("X-App-Ver", AppVersion, RestSharp.Portable.ParameterType.HttpHeader);
            restRequest.AddParameter("Content-Type", "application/json", RestSharp.Portable.ParameterType.HttpHeader);
            // Offline is handled in the else branch below, and the method then returns null.
            if (SolveRio.Utility.AppUtility.IsConnectedToInternet())
            {

                try
                {
                    // The log line shows the refresh request's headers, and its body is logged in
                    // full on a separate line.
                    PrintRequest(restRequest);
                    RestSharp.Portable.IRestResponse response =
                        await _restClient.Execute(restRequest);
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:

                            var settings = new Newtonsoft.Json.JsonSerializerSettings
                            {
                                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                            };

                            PrintResponce(response.Content);

                            // Callers go on only if Data carries a non-empty AccessToken.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<SolveRio.Models.ApiResponse.Registration.LoginResponse>(response.Content, settings);

                        case System.Net.HttpStatusCode.Unauthorized:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);
                            break;
                        case System.Net.HttpStatusCode.Gone:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);
                            break;
                        case System.Net.HttpStatusCode.BadRequest:
                            // A 400 body is parsed without the null-ignoring settings. Callers
                            // treat it as a failure unless its Data holds an access token.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<SolveRio.Models.ApiResponse.Registration.LoginResponse>(response.Content);
                        case System.Net.HttpStatusCode.InternalServerError:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription, null, null);
                            break;
                        case System.Net.HttpStatusCode.RequestTimeout:
                            // The message is the resource's timeout text followed by the status
                            // name.
                            Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Err_ServiceRequestTimeOut + " " + response.StatusCode, null, null);
                            break;
                        case System.Net.HttpStatusCode.PaymentRequired:
                            break;
                        case System.Net.HttpStatusCode.Forbidden:
                            break;
                        case System.Net.HttpStatusCode.NotFound:
                            // For a 404 the raw response body is shown as the alert text.
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.Content, null, SolveRio.Properties.AppResources.Lbl_OK);

                            break;
                        default:
                            break;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(webEx.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }
                catch (System.Exception ex)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }
            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Lbl_NoInternet, null, SolveRio.Properties.AppResources.Lbl_OK);
            }
            // Covers the offline case, statuses that only break, and caught exceptions.
            return null;
        }
        /// <summary>
        /// This follows the same flow as ExecuteGet, but T must be a class and the login flag is
        /// cleared before the alert.
        /// </summary>
        public static async System.Threading.Tasks.Task<T> ExecutePost<T>(RestSharp.Portable.RestRequest request, bool isTokenToBeSent) where T : class, new()
        {
            request.Method = RestSharp.Portable.Method.POST;
            request.AddParameter("X-App-Ver", AppVersion, RestSharp.Portable.ParameterType.HttpHeader);
            request.AddParameter("Content-Type", "application/json", RestSharp.Portable.ParameterType.HttpHeader);
            if (isTokenToBeSent && !string.IsNullOrEmpty(MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken()))
            {
                request.AddParameter(SolveRio.Utility.AppConstants.RestRequestsKeys.Authorization, MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken(), RestSharp.Portable.ParameterType.HttpHeader);
            }

            // Here the connectivity check wraps the whole send, and the offline alert is in the
            // else branch.
            if (SolveRio.Utility.AppUtility.IsConnectedToInternet())
            {

                try
                {
                    // The request is logged before it is sent, with the Authorization value masked
                    // by PrintRequest.
                    PrintRequest(request);

                    RestSharp.Portable.IRestResponse response =
                        await _restClient.Execute(request);
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:

                            var settings = new Newtonsoft.Json.JsonSerializerSettings
                            {
                                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                            };

                            PrintResponce(response.Content);

                            // Same body-level code check as on the GET path. A null parse result
                            // throws into the general catch.
                            var baseResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SolveRio.Models.ApiResponse.Base.BaseResponse>(response.Content, settings);

                            if (baseResponse.Code == SolveRio.Utility.AppConstants.UnAuthorisedCode)
                            {
                                var result = await RenewToken();
                                if (result != null)
                                {
                                    if (!string.IsNullOrEmpty(result.Data?.AccessToken))
                                    {
                                        MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetAccessToken(result.Data.AccessToken);
                                        MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetRefreshToken(result.Data.RefreshToken);
                                        // The JSON body parameter survives RemoveHeaders, so the
                                        // retry sends the same payload with the renewed token.
                                        RemoveHeaders(request);
                                        return await ExecutePost<T>(request, isTokenToBeSent);
                                    }
                                }
                                if (MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetIsUserLogin())
                                {
                                    // Because the flag is cleared before the dialog opens, another
                                    // call that meets an expired session meanwhile finds the flag
                                    // false and shows no second dialog.
                                    MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetIsUserLogin(false);
                                    Acr.UserDialogs.UserDialogs.Instance.Alert(new Acr.UserDialogs.AlertConfig
                                    {
                                        Message = "Your session expired, please re-login",
                                        OkText = SolveRio.Properties.AppResources.Lbl_OK,
                                        OnAction = () =>
                                        {
                                            MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetIsUserLogin(false);
                                            MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SolveRio.Message.LoginMessage(new SolveRio.ViewModels.BaseViewModel()));

                                        }
                                    });
                                }
                            }

                            // When no retry happened, the body is still parsed as T and returned,
                            // even after the expiry dialog.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.Content, settings);

                        case System.Net.HttpStatusCode.Unauthorized:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);
                            break;
                        case System.Net.HttpStatusCode.Gone:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription + " " + response.StatusCode, null, null);
                            break;
                        case System.Net.HttpStatusCode.BadRequest:
                            // A 400 body is parsed into T without the null-ignoring settings, so
                            // callers can read the server's error fields.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.Content);
                        case System.Net.HttpStatusCode.InternalServerError:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription, null, null);
                            break;
                        case System.Net.HttpStatusCode.RequestTimeout:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Err_ServiceRequestTimeOut + " " + response.StatusCode, null, null);
                            break;
                        case System.Net.HttpStatusCode.PaymentRequired:
                            break;
                        case System.Net.HttpStatusCode.Forbidden:
                            break;
                        case System.Net.HttpStatusCode.NotFound:
                            // For a 404 the raw body is shown as the alert text, and then default
                            // is returned.
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.Content, null, SolveRio.Properties.AppResources.Lbl_OK);

                            break;
                        default:
                            break;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(webEx.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }
                catch (System.Exception ex)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }




            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Lbl_NoInternet, null, SolveRio.Properties.AppResources.Lbl_OK);
            }

            // Reached after every break in the switch, after either catch and when offline.
            return default;
        }

        /// <summary>
        /// Unlike the other verb methods, this adds no Content-Type header. Its renewal trigger
        /// also accepts the AcceessFailed code as well as the unauthorised one.
        /// </summary>
        public static async System.Threading.Tasks.Task<T> ExecuteDelete<T>(RestSharp.Portable.RestRequest request, bool isTokenToBeSent, bool isTempTokenToBeSent = false) where T : class, new()
        {
            request.Method = RestSharp.Portable.Method.DELETE;
            request.AddParameter("X-App-Ver", AppVersion, RestSharp.Portable.ParameterType.HttpHeader);
            if (isTokenToBeSent && !string.IsNullOrEmpty(MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken()))
            {
                request.AddParameter(SolveRio.Utility.AppConstants.RestRequestsKeys.Authorization, MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken(), RestSharp.Portable.ParameterType.HttpHeader);
            }

            if (SolveRio.Utility.AppUtility.IsConnectedToInternet())
            {

                try
                {
                    // The request is logged before it is sent, with the Authorization value masked
                    // by PrintRequest.
                    PrintRequest(request);

                    RestSharp.Portable.IRestResponse response =
                        await _restClient.Execute(request);
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:

                            var settings = new Newtonsoft.Json.JsonSerializerSettings
                            {
                                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                            };

                            PrintResponce(response.Content);

                            var baseResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SolveRio.Models.ApiResponse.Base.BaseResponse>(response.Content, settings);

                            // Either code starts the same renew, save, strip and retry sequence.
                            if (baseResponse.Code == SolveRio.Utility.AppConstants.UnAuthorisedCode || baseResponse.Code == SolveRio.Utility.AppConstants.AcceessFailed)
                            {
                                var result = await RenewToken();
                                if (result != null)
                                {
                                    if (!string.IsNullOrEmpty(result.Data?.AccessToken))
                                    {
                                        MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetAccessToken(result.Data.AccessToken);
                                        MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetRefreshToken(result.Data.RefreshToken);
                                        RemoveHeaders(request);
                                        // The retry reuses the same request object, after
                                        // RemoveHeaders has dropped the old headers.
                                        return await ExecuteDelete<T>(request, isTokenToBeSent);
                                    }
                                }
                                if (MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetIsUserLogin())
                                {
                                    // The flag is cleared before the dialog, as on the POST path,
                                    // and cleared again in the OK action.
                                    MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetIsUserLogin(false);
                                    Acr.UserDialogs.UserDialogs.Instance.Alert(new Acr.UserDialogs.AlertConfig
                                    {
                                        Message = "Your session expired, please re-login",
                                        OkText = SolveRio.Properties.AppResources.Lbl_OK,
                                        OnAction = () =>
                                        {
                                            MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetIsUserLogin(false);
                                            MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SolveRio.Message.LoginMessage(new SolveRio.ViewModels.BaseViewModel()));
                                        }
                                    });
                                }
                            }

                            // When no retry happened, the body is still parsed as T and returned,
                            // even after the expiry dialog.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.Content, settings);

                        // Gone shows no dialog here. Unauthorized, NotFound and other unlisted
                        // statuses reach the default case and also return default silently.
                        case System.Net.HttpStatusCode.Gone:
                            break;
                        case System.Net.HttpStatusCode.BadRequest:
                            // A 400 body is parsed into T without the null-ignoring settings.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.Content);
                        case System.Net.HttpStatusCode.InternalServerError:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription, null, null);
                            break;
                        case System.Net.HttpStatusCode.RequestTimeout:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Err_ServiceRequestTimeOut + " " + response.StatusCode, null, null);
                            break;
                        default:
                            break;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(webEx.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }
                catch (System.Exception ex)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }




            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Lbl_NoInternet, null, SolveRio.Properties.AppResources.Lbl_OK);
            }
            // Reached after every break in the switch, after either catch and when offline.
            return default;
        }

        /// <summary>
        /// Same flow as ExecutePost, but the outgoing request is not logged on this path, and only
        /// the response body is.
        /// </summary>
        public static async System.Threading.Tasks.Task<T> ExecutePut<T>(RestSharp.Portable.RestRequest request, bool isTokenToBeSent, bool isTempTokenToBeSent = false) where T : class, new()
        {
            request.Method = RestSharp.Portable.Method.PUT;
            request.AddParameter("X-App-Ver", AppVersion, RestSharp.Portable.ParameterType.HttpHeader);
            request.AddParameter("Content-Type", "application/json", RestSharp.Portable.ParameterType.HttpHeader);
            if (isTokenToBeSent && !string.IsNullOrEmpty(MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken()))
            {
                request.AddParameter(SolveRio.Utility.AppConstants.RestRequestsKeys.Authorization, MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken(), RestSharp.Portable.ParameterType.HttpHeader);
            }

            if (SolveRio.Utility.AppUtility.IsConnectedToInternet())
            {

                try
                {
                    RestSharp.Portable.IRestResponse response =
                        await _restClient.Execute(request);
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:

                            var settings = new Newtonsoft.Json.JsonSerializerSettings
                            {
                                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                            };

                            PrintResponce(response.Content);

                            var baseResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SolveRio.Models.ApiResponse.Base.BaseResponse>(response.Content, settings);

                            // Only the unauthorised code triggers renewal here. The AcceessFailed
                            // code does not.
                            if (baseResponse.Code == SolveRio.Utility.AppConstants.UnAuthorisedCode)
                            {
                                var result = await RenewToken();
                                if (result != null)
                                {
                                    if (!string.IsNullOrEmpty(result.Data?.AccessToken))
                                    {
                                        MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetAccessToken(result.Data.AccessToken);
                                        MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetRefreshToken(result.Data.RefreshToken);
                                        RemoveHeaders(request);
                                        // The retry reuses the same request object, after
                                        // RemoveHeaders has dropped the old headers.
                                        return await ExecutePut<T>(request, isTokenToBeSent);
                                    }
                                }
                                if (MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetIsUserLogin())
                                {

                                    // The login flag is cleared before the dialog opens, so a
                                    // concurrent expiry finds it false and shows no second dialog.
                                    MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetIsUserLogin(false);
                                    Acr.UserDialogs.UserDialogs.Instance.Alert(new Acr.UserDialogs.AlertConfig
                                    {
                                        Message = "Your session expired, please re-login",
                                        OkText = SolveRio.Properties.AppResources.Lbl_OK,
                                        OnAction = () =>
                                        {
                                            MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().SetIsUserLogin(false);
                                            MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new SolveRio.Message.LoginMessage(new SolveRio.ViewModels.BaseViewModel()));
                                        }
                                    });
                                }
                            }

                            // When no retry happened, the body is still parsed as T and returned,
                            // even after the expiry dialog.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.Content, settings);

                        // An HTTP 401 is ignored here, unlike on GET and POST, and the caller
                        // simply gets default.
                        case System.Net.HttpStatusCode.Unauthorized:
                            break;
                        case System.Net.HttpStatusCode.Gone:
                            break;
                        case System.Net.HttpStatusCode.BadRequest:
                            // A 400 body is parsed into T without the null-ignoring settings.
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response.Content);
                        case System.Net.HttpStatusCode.InternalServerError:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.StatusDescription, null, null);
                            break;
                        case System.Net.HttpStatusCode.RequestTimeout:
                            Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Err_ServiceRequestTimeOut + " " + response.StatusCode, null, null);
                            break;
                        case System.Net.HttpStatusCode.PaymentRequired:
                            break;
                        case System.Net.HttpStatusCode.Forbidden:
                            break;
                        case System.Net.HttpStatusCode.NotFound:
                            // For a 404 the raw body is shown as the alert text.
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.Content, null, SolveRio.Properties.AppResources.Lbl_OK);

                            break;
                        default:
                            break;
                    }

                }
                catch (System.Net.WebException webEx)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(webEx.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }
                catch (System.Exception ex)
                {

                    Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }




            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Lbl_NoInternet, null, SolveRio.Properties.AppResources.Lbl_OK);
            }

            // Reached after every break in the switch, after either catch and when offline.
            return default;
        }
        /// <summary>
        /// Writes a debug log of one request. The body goes on its own line, and every other
        /// parameter goes into one block that lists the resource path.
        /// </summary>
        public static void PrintRequest(RestSharp.Portable.RestRequest request)
        {
            var iLogger = MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IAppLogger>();
            var sb = new System.Text.StringBuilder();
            foreach (RestSharp.Portable.Parameter p in request.Parameters)
            {
                if (p.Type == RestSharp.Portable.ParameterType.RequestBody)
                {
                    // The cast expects the body parameter to hold a byte array. Any other value
                    // throws InvalidCastException, which in the verb methods lands in their
                    // general catch before the request is sent.
                    var bytes = (byte[])p.Value;
                    string body = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                    // The body is logged in full and is not masked.
                    iLogger.DebugLog(nameof(BaseWebService), $"body:" + body);

                }
                else if (p.Name == SolveRio.Utility.AppConstants.RestRequestsKeys.Authorization)
                {
                    // Only the value of the Authorization parameter is masked. Its name still
                    // appears, so the log shows whether a token was attached.
                    sb.AppendFormat("{0}: {1}\r\n", p.Name, "***");
                }
                else
                {
                    // Every other parameter, such as the version and content-type headers, is
                    // logged as name: value followed by CRLF.
                    sb.AppendFormat("{0}: {1}\r\n", p.Name, p.Value);
                }
            }
            // One entry holds the resource path and the collected parameter lines.
            iLogger.DebugLog(nameof(BaseWebService), string.Format("\n\n Request: {0} \n {1}", request.Resource, sb.ToString()));

        }

        /// <summary>
        /// Each call builds a new client with the native handler and the device type and device id
        /// headers. DocumentPut adds the Authorization and Accept headers itself.
        /// </summary>
        public static System.Net.Http.HttpClient GetHttpClient()
        {
            // The caller owns the client and disposes it. DocumentPut wraps it in a using
            // declaration.
            return new System.Net.Http.HttpClient(new ModernHttpClient.NativeMessageHandler())
            {
                DefaultRequestHeaders =
                {
                    {
                        SolveRio.Utility.AppConstants.RestRequestsKeys.DeviceType,
                        SolveRio.Utility.AppUtility.GetDeviceType()
                    },
                    {
                        SolveRio.Utility.AppConstants.RestRequestsKeys.DeviceId,
                        SolveRio.Utility.AppUtility.GetDeviceId()
                    }
                }
            };
        }

        /// <summary>
        /// Logs a response body under the same label format as requests. The second placeholder
        /// gets an empty string, so only the body follows the label.
        /// </summary>
        private static void PrintResponce(string content)
        {
            var iLogger = MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IAppLogger>();

            iLogger.DebugLog(nameof(BaseWebService), string.Format("\n\n Request: {0} \n {1}", content, ""));

        }

        /// <summary>
        /// The body is empty, but calling any static member makes sure the static constructor has
        /// run and the shared client exists.
        /// </summary>
        internal static void LoadFirstTime()
        {
        }

        public static RestSharp.Portable.HttpClient.RestClient _restClientMaps;
        /// <summary>
        /// The environment variable, when set, takes precedence over the built-in default. The
        /// static constructor reads this value once, so assigning it later does not change the
        /// shared client's base address.
        /// </summary>
        public static string AppBaseUrl = System.Environment.GetEnvironmentVariable("SOLVERIO_API_URL") ?? "https://api.backend.example/";
        /// <summary>
        /// The prefix "TW-v" is followed by the current version, a dot and the build number. This
        /// string is the X-App-Ver header sent on every RestSharp call.
        /// </summary>
        public static string AppVersion = $"TW-v{Xamarin.Essentials.VersionTracking.CurrentVersion + "." + Xamarin.Essentials.VersionTracking.CurrentBuild}";

        /// <summary>
        /// Sends multipart content with PUT through a fresh HttpClient. There is no status switch
        /// and no token renewal: whatever body comes back is parsed as T. The client has no base
        /// address, so url must be absolute, and a relative one throws into the general catch.
        /// </summary>
        public static async System.Threading.Tasks.Task<T> DocumentPut<T>(System.Net.Http.MultipartFormDataContent multipartFormDataContent, string url) where T : class, new()

        {
            if (SolveRio.Utility.AppUtility.IsConnectedToInternet())
            {
                using var client = GetHttpClient();

                // The stored token is read without the empty check the verb methods make, and it
                // becomes the whole Authorization header value, with nothing prefixed here.
                string token = MvvmCross.Mvx.IoCProvider.Resolve<SolveRio.Helper.HelperInterface.IPersistData>().GetAccessToken();

                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("multipart/form-data"));
                client.DefaultRequestHeaders.Add("Authorization", token);

                try
                {


                    using System.Net.Http.HttpResponseMessage response = await client.PutAsync(url, multipartFormDataContent);

                    if (response != null)
                    {
                        // The body is read whatever the status code, so an error body is also
                        // deserialized into T.
                        string output = await response.Content.ReadAsStringAsync();
                        var jsonSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings()
                        {
                            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                        };
                        // The null-ignoring settings keep T's constructor defaults for fields the
                        // server sends as null.
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(output, jsonSerializerSettings);
                    }
                    return default;

                }

                catch (System.Net.WebException webEx)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert(webEx.Message, null, "ok");
                }
                catch (System.Exception ex)
                {

                    Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message, null, SolveRio.Properties.AppResources.Lbl_OK);
                }

            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.Alert(SolveRio.Properties.AppResources.Lbl_NoInternet, null, SolveRio.Properties.AppResources.Lbl_OK);
            }

            // Reached when offline or after either catch has shown its dialog.
            return default;
        }

        /// <summary>
        /// Built once by the static constructor and shared by every GET, POST, PUT, DELETE and
        /// renewal call.
        /// </summary>
        public static RestSharp.Portable.HttpClient.RestClient _restClient;

        /// <summary>
        /// Static field initializers run before this body, so AppBaseUrl and AppVersion are already
        /// set when it reads them.
        /// </summary>
        static BaseWebService()
        {
            var client = new RestSharp.Portable.HttpClient.RestClient(AppBaseUrl);
            // Without this setting, non-success statuses would not come back as responses for the
            // verb methods' status switches to handle.
            client.IgnoreResponseStatusCode = true;
            // Each call through the shared client may take up to one minute.
            client.Timeout = System.TimeSpan.FromMinutes(1.0);
            // This factory supplies the HttpClient instances that the RestSharp client sends
            // through.
            client.HttpClientFactory = new BVClientFactory();
            _restClient = client;
        }
    }
}
