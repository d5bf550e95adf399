/*
 * A RestSharp.Portable client factory that hands each client ModernHttpClient's
 * NativeMessageHandler instead of the default handler, so requests use the platform's native HTTP
 * stack.
 */
using System.Net.Http;
using ModernHttpClient;
using RestSharp.Portable;
using RestSharp.Portable.HttpClient.Impl;
using System.Security.Cryptography.X509Certificates;


namespace SolveRio.Services.Base
{
    public class BVClientFactory : DefaultHttpClientFactory
    {
        protected override HttpMessageHandler CreateMessageHandler(IRestClient client)
        {
            return new NativeMessageHandler(false,
                false,
                null);
        }

    }
}
