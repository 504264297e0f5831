using System.Net.Http;
using RestSharp.Portable;
using RestSharp.Portable.HttpClientImpl;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// HttpClient factory that RestApi sends with: requests go through the platform's own HTTP
    /// handler rather than the portable default.
    /// </summary>
    public class RestSharpHttpClientFactory : DefaultHttpClientFactory
    {
        protected override HttpMessageHandler CreateMessageHandler(RestClient client)
        {
            return new SocketsHttpHandler();
        }
    }
}
