// Stand-in for RestSharp.Portable 2.x: RestClient over System.Net.Http.HttpClient, as used by Reach.ElvoVia's Services/RestApi.cs.
// Transport failures come out wrapped in an AggregateException (RestApi.HandleAggregateException looks inside it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RestSharp.Portable.HttpClientImpl;
using RestSharp.Portable.Serializers;

namespace RestSharp.Portable
{
    public class RestClient : IDisposable
    {
        private HttpClient _HttpClient;

        public RestClient(string baseUrl)
        {
            BaseUrl = new Uri(baseUrl);
        }

        public Uri BaseUrl { get; set; }
        public IAuthenticator Authenticator { get; set; }
        public IHttpClientFactory HttpClientFactory { get; set; }
        public TimeSpan? Timeout { get; set; }
        /// <summary>When false, a 4xx/5xx response throws HttpRequestException.</summary>
        public bool IgnoreResponseStatusCode { get; set; }

        public async Task<IRestResponse> Execute(IRestRequest request, CancellationToken ct)
        {
            var response = new RestResponse();
            await Send(request, response, ct);
            return response;
        }

        /// <summary>The body of a 2xx response is deserialised into Data; an empty body, or any other status, gives default(T).</summary>
        public async Task<IRestResponse<T>> Execute<T>(IRestRequest request, CancellationToken ct)
        {
            var response = new RestResponse<T>();
            string content = await Send(request, response, ct);
            if ((int)response.StatusCode >= 200 && (int)response.StatusCode < 300 && !string.IsNullOrWhiteSpace(content))
            {
                response.Data = (request.Serializer ?? new JsonSerializer()).Deserialize<T>(content);
            }
            return response;
        }

        private async Task<string> Send(IRestRequest request, RestResponse response, CancellationToken ct)
        {
            if (_HttpClient == null)
            {
                _HttpClient = (HttpClientFactory ?? new DefaultHttpClientFactory()).CreateClient(this);
                if (Timeout.HasValue)
                {
                    _HttpClient.Timeout = Timeout.Value;
                }
            }

            using (var message = new HttpRequestMessage(request.Method, BuildUri(request)))
            {
                if (request.Body != null)
                {
                    message.Content = new StringContent(request.Body, Encoding.UTF8, "application/json");
                }
                if (Authenticator != null)
                {
                    Authenticator.Authenticate(this, message);
                }

                try
                {
                    using (var httpResponse = await _HttpClient.SendAsync(message, ct))
                    {
                        response.StatusCode = httpResponse.StatusCode;
                        response.StatusDescription = httpResponse.ReasonPhrase;
                        response.Headers = httpResponse.Headers.Concat(httpResponse.Content.Headers).ToList();
                        if (!IgnoreResponseStatusCode)
                        {
                            httpResponse.EnsureSuccessStatusCode();
                        }
                        return await httpResponse.Content.ReadAsStringAsync(ct);
                    }
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    // The caller's own cancellation is passed on as it is.
                    throw;
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException || ex is SocketException || ex is IOException)
                {
                    throw new AggregateException(ex);
                }
            }
        }

        private Uri BuildUri(IRestRequest request)
        {
            var url = BaseUrl.AbsoluteUri.TrimEnd('/') + "/" + (request.Resource ?? "").TrimStart('/');
            // Every non-null parameter goes into the query string in this stub, unlike RestSharp,
            // which places URL-segment and header parameters according to their type.
            var query = string.Join("&", request.Parameters.Where(p => p.Value != null).Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            return new Uri(query.Length == 0 ? url : url + "?" + query);
        }

        public void Dispose()
        {
            if (_HttpClient != null)
            {
                _HttpClient.Dispose();
                _HttpClient = null;
            }
        }
    }
}
