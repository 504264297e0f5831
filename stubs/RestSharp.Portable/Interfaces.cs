// Stand-in for RestSharp.Portable 2.x: the interfaces used by Reach.ElvoVia's Services/RestApi.cs (and the app's
// RestSharpHttpClientFactory / RestApiBasicAuthenticator), over System.Net.Http and Newtonsoft.Json.
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace RestSharp.Portable
{
    public interface IRestRequest
    {
        string Resource { get; }
        HttpMethod Method { get; }
        ISerializer Serializer { get; set; }
        /// <summary>Name/value pairs sent in the query string.</summary>
        IList<KeyValuePair<string, object>> Parameters { get; }
        /// <summary>The JSON text written by AddBody, or null.</summary>
        string Body { get; }
        IRestRequest AddParameter(string name, object value);
        IRestRequest AddBody(object obj);
    }

    public interface IRestResponse
    {
        HttpStatusCode StatusCode { get; }
        string StatusDescription { get; }
        /// <summary>Response and content headers.</summary>
        IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; }
    }

    public interface IRestResponse<T> : IRestResponse
    {
        T Data { get; }
    }

    /// <summary>Called for every request just before it is sent.</summary>
    public interface IAuthenticator
    {
        void Authenticate(RestClient client, HttpRequestMessage message);
    }

    /// <summary>Builds the HttpClient a RestClient sends with; the RestClient owns and disposes it.</summary>
    public interface IHttpClientFactory
    {
        HttpClient CreateClient(RestClient client);
    }

    public interface ISerializer
    {
        string Serialize(object obj);
        T Deserialize<T>(string text);
    }
}
