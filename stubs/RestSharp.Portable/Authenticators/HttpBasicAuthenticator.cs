// Stand-in for RestSharp.Portable 2.x: HTTP Basic authentication, asking a callback for the credential on every request
// (no header when it gives null); a base for the core's RestApiBasicAuthenticator.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace RestSharp.Portable.Authenticators
{
    public class HttpBasicAuthenticator : IAuthenticator
    {
        private readonly Func<NetworkCredential> _CredentialCallback;

        public HttpBasicAuthenticator(Func<NetworkCredential> credentialCallback)
        {
            _CredentialCallback = credentialCallback;
        }

        public virtual void Authenticate(RestClient client, HttpRequestMessage message)
        {
            var credential = _CredentialCallback();
            if (credential != null)
            {
                var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName + ":" + credential.Password));
                message.Headers.Authorization = new AuthenticationHeaderValue("Basic", token);
            }
        }
    }
}
