/*
 * Downloads server changes since the current user's last sync in three ordered stages: callfiles,
 * then campaigns, then outlets. The callfile stage stores each changed callfile and collects
 * campaign and outlet ids that are referenced but not yet stored locally. Those lists are handed
 * on, and the later stages add ids the server reports as changed. Each stage writes its result
 * code into SyncCodes and ends the run with false on failure. The callfile stage also marks the
 * device sync history as complete, which relies on the DeviceSyncHistoryId that the device
 * registration task stores on the shared sync manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
    public class DownloadDataSyncTask : BaseSyncTask
    {
        /// <summary>
        /// Receives debug and information messages for each stage and each downloaded item.
        /// </summary>
        private IEventLog _EventLog;

        private IApplication _Application;

        /// <summary>
        /// Makes all server calls and holds DeviceSyncHistoryId, which SetSyncHistoryAsComplete
        /// needs to be above zero.
        /// </summary>
        private ISyncManager _SyncManager;

        private ITextProvider _TextProvider;

        private ICampaignData _CampaignData;
        private IOutletData _OutletData;
        private IStoragePathProvider _StoragePathProvider;
        private ICampaignUserActionsData _CampaignUserActionsData;
        /// <summary>
        /// Stores each downloaded callfile; used directly rather than passed in like the other data
        /// stores.
        /// </summary>
        private ICallfileData _CallFileData;

        private string _SyncProgressCallfileDownloadCompleteText;
        private string _SyncProgressCallfileDownloadOngoingText;

        private string _SyncProgressCampaignDownloadCompleteText;
        private string _SyncProgressCampaignDownloadOngoingText;

        private string _SyncProgressOutletDownloadCompleteText;
        private string _SyncProgressOutletDownloadOngoingText;

        private const string ResourceFileName = "SyncViewModel";

        /// <summary>
        /// Keeps the services and resolves the progress texts once so later progress updates do no
        /// lookups. All three "complete" texts come from the same SyncProgressDownloadComplete key;
        /// only the "ongoing" texts differ per stage.
        /// </summary>
        public DownloadDataSyncTask(IEventLog eventLog, IApplication application, ISyncManager syncManager, ITextProvider textProvider, ICampaignData campaignData, IOutletData outletData, IStoragePathProvider storagePathProvider, ICampaignUserActionsData campaignUserActionsData, ICallfileData callfileData)
        {
            _EventLog = eventLog;
            _Application = application;
            _SyncManager = syncManager;
            _TextProvider = textProvider;
            _CampaignData = campaignData;
            _OutletData = outletData;
            _StoragePathProvider = storagePathProvider;
            _CampaignUserActionsData = campaignUserActionsData;
            _CallFileData = callfileData;

            _SyncProgressCallfileDownloadCompleteText = textProvider.GetLocalisedString("SyncProgressDownloadComplete", ResourceFileName);
            _SyncProgressCallfileDownloadOngoingText = textProvider.GetLocalisedString("SyncProgressDownloadOngoing", ResourceFileName);

            _SyncProgressCampaignDownloadCompleteText = textProvider.GetLocalisedString("SyncProgressDownloadComplete", ResourceFileName);
            _SyncProgressCampaignDownloadOngoingText = textProvider.GetLocalisedString("SyncProgressCampaignDownloadOngoing", ResourceFileName);

            _SyncProgressOutletDownloadCompleteText = textProvider.GetLocalisedString("SyncProgressDownloadComplete", ResourceFileName);
            _SyncProgressOutletDownloadOngoingText = textProvider.GetLocalisedString("SyncProgressOutletDownloadOngoing", ResourceFileName);
        }

        /// <summary>
        /// Entry point called by the base sync task; the whole result comes from DoDownload.
        /// </summary>
        protected override async Task<bool> ExecuteTask(CancellationToken cancellationToken)
        {
            return await DoDownload(cancellationToken);
        }

        /// <summary>
        /// Runs the three stages in order, passing the callfile stage's id lists to the campaign
        /// and outlet stages. Returns false at the first failed stage and leaves later stages
        /// unrun. Cancellation throws OperationCanceledException instead of returning false.
        /// </summary>
        private async Task<bool> DoDownload(CancellationToken cancellationToken)
        {
            var application = _Application;
            var eventLog = _EventLog;

            var syncManager = _SyncManager;
            var campaignData = _CampaignData;
            var outletData = _OutletData;
            var storagePathProvider = _StoragePathProvider;
            var campaignUserActionsData = _CampaignUserActionsData;

            // Reset the "last sync" date if it's null
            if (application.CurrentUser.LastSyncGcTime == null)
            {
                // Writes the fallback back onto the user, so the log line below can read .Value
                // safely. For example, a user who has never synced is logged as "1900-01-01
                // 00:00:00", which asks the server for everything.
                application.CurrentUser.LastSyncGcTime = new DateTime(1900, 1, 1);
            }

            eventLog.Log(EventSeverity.Debug, "Beginning Sync Download for User: {Email} , last sync was: {LastSyncGcTime}", application.CurrentUser.Email, application.CurrentUser.LastSyncGcTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));

            #region Download data from server
            //==================================
            // Grab callfiles
            //==================================

            var callFileDownloadResult = await DoCallfileDownload(application, eventLog, cancellationToken, syncManager, campaignData, outletData);
            // SyncCodes is overwritten after every stage, so after the run it holds the code of
            // the last stage reached.
            this.SyncCodes = callFileDownloadResult.Code;

            if (!callFileDownloadResult.Success)
            {
                return false;
            }

            eventLog.Log(EventSeverity.Debug, "Callfile Download complete for User: {Email}, checking for campaign changes", application.CurrentUser.Email);

            // Don't forget if we've been cancelled
            cancellationToken.ThrowIfCancellationRequested();

            //==================================
            // Grab campaigns
            //==================================

            var campaignDownloadResult = await DoCampaignDownload(application, eventLog, campaignData, storagePathProvider, syncManager, callFileDownloadResult.CampaignIdsToRefresh, campaignUserActionsData, cancellationToken);
            // Item1 is the stage's success flag and Item2 its code, which is the last per-campaign
            // code if any campaign was fetched.
            this.SyncCodes = campaignDownloadResult.Item2;

            if (!campaignDownloadResult.Item1)
            {
                return false;
            }

            // Don't forget if we've been cancelled
            cancellationToken.ThrowIfCancellationRequested();

            eventLog.Log(EventSeverity.Debug, "Campaign Download complete for User: {Email}, checking for outlet changes", application.CurrentUser.Email);

            //==================================
            // Grab outlets
            //==================================

            var outletDownLoadResult = await DoOutletDownload(callFileDownloadResult.OutletIdsToRefresh, cancellationToken);
            this.SyncCodes = outletDownLoadResult.Item2;

            if (!outletDownLoadResult.Item1)
            {
                return false;
            }

            cancellationToken.ThrowIfCancellationRequested();

            #endregion

            eventLog.Log(EventSeverity.Debug, "Sync Download complete for User: {Email}.", application.CurrentUser.Email);

            return true;
        }

        /// <summary>
        /// Merges outlets changed since the last sync into the ids already queued, then fetches and
        /// stores each one. A code of zero or below, from the summary or any single outlet, stops
        /// the loop and returns false with that code. On success the returned code is the summary's
        /// code, not a per-outlet one.
        /// </summary>
        private async Task<Tuple<bool, SyncCodes>> DoOutletDownload(IList<int> outletIdsToRefresh, CancellationToken token)
        {
            //Get all the outlets for the campaigns we've just downloaded
            var application = _Application;
            var eventLog = _EventLog;

            var campaignData = _CampaignData;
            var outletData = _OutletData;

            // Does not change the user; the fallback only covers a null LastSyncGcTime, and
            // DoDownload has already filled it in.
            var lastSync = this.GetLastSyncTime(application);

            this.Progress.SetText("Checking for Outlets..");
            var lastSyncString = lastSync.Value.ToString("yyyy-MM-dd HH:mm:ss");

            var outletDetails = await this._SyncManager.GetSyncDownOutletSummary(lastSyncString, token);

            // Checked before Data, so a failed summary is reported even if it carries data.
            if (outletDetails.Code <= 0)
            {
                return new Tuple<bool, SyncCodes>(false, outletDetails.Code);
            }

            // With no summary data, only outlets queued by the callfile stage are downloaded.
            if (outletDetails.Data == null)
            {
                UpdateDownloadProgress(0, 0, 0, "No outlets for download.", String.Empty);

                eventLog.Log(EventSeverity.InformationOnly, "No outlets updated since last sync, check if new outlets to get details for");
            }
            else if (outletDetails.Data.SyncDownOutlets != null)
            {
                eventLog.Log(EventSeverity.InformationOnly, string.Format("{0} outlet details have been changed since last sync",
                                                                            outletDetails.Data.SyncDownOutlets.Count));

                //Add the outlets where updated since last sync
                foreach (var syncoutlet in outletDetails.Data.SyncDownOutlets)
                {
                    // The Contains check keeps each id once even if it was queued by a callfile
                    // and also reported as changed. For example, queued [5] plus changed [5, 7]
                    // gives [5, 7].
                    if (!outletIdsToRefresh.Contains(syncoutlet.OutletId))
                    {
                        outletIdsToRefresh.Add(syncoutlet.OutletId);
                    }
                }
            }

            var totalOutlets = outletIdsToRefresh.Count;

            eventLog.Log(EventSeverity.InformationOnly, string.Format("Need to update {0} outlets", totalOutlets));

            var currentOutlet = 1;

            // The company id list is only read from the database when there is something to fetch;
            // it is sent as one comma-joined string such as "3,8".
            var companyIds = string.Empty;
            if (totalOutlets > 0)
            {
                var dbCompanyIds = campaignData.GetCompanyIds();
                if (dbCompanyIds != null)
                {
                    companyIds = string.Join(",", dbCompanyIds);
                }
            }
            else
            {
                // With nothing to fetch, a 0 of 0 update shows the complete state.
                this.UpdateDownloadProgress(0, 0, 0, this._SyncProgressOutletDownloadCompleteText, this._SyncProgressOutletDownloadOngoingText);
            }

            foreach (var outletId in outletIdsToRefresh)
            {
                // The post-increment passes 1 for the first outlet, so three outlets report 1/3,
                // 2/3 and 3/3.
                this.UpdateDownloadProgress(currentOutlet++, totalOutlets, outletId, 
                                            this._SyncProgressOutletDownloadCompleteText, 
                                            this._SyncProgressOutletDownloadOngoingText);

                eventLog.Log(EventSeverity.InformationOnly, string.Format("Downloading outlet {0}", outletId));

                var result = await this._SyncManager.GetOutlet(outletId, companyIds, token);

                if (result.Code <= 0)
                {
                    return new Tuple<bool, SyncCodes>(false, result.Code);
                }

                var outlet = result.Data;

                // A successful call with no data is skipped rather than treated as a failure.
                if (outlet != null)
                {
                    outletData.Insert(outlet);
                }
            }

            return new Tuple<bool, SyncCodes>(true, outletDetails.Code);
        }

        /// <summary>
        /// Works like DoOutletDownload for campaigns, but the returned code is updated after each
        /// campaign. After storing a campaign it resets UserViewedPdf on every stored user action
        /// for it. This lets users see a changed brief as unread.
        /// </summary>
        private async Task<Tuple<bool, SyncCodes>> DoCampaignDownload(IApplication application,
                                                                        IEventLog eventLog, 
                                                                        ICampaignData campaignData,
                                                                        IStoragePathProvider storagePathProvider,
                                                                        ISyncManager syncManager,
                                                                        IList<int> campaignIdsToRefresh,
                                                                        ICampaignUserActionsData campaignUserActionsData,
                                                                        CancellationToken cancellationToken)
        {
            var lastSync = this.GetLastSyncTime(application);

            this.Progress.SetText("Checking for Campaigns..");
            var lastSyncString = lastSync.Value.ToString("yyyy-MM-dd HH:mm:ss");

            var campaignSummary = await syncManager.GetSyncDownCampaignSummary(lastSyncString, cancellationToken);
            var campaignSummarySyncCode = campaignSummary.Code;
            var campaignResult = campaignSummary.Data;

            // A failing summary code ends the stage before any queued campaign is fetched.
            if (campaignSummarySyncCode <= 0)
            {
                return new Tuple<bool, SyncCodes>(false, campaignSummarySyncCode);
            }

            if (campaignResult == null)
            {
                this.UpdateDownloadProgress(0, 0, 0, "No campaigns for download.", String.Empty);

                eventLog.Log(EventSeverity.InformationOnly, "No campaigns updated since last sync, check if new campaigns to get details for");
            }
            else if (campaignResult.SyncDownCampaigns != null)
            {
                eventLog.Log(EventSeverity.InformationOnly, string.Format("{0} campaign details have been changed since last sync",
                                                                                 campaignResult.SyncDownCampaigns.Count));

                //Add any campaigns that have changed since last sync
                foreach (var syncCampaign in campaignResult.SyncDownCampaigns)
                {
                    // Prevents a duplicate fetch when a campaign was queued by a callfile and also
                    // reported as changed.
                    if (!campaignIdsToRefresh.Contains(syncCampaign.CampaignId))
                    {
                        campaignIdsToRefresh.Add(syncCampaign.CampaignId);
                    }
                }
            }

            var totalCampaigns = campaignIdsToRefresh.Count;

            eventLog.Log(EventSeverity.InformationOnly, string.Format("Need to update {0} campaigns", totalCampaigns));

            var currentCampaign = 1;

            foreach (var campaignId in campaignIdsToRefresh)
            {
                this.UpdateDownloadProgress(currentCampaign++, totalCampaigns, campaignId, 
                                            this._SyncProgressCampaignDownloadCompleteText, 
                                            this._SyncProgressCampaignDownloadOngoingText);

                eventLog.Log(EventSeverity.InformationOnly, string.Format("Downloading campaign {0}", campaignId));

                var campaignResultSync = await syncManager.GetCampaign(campaignId, cancellationToken);
                var campaignResultSyncCode = campaignResultSync.Code;
                // Replaces the summary code, so the success tuple carries the last campaign's
                // code. With no campaigns, it keeps the summary's code.
                campaignSummarySyncCode = campaignResultSyncCode;
                var campaign = campaignResultSync.Data;

                if (campaignResultSyncCode <= 0)
                {
                    return new Tuple<bool, SyncCodes>(false, campaignResultSyncCode);
                }

                if (campaign != null)
                {
                    // Passes the brief storage path along with the campaign to the data store's
                    // Insert.
                    campaignData.Insert(campaign, storagePathProvider.CampaignBriefStoragePath);
                    var actions = campaignUserActionsData.GetActionsForCampaign(campaign.CampaignId);
                    if (actions != null)
                    {
                        foreach (var action in actions)
                        {
                            eventLog.Log(EventSeverity.InformationOnly, string.Format("Clearing down read campaign brief indicator for campaign '{0}' and user id {1}",
                                            campaign.FullName,
                                            action.UserId));

                            // Each action is saved separately after the flag is cleared.
                            action.UserViewedPdf = false;
                            campaignUserActionsData.Update(action);
                        }
                    }
                }
            }

            return new Tuple<bool, SyncCodes>(true, campaignSummarySyncCode);
        }


        /*
         * Makes all the calls to the server for callfile info
         */
        private async Task<DownloadResult> DoCallfileDownload(IApplication application,
                                                                IEventLog eventLog,
                                                                CancellationToken cancellationToken,
                                                                ISyncManager syncManager,
                                                                ICampaignData campaignData,
                                                                IOutletData outletData)
        {
            var lastSync = this.GetLastSyncTime(application);
            var lastSyncString = lastSync.Value.ToString("yyyy-MM-dd HH:mm:ss");

            this.Progress.SetText("Checking for Callfiles..");

            var result = new DownloadResult();
            if (result.CampaignIdsToRefresh == null)
            {
                result.CampaignIdsToRefresh = new List<int>();
            }
            if (result.OutletIdsToRefresh == null)
            {
                result.OutletIdsToRefresh = new List<int>();
            }

            // The user's setting decides whether callfiles of inactive campaigns are included in
            // the summary.
            var syncdownSummary = await syncManager.SyncDownSummary(lastSyncString, application.CurrentUserSettings.IncludeInactiveCampaignsCallfiles, cancellationToken);

            result.Code = syncdownSummary.Code;

            // Unlike the other stages, this stage uses the response's Success flag rather than a
            // code of zero or below. Result.Success is not set on this path.
            if (!syncdownSummary.Success)
            {
                return result;
            }

            if (syncdownSummary.Data == null)
            {
                this.UpdateDownloadProgress(0, 0, 0, "No callfiles for download.", String.Empty);

                eventLog.Log(EventSeverity.InformationOnly, "No callfiles downloaded");

                // An empty download still has to mark the sync history complete. If that fails,
                // the result is forced to SyncCodes.Failed.
                var syncHistorySet = await this.SetSyncHistoryAsComplete(cancellationToken);

                if (syncHistorySet)
                {
                    result.Success = true;
                }
                else
                {
                    result.Success = false;
                    result.Code = SyncCodes.Failed;
                }

                return result;
            }

            if (syncdownSummary.Data.CallFilesNeedingSync != null)
            {
                var totalCallfiles = syncdownSummary.Data.CallFilesNeedingSync.Count;

                eventLog.Log(EventSeverity.InformationOnly, string.Format("Downloaded {0} callfiles", totalCallfiles));

                var currentCallfile = 1;

                foreach (var callfile in syncdownSummary.Data.CallFilesNeedingSync)
                {
                    //Don't forget if we've been cancelled
                    cancellationToken.ThrowIfCancellationRequested();

                    this.UpdateDownloadProgress(currentCallfile++, totalCallfiles, callfile.CallfileId, 
                                                this._SyncProgressCallfileDownloadCompleteText, 
                                                this._SyncProgressCallfileDownloadOngoingText);

                    eventLog.Log(EventSeverity.InformationOnly, string.Format("Downloading callfile {0}", callfile.CallfileId));

                    var callfileResult = await syncManager.GetCallfile(callfile.CallfileId, cancellationToken);

                    if (!callfileResult.Success)
                    {
                        result.Success = false;
                        result.Code = callfileResult.Code;
                        return result;
                    }

                    if (callfileResult.Data != null)
                    {
                        //Need to add outlet ids and campaign ids to list to sync down
                        var downloadedCampaign = campaignData.GetCampaign(callfileResult.Data.CampaignId);

                        if (downloadedCampaign == null)
                        {
                            if (!result.CampaignIdsToRefresh.Contains(callfileResult.Data.CampaignId))
                            {
                                result.CampaignIdsToRefresh.Add(callfileResult.Data.CampaignId);
                            }
                        }

                        if (callfileResult.Data.CallfileVisitCollection != null)
                        {
                            // Distinct avoids repeated local lookups when several visits share an
                            // outlet. The Contains check below stops duplicates across callfiles.
                            var uniqueOutletIds =
                                callfileResult.Data.CallfileVisitCollection.Select(c => c.OutletId).Distinct();

                            foreach (var uniqueOutletId in uniqueOutletIds)
                            {
                                if (outletData.GetOutlet(uniqueOutletId) == null)
                                {
                                    if (!result.OutletIdsToRefresh.Contains(uniqueOutletId))
                                    {
                                        result.OutletIdsToRefresh.Add(uniqueOutletId);
                                    }
                                }
                            }
                        }

                        //store callfile, even if we already found the outlet, otherwise it won't get stored! Simples.
                        var affectedRows = _CallFileData.Insert(callfileResult.Data);

                        eventLog.Log(EventSeverity.InformationOnly, 
                                                        "Stored {AffectedRows} rows for callfile {CallFileId}", 
                                                        affectedRows, 
                                                        callfileResult.Data.CallfileId);
                    }
                }
            }

            // Reached after every callfile is stored. A false here turns the whole stage into a
            // failure with SyncCodes.Failed, even though the callfiles remain stored.
            var syncHistorySetSuccess = await this.SetSyncHistoryAsComplete(cancellationToken);

            if (syncHistorySetSuccess)
            {
                result.Success = true;
            }
            else
            {
                result.Success = false;
                result.Code = SyncCodes.Failed;
            }

            return result;
        }

        private void UpdateDownloadProgress(int currentCount, int totalCount, int itemId, string completeText, string inProgressText)
        {
            this.Progress.UpdateProgress(currentCount, totalCount, itemId, completeText, inProgressText);
        }

        /// <summary>
        /// Reads the user's last sync time and returns 1 January 1900 when it is null, without
        /// changing the user. The return is never null, so callers use .Value directly.
        /// </summary>
        private DateTime? GetLastSyncTime(IApplication application)
        {
            var lastSync = application.CurrentUser.LastSyncGcTime;
            if (lastSync == null)
            {
                lastSync = new DateTime(1900, 1, 1);
            }
            return lastSync;
        }


        /// <summary>
        /// Returns false without a server call when DeviceSyncHistoryId is zero or below, which is
        /// the case until device registration has stored an id. Otherwise it stores the server's
        /// code in SyncCodes. It needs both SyncCodes.Created and a successful response.
        /// </summary>
        private async Task<bool> SetSyncHistoryAsComplete(CancellationToken token)
        {
            //Update the device sync history to indicate things have been updated
            if (this._SyncManager.DeviceSyncHistoryId > 0)
            {
                var result = await this._SyncManager.SetSyncHistoryAsComplete(this._SyncManager.DeviceSyncHistoryId, token);

                var downloadCode = result.Code;

                this.SyncCodes = downloadCode;

                if (downloadCode != SyncCodes.Created)
                { 
                    return false;
                }

                return result.Success;
            }

            return false;

        }

        /// <summary>
        /// Returns the in-progress text while busy and not complete, and the complete text while
        /// busy and complete. When not busy it returns an empty string.
        /// </summary>
        protected override string GetCurrentStatusMessage()
        {
            if (this.IsBusy)
            {
                if (!this.IsComplete)
                {
                    return this._TextProvider.GetLocalisedString("BusyStatusMessageDownloadInProgress", ResourceFileName);
                }

                return this._TextProvider.GetLocalisedString("SyncProgressDownloadComplete", ResourceFileName);
            }

            return string.Empty;
        }
    }
}
