// Stand-in for RestSharp.Portable 2.x: the response returned by RestClient.Execute.
using System.Collections.Generic;
using System.Net;

namespace RestSharp.Portable
{
    internal class RestResponse : IRestResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; set; }
    }

    internal class RestResponse<T> : RestResponse, IRestResponse<T>
    {
        public T Data { get; set; }
    }
}
