using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Collections;
using Reach.ElvoVia.Data.WebDto;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Sync;
using RestSharp.Portable;
using RestSharp.Portable.Authenticators;
using RestSharp.Portable.HttpClientImpl;

namespace Reach.ElvoVia.Services
{
    public class RestApi : IRestApi
    {
        #region Private Fields

        const string LoginRequestUri = "Login";
        const string WebResponseDateTimeHeaderKey = "WebResponseDateTime";

        const string LatestVersionRequestUri = "ApplicationDetail";

        const string VersionInformationRequestUri = "VersionInformation";

        const string DownloadCallfileRequestUri = "Callfiles";

        const string DownloadCampaignRequestUri = "Campaigns";

        const string DownloadOutletRequestUri = "Outlets";

        const string SyncDownSummaryUri = "SyncDownSummary";

        const string SyncDownCampaignSummaryUri = "SyncDownCampaignSummary";

        const string SyncDownOutletSummaryUri = "SyncDownOutletSummary";

        const string UploadPhotoRequestUri = "Photos";

        const string UploadSurveyResponseUri = "SurveyResponses";

        const string UploadApplicationFilesUri = "PostApplicationFiles";

        const string AcceptVisitUri = "AcceptVisit";

        const string DeclineVisitUri = "DeclineVisit";

        const string GetUnassignedVisitsUri = "UnassignedVisits";

        const string GetCampaignsWithUnassignedVisitsUri = "CampaignsWithUnassignedVisits";

        const string GetDatabaseUri = "GetDatabaseForSupport";

        const string RegisterDeviceRequestUri = "Devices";

        const string SetSyncDeviceHistoryEndDateRequestUri = "SetSyncDeviceHistoryEndDate";

        const string UpdateSyncDeviceHistoryUploadCountRequestUri = "UpdateSyncDeviceHistoryUploadCount";

        const string FlagSupportTaskCompleteUri = "FlagSupportTaskCompleted";

        private Server _Server;

        private IEventLog _EventLog;
        private readonly IReachCredentialStore _CredentialStore;
        private ReachNetworkCredential _Credential;
        private IAuthenticator _Authenticator;
        private IHttpClientFactory _HttpClientFactory;

        private bool supportTask;
        #endregion Private Fields

        #region Credential Callback

        /// <summary>
        /// The authenticator calls this to get the credentials for each request. The out flag from
        /// the store is ignored, and null is returned when there is no credential store.
        /// </summary>
        private ReachNetworkCredential CredentialCallback()
        {
            if (_CredentialStore != null)
            {
                bool ignored;
                // This reads the Server property, so credentials are looked up for whichever
                // server is registered at the time of the request.
                return _CredentialStore.GetSyncCredential(Server, out ignored);
            }
            return null;
        }
        #endregion Credential Callback

        public RestApi(IEventLog eventLog, IReachCredentialStore credentials, IHttpClientFactory httpClientFactory)
        {
            _EventLog = eventLog;
            _CredentialStore = credentials;
            _HttpClientFactory = httpClientFactory;

            // The credential lookup is passed in as a callback rather than a fixed credential, so
            // the credentials are fetched again for each request instead of being captured at
            // construction.
            _Authenticator = new RestApiBasicAuthenticator(CredentialCallback);

            // Dependencies that were not passed in are resolved from the MvvmCross container.
            // Failure is tolerated for the event log and credential store, which may stay null;
            // WriteToLog and CredentialCallback check for this.
            if (_EventLog == null)
            {
                try
                {
                    _EventLog = Mvx.Resolve<IEventLog>();
                }
                catch (Exception)
                {
                    //NO EVENT LOG
                }
            }

            if (_CredentialStore == null)
            {
                try
                {
                    _CredentialStore = Mvx.Resolve<IReachCredentialStore>();
                }
                catch (Exception)
                {
                }
            }

            if (_HttpClientFactory == null)
            {
                try
                {
                    _HttpClientFactory = Mvx.Resolve<IHttpClientFactory>();
                }
                catch (Exception)
                {
                    // When no factory is registered, the library's default HttpClient factory is
                    // used, so a client can always be built.
                    _HttpClientFactory = new DefaultHttpClientFactory();
                }
            }
        }

