/*
 * Uploads document images and fetches stored document details through the shared web service
 * layer. ProcessToUploadImageData builds an absolute endpoint URL from the app base URL, the
 * upload path and the document type, then hands off to UpdateUserDataWithImage. That method packs
 * the form fields and image bytes into a multipart form and sends it with
 * BaseWebService.DocumentPut. ProcessToGetImage sends a GET to a relative path that ends in the
 * document type. Every method logs any exception and returns null, so callers must treat null as
 * failure.
 */
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.Document;
using SolveRio.Models.ApiResponse.Registration;
using SolveRio.Services.Base;
using SolveRio.Utility;
using MvvmCross;
using System.IO;

namespace SolveRio.Services.Common
{
    public static class CommonService
    {
        // Upload Image Data For Document
        public static async Task<BaseResponse> ProcessToUploadImageData(byte[] image, string docType, AddressProof selectedDocType, string ext = ".png")
        {
            try
            {
                // The document type is appended directly to the upload path, so the same value
                // selects the endpoint and, further down, names the form part.
                string APIURL = BaseWebService.AppBaseUrl + AppConstants.RestApi.UploadImagesData + docType;
                return await UpdateUserDataWithImage(image, APIURL, docType, selectedDocType, ext);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("CommonService", ex);
                return null;
            }
        }
        private static async Task<BaseResponse> UpdateUserDataWithImage(byte[] ImageByte, string ApiURL, string Doctype, AddressProof selectedDocType, string ext = ".png")
        {
            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                // For address documents the doc_type field carries the selected proof's Key
                // instead of the generic type. If selectedDocType is null on this path, the
                // dereference throws and the catch returns null.
                if (Doctype == AppConstants.DocumentType.Address)
                {
                    form.Add(new StringContent(selectedDocType.Key), "doc_type");
                }
                else
                {
                    form.Add(new StringContent(Doctype), "doc_type");
                }
                // The image part is named after the document type, and its file name is the type
                // plus the extension. For example, type "X" with the default ext gives the file
                // name "X.png".
                form.Add(new StreamContent(new MemoryStream(ImageByte)), Doctype,Doctype+ext);

                return await BaseWebService.DocumentPut<BaseResponse>(form, ApiURL);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("CommonService", ex);
                return null;
            }
        }
        // Get Image Detail API 
        public static async Task<GetDocumentResponse> ProcessToGetImage(string Doctype)
        {
            try
            {
                return await BaseWebService.ExecuteGet<GetDocumentResponse>(new RestRequest(AppConstants.RestApi.DownLoadImagesData + Doctype), true);
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog("CommonService", ex);
                return null;
            }
        }
    }
}
