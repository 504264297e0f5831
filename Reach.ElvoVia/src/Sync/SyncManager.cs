/*
 * Wraps each REST API call in a shared handler that turns its outcome into a sync result holding a
 * SyncCodes value and, on success, the returned data. Most methods start the API call and pass the
 * task to ExecuteSyncOperation. Some then rename the success code to Created or
 * SupportWorkCompleted for their callers. The file upload has its own handler so that a false
 * reply can be reported as Unauthorised. A missing REST API or event log is resolved from the Mvx
 * container, and lookup failures are ignored.
 */
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using System;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Collections;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;
using System.Net.Http;
using System.Threading;

namespace Reach.ElvoVia.Sync
{
    public class SyncManager : ISyncManager
    {
        private IRestApi _restApi;
        private IEventLog _eventLog;

        /// <summary>
        /// A failed container lookup leaves the field null; for the event log this turns logging
        /// into a no-op.
        /// </summary>
        public SyncManager(IRestApi restapi, IEventLog eventLog)
        {
            _restApi = restapi;
            _eventLog = eventLog;

            if (_restApi == null)
            {
                try
                {
                    _restApi = Mvx.Resolve<IRestApi>();
                }
                catch (Exception) { }
            }

            if (_eventLog == null)
            {
                try
                {
                    _eventLog = Mvx.Resolve<IEventLog>();
                }
                catch (Exception) { }
            }

        }

        public int DeviceSyncHistoryId { get; set; }

        public IEventLog EventLog { get { return _eventLog; } }

        /// <summary>
        /// The caller starts the task and it is only awaited here, so its faults surface at the
        /// await and are mapped. CannotConnectToServiceException gives NoConnection,
        /// NotAcceptableException gives UserPostCodeInvalid, and anything else is logged with its
        /// stack trace and gives Failed. C# requires the specific catches to come before the
        /// general one.
        /// </summary>
        public async Task<SyncResultData<T>> ExecuteSyncOperation<T>(string name, Task<T> action)
        {
            try
            {
                var result = await action;
                // Only a completed task yields Successful together with its data; the failure
                // results carry just a code.
                return new SyncResultData<T>(SyncCodes.Successful, result);
            }
            catch (CannotConnectToServiceException)
            {
                WriteToLog(EventSeverity.Warning, name + " - No connection");

                return new SyncResultData<T>(SyncCodes.NoConnection);
            }
            catch (NotAcceptableException ex)
            {
                WriteToLog(EventSeverity.Warning, string.Format(name + " - NotAcceptableException - {0}", ex.Message));

                return new SyncResultData<T>(SyncCodes.UserPostCodeInvalid);
            }
            catch (Exception ex)
            {
                WriteToLog(EventSeverity.Error, string.Format(name + " - Failed webservice call - '{0}'. ### StackTrace = '{1}'", ex.Message, ex.StackTrace));

                return new SyncResultData<T>(SyncCodes.Failed);
            }
        }

        #region GET

        /// <summary>
        /// The GET wrappers pass their arguments straight to the matching REST call and return the
        /// shared handler's result, with Successful as the success code.
        /// </summary>
        public async Task<SyncResultData<Callfile>> GetCallfile(int callfileId, CancellationToken token)
        {
            return await ExecuteSyncOperation("Get Callfile", _restApi.GetCallfile(callfileId, token));
        }

        public async Task<SyncResultData<CallfileSyncDown>> SyncDownSummary(string lastSyncDownTime, bool includeInactiveCampaignsAndCallfiles, CancellationToken token)
        {
            return await ExecuteSyncOperation("Get SyncDownSummary", _restApi.SyncDownSummary(lastSyncDownTime, includeInactiveCampaignsAndCallfiles, token));
        }

        public async Task<SyncResultData<SyncDownCampaignSummary>> GetSyncDownCampaignSummary(string lastSyncDownTime, CancellationToken token)
        {
            return await ExecuteSyncOperation("Get GetSyncDownCampaignSummary", _restApi.SyncDownCampaignSummary(lastSyncDownTime, token));
        }

        public async Task<SyncResultData<Campaign>> GetCampaign(int campaignId, CancellationToken token)
        {
            return await ExecuteSyncOperation("Get Campaign", _restApi.GetCampaign(campaignId, token));
        }

        public async Task<SyncResultData<SyncDownOutletSummary>> GetSyncDownOutletSummary(string lastSyncDownTime, CancellationToken token)
        {
            return await ExecuteSyncOperation("Get Campaign", _restApi.SyncDownOutletSummary(lastSyncDownTime, token));
        }

        public async Task<SyncResultData<Outlet>> GetOutlet(int outletId, string companyIds, CancellationToken token)
        {
            return await ExecuteSyncOperation("Get Outlet", _restApi.GetOutlet(outletId, companyIds, token));
        }
        

        #endregion

        #region POST

        public async Task<SyncResultData<CallfileVisitCollection>> GetUnassignedVisits(int campaignId, string searchText, CancellationToken token)
        {
            return await ExecuteSyncOperation("Get UnassignedVisits", _restApi.GetUnassignedVisits(campaignId, searchText, token));
        }

        public async Task<SyncResultData<CampaignCollection>> GetCampaignsWithUnassignedVisits(CancellationToken token)
        {
            return await ExecuteSyncOperation("Get CampaignsWithUnassignedVisits", _restApi.GetCampaignsWithUnassignedVisits(token));
        }

        /// <summary>
        /// The upload wrappers return the server's bool reply as data under Successful; a false
        /// reply is not treated as an error here.
        /// </summary>
        public async Task<SyncResultData<bool>> PhotoPost(Photo photo, CancellationToken token)
        {
            return await ExecuteSyncOperation("PhotoPost", _restApi.UploadPhoto(photo, token));
        }

