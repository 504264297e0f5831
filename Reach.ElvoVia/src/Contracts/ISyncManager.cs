/*
 * Offers the same data operations as IRestApi apart from version checks and login, but each wraps
 * the value the matching REST call yields inside SyncResultData<T>, and each requires a
 * non-nullable CancellationToken rather than an optional one. Post methods keep the bool success
 * value of the matching upload, and DevicePost keeps its int.
 */
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Collections;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Sync;

namespace Reach.ElvoVia.Contracts
{
    public interface ISyncManager
    {
        /// <summary>
        /// Settable sync history id held on the manager; SetSyncHistoryAsComplete still takes the
        /// id explicitly and does not read this property.
        /// </summary>
        int DeviceSyncHistoryId { get; set; }

        Task<SyncResultData<Callfile>> GetCallfile(int callfileId, CancellationToken token);
        /// <summary>
        /// The last sync time stays a string here, matching the REST call it mirrors.
        /// </summary>
        Task<SyncResultData<CallfileSyncDown>> SyncDownSummary(string lastSyncDownTime, bool includeInactiveCampaignsAndCallfiles, CancellationToken token);
        Task<SyncResultData<SyncDownCampaignSummary>> GetSyncDownCampaignSummary(string lastSyncDownTime, CancellationToken token);
        Task<SyncResultData<Campaign>> GetCampaign(int campaignId, CancellationToken cancelToken);
        Task<SyncResultData<SyncDownOutletSummary>> GetSyncDownOutletSummary(string lastSyncDownTime, CancellationToken token);
        Task<SyncResultData<Outlet>> GetOutlet(int outletId, string companyIds, CancellationToken token);
        Task<SyncResultData<CallfileVisitCollection>> GetUnassignedVisits(int campaignId, string searchText, CancellationToken token);
        Task<SyncResultData<CampaignCollection>> GetCampaignsWithUnassignedVisits(CancellationToken cancelToken);
        Task<SyncResultData<bool>> PhotoPost(Photo photo, CancellationToken token);
        Task<SyncResultData<bool>> SurveyResponsePost(SurveyResponse surveyResponse, CancellationToken token);
        Task<SyncResultData<bool>> ApplicationFilesPost(ApplicationFiles applicationFiles, CancellationToken token);
        /// <summary>
        /// Device registration is the only post whose wrapped result is an int rather than a bool.
        /// </summary>
        Task<SyncResultData<int>> DevicePost(Data.WebDto.Device device, CancellationToken token);
        Task<SyncResultData<bool>> SetSyncHistoryAsComplete(int syncDeviceHistoryId, CancellationToken token);
        Task<SyncResultData<bool>> UpdateSyncHistoryUploadCount(UploadSummary uploadSummary, CancellationToken token);
        Task<SyncResultData<bool>> AcceptVisit(int callfileVisitId, CancellationToken token);
        Task<SyncResultData<bool>> DeclineVisit(int callfileVisitId, CancellationToken token);
        Task<SyncResultData<ApplicationFiles>> GetDatabaseToOverrideCurrent(int userId, CancellationToken token);
        Task<SyncResultData<bool>> FlagSupportTaskAsComplete(DeviceSupportType supportType, CancellationToken token);
    }
}