        private Server Server
        {
            get
            {
                try
                {
                    // The Server is resolved again on every access, so a change of registered
                    // server takes effect on the next request without building a new RestApi.
                    return Mvx.Resolve<Server>();
                }
                catch (Exception)
                {
                    // This fallback applies only while UploadApplicationFiles is running, so
                    // support files can still be sent to the live server when no Server is
                    // registered. In every other case GetClient rejects the null Server.
                    if (supportTask)
                    {
                        return new Server {SyncUrl = EnumerationHelper.GetDisplayDescription(Servers.Live)};
                    }

                    return null;
                }
            }
        }

        #region IRestApi Members

        /// <summary>
        /// Gets the API version. This API version number will be changed upon API changes.
        /// The information for the current API version will be present in ApplicationDetail.ApiVersionInformation
        /// </summary>
        public async Task<VersionInformation> GetVersionInformation(CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(VersionInformationRequestUri, HttpMethod.Get);
            try
            {
                // A 401, a connection failure or any other error all give null, so callers cannot
                // tell a refused login from an unreachable server by the result alone.
                return await Execute<VersionInformation>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
            catch (CannotConnectToServiceException ex)
            {
                WriteToLog(EventSeverity.Error, string.Format("GetVersionInformation - Cannot connect to service"));
                return null;
            }
            catch (Exception ex)
            {
                WriteToLog(EventSeverity.Error, string.Format("GetVersionInformation - Failed webservice call - '{0}'. ### StackTrace = '{1}'", ex.Message, ex.StackTrace));
                return null;
            }
        }

        public async Task<ApplicationDetail> GetLatestVersion(CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(LatestVersionRequestUri, HttpMethod.Get);
            try
            {
                return await Execute<ApplicationDetail>(request, ct);
            }
            catch (Exception ex)
            {
                WriteExceptionToLog(ex, "Error occurred when sending REST request for latest ApplicationDetail.");
                // Unlike GetVersionInformation, errors are logged and then rethrown, so callers
                // must handle connection and authorisation failures themselves.
                throw;
            }
        }

        public async Task<Tuple<User, LoginCodes>> Login(CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(LoginRequestUri, HttpMethod.Get);
            try
            {
                User user = await Execute<User>(request, ct);
                // Login only succeeds when the service returns a user. An empty body gives Failed
                // rather than Unauthorised.
                return new Tuple<User, LoginCodes>(user, user != null ? LoginCodes.Authorised : LoginCodes.Failed);
            }
            catch (UnauthorisedHttpException)
            {
                // A refused login becomes a result code instead of an exception, so the caller can
                // tell wrong credentials from loss of connection.
                return new Tuple<User, LoginCodes>(null, LoginCodes.Unauthorised);
            }
            catch (CannotConnectToServiceException ex)
            {
                // Timeouts, 404, 500 and 502 all arrive here through
                // CannotConnectToServiceException.
                return new Tuple<User, LoginCodes>(null, LoginCodes.NoConnection);
            }
            catch (Exception ex)
            {
                WriteToLog(EventSeverity.Error, string.Format("Login - Failed webservice call - '{0}'. ### StackTrace = '{1}'", ex.Message, ex.StackTrace));
                return new Tuple<User, LoginCodes>(null, LoginCodes.Failed);
            }
        }

        public Task<Callfile> GetCallfile(Int32 callfileId, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(DownloadCallfileRequestUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("callfileId", callfileId);

            try
            {
                return Execute<Callfile>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }

        public Task<CallfileSyncDown> SyncDownSummary(String lastSyncDownTime, bool includeInactiveCampaignsAndCallfiles, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(SyncDownSummaryUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("lastSyncDownTime", lastSyncDownTime);
            request.AddParameter("includeInactiveCampaignsAndCallfiles", includeInactiveCampaignsAndCallfiles);

            try
            {
                return Execute<CallfileSyncDown>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }

        public Task<Campaign> GetCampaign(Int32 campaignId, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(DownloadCampaignRequestUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("campaignId", campaignId);

            try
            {
                return Execute<Campaign>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }

        public Task<SyncDownCampaignSummary> SyncDownCampaignSummary(String lastSyncDownTime, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(SyncDownCampaignSummaryUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("lastSyncDownTime", lastSyncDownTime);

            try
            {
                return Execute<SyncDownCampaignSummary>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }

        public Task<Outlet> GetOutlet(Int32 outletId, String companyIds, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(DownloadOutletRequestUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("outletId", outletId);
            request.AddParameter("companyIds", companyIds);

            try
            {
                return Execute<Outlet>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }
        
        public Task<CallfileVisitCollection> GetUnassignedVisits(Int32 campaignId, String searchText, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(GetUnassignedVisitsUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("campaignId", campaignId);
            request.AddParameter("searchText", searchText);

            try
            {
                return Execute<CallfileVisitCollection>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }

        public Task<CampaignCollection> GetCampaignsWithUnassignedVisits(CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(GetCampaignsWithUnassignedVisitsUri, HttpMethod.Get);
            AddRequestAttributes(request);

            try
            {
                return Execute<CampaignCollection>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }


        public Task<SyncDownOutletSummary> SyncDownOutletSummary(String lastSyncDownTime, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(SyncDownOutletSummaryUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("lastSyncDownTime", lastSyncDownTime);

            try
            {
                return Execute<SyncDownOutletSummary>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }

        public Task<ApplicationFiles> GetDatabaseToOverrideCurrent(int userId, CancellationToken? ct = default(CancellationToken?))
        {
            var request = new RestRequest(GetDatabaseUri, HttpMethod.Get);
            AddRequestAttributes(request);
            request.AddParameter("userId", userId);

            try
            {
                return Execute<ApplicationFiles>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return null if the service raises a 401 Unauthorised response
                return null;
            }
        }

        public async Task<bool> UploadPhoto(Photo photo, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(UploadPhotoRequestUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(photo);

            try
            {
                // Returns false when the service answers 204 and true for other successful
                // responses. Errors other than 401 propagate, so the caller can queue the upload
                // and try again.
                return await Execute(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }
            // Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            // There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            // i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<bool> UploadSurveyResponse(SurveyResponse surveyResponse, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(UploadSurveyResponseUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(surveyResponse);

            try
            {
                return await Execute(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }
            // Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            // There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            // i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<bool> UploadApplicationFiles(ApplicationFiles applicationFiles, CancellationToken? ct = default(CancellationToken?))
        {
            // While this flag is set, the Server property falls back to the live server. It is
            // cleared in the finally block so that a failed upload does not leave the fallback
            // switched on for later calls.
            supportTask = true;
            RestRequest request = new RestRequest(UploadApplicationFilesUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(applicationFiles);

            try
            {
                await Execute(request, ct);
                // Success is reported even when the service answers 204, unlike UploadPhoto, which
                // returns false on 204.
                return true;
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }
            finally 
            {
                supportTask = false;
            }
            //Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            //There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            //i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<Int32> UploadDeviceRegistration(Device device, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(RegisterDeviceRequestUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(device);

            try
            {
                // Returns -1 when the request is unauthorised. Other errors propagate to the
                // caller.
                return await Execute<Int32>(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return -1 if the service raises a 401 Unauthorised response
                return -1;
            }
            // Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            // There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            // i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<Boolean> SetSyncHistoryAsComplete(int syncDeviceHistoryId, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(SetSyncDeviceHistoryEndDateRequestUri, HttpMethod.Post);
            AddRequestAttributes(request);
            // Only the id is sent as the request body.
            request.AddBody(syncDeviceHistoryId);

            try
            {
                return await Execute(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }

            // Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            // There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            // i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<Boolean> UpdateSyncHistoryUploadCount(UploadSummary uploadSummary, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(UpdateSyncDeviceHistoryUploadCountRequestUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(uploadSummary);

            try
            {
                return await Execute(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }
            // Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            // There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            // i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<Boolean> AcceptVisit(int callfileVisitId, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(AcceptVisitUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(callfileVisitId);

            try
            {
                return await Execute(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }
            // Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            // There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            // i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<Boolean> DeclineVisit(int callfileVisitId, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(DeclineVisitUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(callfileVisitId);

            try
            {
                await Execute(request, ct);
                // A 204 response still counts as declined here, whereas AcceptVisit returns false
                // on 204.
                return true;
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }
            // Don't catch WebException, which is raised when a non-200 or timeout response is received, allow it to time out and be stored in sending queue for next try
            // There shouldn't be any other exceptions thrown that indicate a failed upload, because the webservice always responds with 200 when an upload is successful.
            // i.e. We should resend this upload if there has been a WebException or any other unknown exception raised
        }

        public async Task<Boolean> FlagSupportTaskAsComplete(DeviceSupportType supportType, CancellationToken? ct = default(CancellationToken?))
        {
            RestRequest request = new RestRequest(FlagSupportTaskCompleteUri, HttpMethod.Post);
            AddRequestAttributes(request);
            request.AddBody(supportType);

            try
            {
                // This returns false when the service answers 204.
                return await Execute(request, ct);
            }
            catch (UnauthorisedHttpException)
            {
                // Return false if the service raises a 401 Unauthorised response
                return false;
            }
        }
        #endregion IRestApi Members

        #region Exposed Properties

        public IEventLog EventLog
        {
            get
            {
                return _EventLog;
            }
        }

        public IReachCredentialStore CredentialStore
        {
            get
            {
                return _CredentialStore;
            }
        }

        /// <summary>
        /// Holds the server's time from the last response that carried the header, and null
        /// otherwise. Because it is reset by each request, concurrent calls on one instance
        /// overwrite each other.
        /// </summary>
        public DateTime? ResponseDateTime { get; private set; }
        #endregion Exposed Properties

        #region Impl
        /// <summary>
        /// Sends the request and returns the deserialised body. Status codes are mapped to
        /// exceptions by CheckResponse, and a new client is built and disposed on every call.
        /// </summary>
        protected async Task<T> Execute<T>(RestRequest request, CancellationToken? ct = default(CancellationToken?)) where T : new()
        {
            using (RestClient client = GetClient())
            {
                WriteToLog(EventSeverity.InformationOnly, string.Format("Requesting URL: {0}/{1}", client.BaseUrl, request.Resource));

                IRestResponse<T> response;
                try
                {
                    // When the caller gives no token, the request is cancelled after the one-hour
                    // default. A caller's token replaces this default rather than combining with
                    // it.
                    response = await client.Execute<T>(request, ct.HasValue ? ct.Value : GetDefaultTimeoutToken);
                }
                catch (AggregateException agEx)
                {
                    HandleAggregateException(agEx);
                    throw;
                }
                catch (WebException webEx)
                {
                    HandleWebException(webEx);
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }

                CheckResponse(response, response.Data, true);

                return response.Data;
            }
        }

        /// <summary>
        /// Sends a request that expects no body back. Returns false for 204 and true for any other
        /// response that passes CheckResponse.
        /// </summary>
        protected async Task<Boolean> Execute(RestRequest request, CancellationToken? ct = default(CancellationToken?))
        {
            using (RestClient client = GetClient())
            {
                WriteToLog(EventSeverity.InformationOnly, string.Format("Requesting URL: {0}/{1}", client.BaseUrl, request.Resource));

                IRestResponse response;
                try
                {
                    response = await client.Execute(request, ct.HasValue ? ct.Value : GetDefaultTimeoutToken);
                }
                catch (AggregateException ae)
                {
                    HandleAggregateException(ae);
                    throw;
                }
                catch (WebException webEx)
                {
                    HandleWebException(webEx);
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }

                //The webservice will raise a HTTP 204 if there is no data to return and so we return false, otherwise we return true after CheckResponse has dealt with any
                //non-http 200, which will cause an exception
                CheckResponse(response);

                // A 204 reaches this point because CheckResponse does not reject it. It means the
                // service had nothing to return, so callers get false instead of an error.
                if (response.StatusCode == HttpStatusCode.NoContent)
                {
                    return false;
                }

                return true;
            }
        }

        protected void HandleWebException(WebException we)
        {
            WriteToLog(EventSeverity.Error, string.Format("Error occurred attemting to contact webservice and an application exception has been raised with message = '{0}'", we.Message));
            // This method always throws, so the rethrow in the caller never runs. The original
            // WebException is kept as the inner exception.
            throw new Exception(string.Format("Error retrieving response. webex.StatusCode = {0}. Error description is '{1}'", we.Status, we.Message), we);
        }

        /// <summary>
        /// Logs every inner exception. Connection failures become CannotConnectToServiceException,
        /// and a WebException becomes a general Exception that wraps it.
        /// </summary>
        protected void HandleAggregateException(AggregateException ae)
        {
            WebException we = null;
            foreach (var innerEx in ae.InnerExceptions)
            {
                if (innerEx is WebException)
                {
                    we = (WebException)innerEx;
                    WriteToLog(EventSeverity.Error, string.Format("Error occurred attemting to contact webservice and an application exception has been raised with message = '{0}'", we.Message));
                }
                else if (innerEx as System.Net.Http.HttpRequestException != null)
                {

                    WriteToLog(EventSeverity.Error, string.Format("RequestException occurred attempting to contact webservice '{0}'", ((HttpRequestException)innerEx).Message));
                    // Connection failures, timeouts and the Java IO error are rethrown as
                    // CannotConnectToServiceException at the first matching inner exception. Any
                    // inner exceptions after it are never examined or logged.
                    throw new CannotConnectToServiceException(string.Format("Webservice not found. {0}", ((HttpRequestException)innerEx).Message));
                }
                else if (innerEx as System.Threading.Tasks.TaskCanceledException != null)
                {
                    WriteToLog(EventSeverity.Error, string.Format("Timeout (TaskCanceled) Exception occurred attempting to contact webservice '{0}'", ((TaskCanceledException)innerEx).Message));
                    throw new CannotConnectToServiceException(string.Format("TaskCanceled exception when webservice call timed out. {0}", ((TaskCanceledException)innerEx).Message));
                }
                else if (innerEx.GetType().ToString().Equals("Java.Io.IoException", StringComparison.CurrentCultureIgnoreCase))
                {
                    WriteToLog(EventSeverity.Error, string.Format("Native Java Exception occurred attempting to contact webservice '{0}'", innerEx.Message));
                    throw new CannotConnectToServiceException(string.Format("Java exception when webservice not found. {0}", innerEx.Message));
                }
                else
                {
                    WriteToLog(EventSeverity.Error, string.Format("Error occurred attempting to contact webservice '{0}'", innerEx.Message));
                }
            }

            // A WebException is thrown only after all inner exceptions have been logged. If
            // several are present, the last one found is used. When none of them matches a known
            // case, this method returns normally and the caller rethrows the original
            // AggregateException.
            if (we != null)
            {
                throw new Exception(string.Format("Error sending request. webex.StatusCode = {0}. Error description is '{1}'", we.Status, we.Message), we);
            }
        }

        /// <summary>
        /// Throws for 401, 404, 500, 502, 406 and 400 with a description, and passes every other
        /// status through. The return value only reports whether data is missing when
        /// includeDataCheck is set.
        /// </summary>
        private bool CheckResponse(IRestResponse response, object data = null, bool includeDataCheck = false)
        {
            // There was an error and one was raised by RestSharp.
            // Check that this wasn't a secure service raising login error.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WriteToLog(EventSeverity.Warning, string.Format("Webservice response is unauthorized"));
                // The credential is included in the exception when one is available, so handlers
                // can see which login was refused.
                if (_Credential != null)
                {
                    throw new UnauthorisedHttpException(_Credential.UserName, _Credential.Password);
                }
                else
                {
                    throw new UnauthorisedHttpException();
                }
            }

            // This runs only after the 401 check, so an unauthorised response never updates
            // ResponseDateTime, while 404, 500 and the other error responses still do.
            ReadResponseDateTime(response);

            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WriteToLog(EventSeverity.Warning, string.Format("Cannot connect to webservice due to not found message"));
                throw new CannotConnectToServiceException("Webservice not found");
            }

            if (response.StatusCode == HttpStatusCode.BadGateway)
            {
                WriteToLog(EventSeverity.Warning, string.Format("Cannot connect to webservice due to bad gateway message"));
                throw new CannotConnectToServiceException("Webservice has bad gateway");
            }

            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                WriteToLog(EventSeverity.Warning, string.Format("Cannot connect to webservice due to internal server error message"));
                throw new CannotConnectToServiceException("Webservice has internal server error");
            }

            // A 400 response is turned into an exception only when it has a status description. A
            // 400 without one passes through and is treated as success.
            if (response.StatusCode == HttpStatusCode.BadRequest && !string.IsNullOrEmpty(response.StatusDescription))
            {
                WriteToLog(EventSeverity.Error, string.Format("Webservice response has raised a bad request and an application exception has been raised with message = '{0}'", response.StatusDescription));
                throw new Exception(string.Format("Error retrieving response.  Error description is '{0}'", response.StatusDescription));
            }

            // A 406 response is passed on as NotAcceptableException carrying the server's
            // description, so callers can tell it apart from connection failures.
            if (response.StatusCode == HttpStatusCode.NotAcceptable)
            {
                WriteToLog(EventSeverity.Warning, string.Format("NotAcceptable status code returned from webservice"));
                throw new NotAcceptableException(response.StatusDescription);
            }

            // include a null check
            if (includeDataCheck && data == null)
            {
                return false;
            }

            return true;
        }

        private RestClient GetClient()
        {
            // A missing Server or an empty SyncUrl fails here with an ArgumentException, before
            // any request is sent. This exception does not pass through CheckResponse.
            if (Server == null || String.IsNullOrEmpty(Server.SyncUrl))
            {
                throw new ArgumentException("Invalid sync server - no url.");
            }

            var client = new RestClient(Server.SyncUrl);
            client.Authenticator = _Authenticator;
            client.HttpClientFactory = _HttpClientFactory;
            client.Timeout = DefaultTimeoutTimespan;
            // Status codes are not turned into exceptions by the client, so CheckResponse is the
            // only place where 401, 404, 500 and similar responses become exceptions; turning this
            // off would bypass that mapping.
            client.IgnoreResponseStatusCode = true;
            
            // Reset the response date times - instances of RestApi are shared at present...
            ResponseDateTime = null;

            return client;
        }

        private CancellationToken GetDefaultTimeoutToken
        {
            get
            {
                // Each read creates a new source that cancels one hour from now. The source is
                // never disposed.
                return new CancellationTokenSource(DefaultTimeoutTimespan).Token;
            }
        }

        private TimeSpan DefaultTimeoutTimespan
        {
            get
            {
                // One hour is used both as the client timeout and as the default cancellation, so
                // any long upload has to finish within it.
                return new TimeSpan(1, 0, 0); // 1 hour
            }
        }

        private void ReadResponseDateTime(IRestResponse response)
        {
            // Extract unified response date time from headers
            if (response != null && response.Headers != null)
            {
                // The key comparison is ordinal and case-sensitive, so a header sent as
                // "webresponsedatetime" is not found. When no header matches, FirstOrDefault
                // returns a default pair with a null Key, which the next check relies on.
                KeyValuePair<String, IEnumerable<string>> webResponseDateHeader = response.Headers.FirstOrDefault(h => h.Key.Equals(WebResponseDateTimeHeaderKey));
                if (webResponseDateHeader.Key != null && webResponseDateHeader.Value != null)
                {                    
                    // Only the first value of the header is used, and any later values are
                    // ignored.
                    String webResponseDateString = webResponseDateHeader.Value.FirstOrDefault<String>();
                    if (!String.IsNullOrWhiteSpace(webResponseDateString))
                    {
                        // The header must match "dd/MM/yyyy HH:mm:ss" exactly, so "05/03/2024
                        // 14:07:09" parses to 5 March, 14:07:09. Any other layout makes ParseExact
                        // throw a FormatException, which fails the whole call.
                        ResponseDateTime = DateTime.ParseExact(webResponseDateString, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        private void AddRequestAttributes(RestRequest request)
        {
            // The JSON serializer is set for each request so that bodies added afterwards are
            // written with it. For an upload, AddRequestAttributes must therefore be called before
            // AddBody.
            request.Serializer = new ReachJsonNetSerializer();
        }

        /// <summary>
        /// Logging is skipped when no event log could be resolved.
        /// </summary>
        private void WriteToLog(EventSeverity severity, String message)
        {
            if (EventLog != null)
            {
                EventLog.Log(severity, message);
            }
        }

        private void WriteExceptionToLog(Exception exception, String message)
        {
            if (EventLog != null)
            {
                EventLog.LogException(exception, message);
            }
        }
        #endregion Impl
    }
}
