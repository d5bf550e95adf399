/*
 * Document response whose data object gives a content type, a document type and a URL converted to
 * Uri, on top of the BaseResponse envelope.
 */
using System;
using Newtonsoft.Json;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Document
{
    public class GetDocumentResponse : BaseResponse
    {    
        [JsonProperty("data")]
        public DocumentData Data { get; set; }
    }
    public class DocumentData
    {
        [JsonProperty("content_type")]
        public string ContentType { get; set; }
        [JsonProperty("doc_type")]
        public string DocType { get; set; }
        [JsonProperty("url")]
        public Uri Url { get; set; }
    }
}
