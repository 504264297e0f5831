/*
 * Asynchronous client contract for the web server, covering version checks, login, downloads of
 * callfiles, campaigns, outlets, unassigned visits and sync summaries, and uploads of photos,
 * survey responses, application files, device registrations and sync history. Every call takes a
 * nullable cancellation token that defaults to null, so callers may omit it. It also exposes the
 * credential store and the server's reported time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts
{
    public interface IRestApi
    {
        /// <summary>
        /// The UTC time as specified by the server
        /// </summary>
        DateTime? ResponseDateTime { get; }

        /// <summary>
        /// Read-only access to the credential store the client holds.
        /// </summary>
        IReachCredentialStore CredentialStore { get; }

        /// <summary>
        /// Version information comes back as a web DTO type rather than a Data entity.
        /// </summary>
        Task<Data.WebDto.VersionInformation> GetVersionInformation(CancellationToken? ct = null);
        Task<ApplicationDetail> GetLatestVersion(CancellationToken? ct = null);
        /// <summary>
        /// Takes no credentials argument; the result pairs a User with a LoginCodes value.
        /// </summary>
        Task<System.Tuple<User, Enums.LoginCodes>> Login(CancellationToken? ct = null);
        Task<Callfile> GetCallfile(int callfileId, CancellationToken? ct = null);
        /// <summary>
        /// The last sync time is passed as a string, and the flag decides whether inactive
        /// campaigns and callfiles are included.
        /// </summary>
        Task<CallfileSyncDown> SyncDownSummary(string lastSyncDownTime, bool includeInactiveCampaignsAndCallfiles,
            CancellationToken? ct = null);
        Task<Campaign> GetCampaign(int campaignId, CancellationToken? ct = null);
        Task<SyncDownCampaignSummary> SyncDownCampaignSummary(string lastSyncDownTime, CancellationToken? ct = null);
        /// <summary>
        /// Company ids are passed together as one string, not as a list.
        /// </summary>
        Task<Outlet> GetOutlet(int outletId, string companyIds, CancellationToken? ct = null);
        Task<Data.Collections.CallfileVisitCollection> GetUnassignedVisits(int campaignId, string searchText, CancellationToken? ct = null);
        Task<Data.Collections.CampaignCollection> GetCampaignsWithUnassignedVisits(CancellationToken? ct = null);
        Task<SyncDownOutletSummary> SyncDownOutletSummary(string lastSyncDownTime,
            CancellationToken? ct = null);

        Task<ApplicationFiles> GetDatabaseToOverrideCurrent(int userId, CancellationToken? ct = null);
        Task<bool> UploadPhoto(Photo photo, CancellationToken? ct = null);
        Task<bool> UploadSurveyResponse(SurveyResponse surveyResponse, CancellationToken? ct = null);
        Task<bool> UploadApplicationFiles(ApplicationFiles applicationFiles, CancellationToken? ct = null);
        
        /// <summary>
        /// Device registration yields an int, unlike the other uploads, which yield a bool.
        /// </summary>
        Task<int> UploadDeviceRegistration(Data.WebDto.Device device, CancellationToken? ct = null);
        Task<bool> SetSyncHistoryAsComplete(int syncDeviceHistoryId, CancellationToken? ct = null);
        /// <summary>
        /// Takes an UploadSummary describing the upload count to record against sync history.
        /// </summary>
        Task<bool> UpdateSyncHistoryUploadCount(UploadSummary uploadSummary,
            CancellationToken? ct = null);
        Task<bool> AcceptVisit(int callfileVisitId, CancellationToken? ct = null);
        Task<bool> DeclineVisit(int callfileVisitId, CancellationToken? ct = null);
        /// <summary>
        /// A DeviceSupportType value selects which support task is flagged as complete.
        /// </summary>
        Task<bool> FlagSupportTaskAsComplete(Enums.DeviceSupportType supportType,
            CancellationToken? ct = null);
    }
}