        public async Task<SyncResultData<bool>> SurveyResponsePost(SurveyResponse surveyResponse, CancellationToken token)
        {
            return await ExecuteSyncOperation("SurveyResponsePost", _restApi.UploadSurveyResponse(surveyResponse, token));
        }

        /// <summary>
        /// Handled outside ExecuteSyncOperation so that a false reply maps to Unauthorised and a
        /// true reply to SupportWorkCompleted, the code SupportTasks passes on.
        /// NotAcceptableException is not singled out here, so it ends up as Failed.
        /// </summary>
        public async Task<SyncResultData<bool>> ApplicationFilesPost(ApplicationFiles applicationFiles, CancellationToken token)
        {
            try
            {
                // When no REST API was resolved, a temporary one is built with the event log and
                // null for its other two arguments.
                var result = await (_restApi ?? new RestApi(EventLog, null, null)).UploadApplicationFiles(applicationFiles, token);

                if (!result)
                {
                    WriteToLog(EventSeverity.Warning, "Upload Application files - Unauthorised");

                    return new SyncResultData<bool>(SyncCodes.Unauthorised);
                }

                return new SyncResultData<bool>(SyncCodes.SupportWorkCompleted, true);
            }
            catch (CannotConnectToServiceException)
            {
                WriteToLog(EventSeverity.Warning, "Upload Application files - No connection");

                return new SyncResultData<bool>(SyncCodes.NoConnection);
            }
            catch (Exception ex)
            {
                WriteToLog(EventSeverity.Error, string.Format("Upload Application files - Failed webservice call - '{0}'. ### StackTrace = '{1}'", ex.Message, ex.StackTrace));

                return new SyncResultData<bool>(SyncCodes.Failed);
            }
        }
        #endregion

        /// <summary>
        /// A successful registration is reported as Created instead of Successful, and the returned
        /// int is kept as the data. Other codes pass through unchanged.
        /// </summary>
        public async Task<SyncResultData<int>> DevicePost(Data.WebDto.Device device, CancellationToken token)
        {
            var result = await ExecuteSyncOperation("DevicePost", _restApi.UploadDeviceRegistration(device, token));

            if (result.Code == SyncCodes.Successful)
            {
                result.Code = SyncCodes.Created;
            }

            return result;
        }

        /// <summary>
        /// Same remapping as DevicePost: Successful becomes Created, so callers check for Created
        /// on success.
        /// </summary>
        public async Task<SyncResultData<bool>> SetSyncHistoryAsComplete(int syncDeviceHistoryId, CancellationToken token)
        {
            var result = await ExecuteSyncOperation("SetSyncHistoryAsComplete", _restApi.SetSyncHistoryAsComplete(syncDeviceHistoryId, token));

            if (result.Code == SyncCodes.Successful)
            {
                result.Code = SyncCodes.Created;
            }

            return result;
        }

        /// <summary>
        /// Also maps Successful to Created, so both sync-history updates report success the same
        /// way.
        /// </summary>
        public async Task<SyncResultData<bool>> UpdateSyncHistoryUploadCount(UploadSummary uploadSummary, CancellationToken token)
        {
            var result = await ExecuteSyncOperation("UpdateSyncHistoryUploadCount", _restApi.UpdateSyncHistoryUploadCount(uploadSummary, token));

            if (result.Code == SyncCodes.Successful)
            {
                result.Code = SyncCodes.Created;
            }

            return result;
        }

        /// <summary>
        /// Accept and decline keep the plain Successful code along with the server's bool reply.
        /// </summary>
        public async Task<SyncResultData<bool>> AcceptVisit(int callfileVisitId, CancellationToken token)
        {
            return await ExecuteSyncOperation("AcceptVisit", _restApi.AcceptVisit(callfileVisitId, token));
        }

        public async Task<SyncResultData<bool>> DeclineVisit(int callfileVisitId, CancellationToken token)
        {
            return await ExecuteSyncOperation("DeclineVisit", _restApi.DeclineVisit(callfileVisitId, token));
        }

        /// <summary>
        /// Successful becomes SupportWorkCompleted; SupportTasks.OverrideDatabase writes the
        /// database only when it sees that code and non-null content.
        /// </summary>
        public async Task<SyncResultData<ApplicationFiles>> GetDatabaseToOverrideCurrent(int userId, CancellationToken token)
        {
            var result = await ExecuteSyncOperation("GetDatabaseToOverrideCurrent", _restApi.GetDatabaseToOverrideCurrent(userId, token));

            if (result.Code == SyncCodes.Successful)
            {
                result.Code = SyncCodes.SupportWorkCompleted;
            }

            return result;
        }

        /// <summary>
        /// Also renamed to SupportWorkCompleted, and OverrideDatabase returns that code as its own
        /// result after a successful write.
        /// </summary>
        public async Task<SyncResultData<bool>> FlagSupportTaskAsComplete(DeviceSupportType supportType, CancellationToken token)
        {
            var result = await ExecuteSyncOperation("FlagSupportTaskAsComplete", _restApi.FlagSupportTaskAsComplete(supportType, token));

            if (result.Code == SyncCodes.Successful)
            {
                result.Code = SyncCodes.SupportWorkCompleted;
            }

            return result;
        }

        /// <summary>
        /// Goes through the EventLog property, so a null log drops the message without error.
        /// </summary>
        private void WriteToLog(EventSeverity severity, string message)
        {
            if (EventLog != null)
            {
                EventLog.Log(severity, message);
            }
        }
    }
}
