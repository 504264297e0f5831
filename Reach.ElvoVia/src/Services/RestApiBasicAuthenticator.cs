using System;
using RestSharp.Portable.Authenticators;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// HTTP Basic authentication with the credential the callback gives for each request; the
    /// password may be the stored hash, which the server accepts as well.
    /// </summary>
    public class RestApiBasicAuthenticator : HttpBasicAuthenticator
    {
        public RestApiBasicAuthenticator(Func<ReachNetworkCredential> credentialCallback)
            : base(credentialCallback)
        {
        }
    }
}
