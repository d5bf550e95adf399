// Stand-in for ModernHttpClient: NativeMessageHandler is the platform HttpClientHandler here.
using System.Net.Http;

namespace ModernHttpClient
{
    /// <summary>Cookie store handed to the handler; the stand-in keeps cookies in the handler itself.</summary>
    public class NativeCookieHandler
    {
    }

    public class NativeMessageHandler : HttpClientHandler
    {
        public NativeMessageHandler()
        {
        }

        /// <summary>The flags are native-platform options with no effect on HttpClientHandler.</summary>
        public NativeMessageHandler(bool throwOnCaptiveNetwork, bool customSSLVerification, NativeCookieHandler cookieHandler = null)
        {
        }
    }
}
