// Stand-in for RestSharp.Portable 2.x: a request (resource, method, query parameters, JSON body) as built by Reach.ElvoVia's Services/RestApi.cs.
using System.Collections.Generic;
using System.Net.Http;
using RestSharp.Portable.Serializers;

namespace RestSharp.Portable
{
    public class RestRequest : IRestRequest
    {
        public RestRequest(string resource, HttpMethod method)
        {
            Resource = resource;
            Method = method;
            Parameters = new List<KeyValuePair<string, object>>();
        }

        public string Resource { get; private set; }
        public HttpMethod Method { get; private set; }
        public ISerializer Serializer { get; set; }
        public IList<KeyValuePair<string, object>> Parameters { get; private set; }
        public string Body { get; private set; }

        public IRestRequest AddParameter(string name, object value)
        {
            Parameters.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }

        /// <summary>Serialises now, with the Serializer set at this point (a default JsonSerializer if none).</summary>
        public IRestRequest AddBody(object obj)
        {
            Body = (Serializer ?? new JsonSerializer()).Serialize(obj);
            return this;
        }
    }
}
