// Stand-in for RestSharp.Portable.HttpClient: RestClient, IRestClient, IRestResponse and the
// DefaultHttpClientFactory, sending each request through System.Net.Http.HttpClient.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using RestSharp.Portable.HttpClient.Impl;

namespace RestSharp.Portable
{
    public interface IRestResponse
    {
        HttpStatusCode StatusCode { get; }
        string StatusDescription { get; }
        string Content { get; }
        byte[] RawBytes { get; }
        bool IsSuccess { get; }
    }

    public interface IRestClient
    {
        Uri BaseUrl { get; }
        TimeSpan Timeout { get; set; }
        bool IgnoreResponseStatusCode { get; set; }
        Task<IRestResponse> Execute(IRestRequest request);
    }
}

namespace RestSharp.Portable.HttpClient
{
    /// <summary>Builds the HttpClient a RestClient sends with.</summary>
    public interface IHttpClientFactory
    {
        System.Net.Http.HttpClient CreateClient(IRestClient client);
    }

    public class RestResponse : IRestResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public string Content { get; set; }
        public byte[] RawBytes { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class RestClient : IRestClient
    {
        private System.Net.Http.HttpClient _http;
        private TimeSpan _timeout = TimeSpan.FromSeconds(100);
        private IHttpClientFactory _factory = new DefaultHttpClientFactory();

        public RestClient(string baseUrl) => BaseUrl = new Uri(baseUrl);

        public Uri BaseUrl { get; }

        /// <summary>When false, a non-success status throws HttpRequestException.</summary>
        public bool IgnoreResponseStatusCode { get; set; }

        public TimeSpan Timeout { get => _timeout; set { _timeout = value; _http = null; } }

        public IHttpClientFactory HttpClientFactory { get => _factory; set { _factory = value; _http = null; } }

        /// <summary>
        /// URL = base + resource with each path segment escaped (a space stays as %20) + the query
        /// parameters URL-encoded. Headers go on the request, Content-Type onto the body; the body is
        /// sent for every method, GET included.
        /// </summary>
        public async Task<IRestResponse> Execute(IRestRequest request)
        {
            var http = _http ??= _factory.CreateClient(this);
            var message = new HttpRequestMessage(new HttpMethod(request.Method.ToString()), BuildUri(request));
            // Only RequestBody, HttpHeader and QueryString parameters are read. Other kinds are
            // dropped, whereas RestSharp.Portable also fills {name} URL segments from UrlSegment
            // parameters.
            var body = request.Parameters.FirstOrDefault(p => p.Type == ParameterType.RequestBody);
            string contentType = body?.ContentType;
            if (body != null)
                message.Content = new ByteArrayContent(body.Value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(body.Value, CultureInfo.InvariantCulture) ?? ""));
            foreach (var p in request.Parameters.Where(p => p.Type == ParameterType.HttpHeader))
            {
                var value = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                if (string.Equals(p.Name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    contentType = value;
                else if (!message.Headers.TryAddWithoutValidation(p.Name, value))
                    message.Content?.Headers.TryAddWithoutValidation(p.Name, value);
            }
            if (message.Content != null && !string.IsNullOrEmpty(contentType))
                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);

            using var response = await http.SendAsync(message).ConfigureAwait(false);
            if (!IgnoreResponseStatusCode)
                response.EnsureSuccessStatusCode();
            var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            return new RestResponse
            {
                StatusCode = response.StatusCode,
                StatusDescription = response.ReasonPhrase,
                RawBytes = bytes,
                Content = Encoding.UTF8.GetString(bytes),
                IsSuccess = response.IsSuccessStatusCode
            };
        }

        private Uri BuildUri(IRestRequest request)
        {
            string resource = request.Resource ?? "";
            int q = resource.IndexOf('?');
            string path = q < 0 ? resource : resource.Substring(0, q);
            var query = q < 0 ? "" : resource.Substring(q + 1);
            var url = new StringBuilder(BaseUrl.AbsoluteUri.TrimEnd('/')).Append('/')
                .Append(string.Join("/", path.TrimStart('/').Split('/').Select(Uri.EscapeDataString)));
            foreach (var p in request.Parameters.Where(p => p.Type == ParameterType.QueryString))
                query += (query.Length > 0 ? "&" : "") + Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture) ?? "");
            if (query.Length > 0)
                url.Append('?').Append(query);
            return new Uri(url.ToString());
        }
    }
}

namespace RestSharp.Portable.HttpClient.Impl
{
    /// <summary>Makes an HttpClient over CreateMessageHandler's handler, with the client's Timeout.</summary>
    public class DefaultHttpClientFactory : IHttpClientFactory
    {
        public virtual System.Net.Http.HttpClient CreateClient(IRestClient client) =>
            new System.Net.Http.HttpClient(CreateMessageHandler(client), true) { Timeout = client.Timeout };

        protected virtual HttpMessageHandler CreateMessageHandler(IRestClient client) => new HttpClientHandler();
    }
}
