// Stand-in for RestSharp.Portable 2.x: the default HttpClient factory (a plain HttpClientHandler); Reach.ElvoVia's Services/RestApi.cs falls back to it.
using System.Net.Http;

namespace RestSharp.Portable.HttpClientImpl
{
    public class DefaultHttpClientFactory : IHttpClientFactory
    {
        public virtual HttpClient CreateClient(RestClient client)
        {
            return new HttpClient(CreateMessageHandler(client));
        }

        /// <summary>Override to send through another handler.</summary>
        protected virtual HttpMessageHandler CreateMessageHandler(RestClient client)
        {
            return new HttpClientHandler();
        }
    }
}
