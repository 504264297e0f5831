/*
 * Drives the screen where a user picks a campaign to accept visits for. It builds the campaign
 * list from the user's stored campaigns plus campaigns with unassigned visits held only in memory,
 * lets the user into a campaign's visits only after they have opened its brief PDF, and records
 * declines. Two background loads, one fetching campaigns with unassigned visits and one
 * downloading a single campaign's brief, share one cancellation token source field, so starting
 * either cancels whichever is running. LoadPdf must run before FlagPdfAsRead or GetCampaignBrief,
 * since both read the view model it selects. DeclineUnassignedVisitsForCampaign must run before
 * its confirmation, and all results and errors go back through the IAcceptVisitsCampaignView.
 */
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Reach.ElvoVia.Controller
{
    public class AcceptVisitsCampaignController : BaseViewController
    {
        /// <summary>
        /// Result code of the latest background load: both loaders reset it to Successful, the
        /// unassigned-visits load overwrites it on an unsuccessful response, and that load's
        /// continuation reads it to choose between going home and reloading the list.
        /// </summary>
        private SyncCodes _syncCode;
        /// <summary>
        /// Source of whichever load is running, shared by both loaders; each continuation clears it
        /// only while it still holds that load's own source, and StopWorkInProgressThread cancels
        /// whatever it holds.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Set by LoadPdf; with it still null, FlagPdfAsRead throws and the brief download's task
        /// faults, so LoadPdf has to run first.
        /// </summary>
        private CampaignVisitsViewModel _selectedCampaignVisitsViewModel;
        /// <summary>
        /// Campaign picked in DeclineUnassignedVisitsForCampaign and kept until the user confirms;
        /// it is 0 until the first pick.
        /// </summary>
        private int _selectedCampaignIdToDeclineUnassignedVisits;
        private ISyncManager _SyncManager;

        private ICampaignData _CampaignData;
        private ICampaignUserActionsData _CampaignUserActionsData;
        private IVisitsViewModelData _VisitsViewModelData;
        private ICampaignVisitsViewModelData _CampaignVisitsViewModelData;

        /// <summary>
        /// The REST client is kept in _RestApi, while the sync manager and data services are
        /// resolved from the MvvmCross container once, at construction.
        /// </summary>
        public AcceptVisitsCampaignController(IRestApi restApi)
        {
            _RestApi = restApi;
            _SyncManager = Mvx.Resolve<ISyncManager>();
            _CampaignData = Mvx.Resolve<ICampaignData>();
            _CampaignUserActionsData = Mvx.Resolve<ICampaignUserActionsData>();
            _VisitsViewModelData = Mvx.Resolve<IVisitsViewModelData>();
            _CampaignVisitsViewModelData = Mvx.Resolve<ICampaignVisitsViewModelData>();
        }

        public IAcceptVisitsCampaignView AcceptVisitsCampaignView { get; set; }

        /// <summary>
        /// Hands the accept-visits view to the base class as its generic view.
        /// </summary>
        protected override IView View
        {
            get
            {
                return AcceptVisitsCampaignView;
            }
        }

        public void Load()
        {
            AcceptVisitsCampaignView.LoadView();
        }

        /// <summary>
        /// Returns the user's stored campaign view models merged with the in-memory campaigns that
        /// have unassigned visits, skipping any CampaignId already in the list, sorted by
        /// CampaignName. Each added model joins the list being checked, so a CampaignId repeated in
        /// the in-memory list is added once. Example: stored {3 "Beta"} and in-memory {3, 5
        /// "Alpha"} give [5 Alpha, 3 Beta]. The result is null only when the stored lookup returns
        /// null and no in-memory campaigns exist.
        /// </summary>
        public IList<CampaignVisitsViewModel> GetCampaignAndUnapprovedVisitDetails()
        {
            IList<CampaignVisitsViewModel> campaignVisitsViewModels =
                _CampaignVisitsViewModelData.GetViewModelsForUser(userId: Application.CurrentUser.UserId);

            if (_CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels != null &&
                _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels.Any())
            {
                // make sure there are no duplicates
                if (campaignVisitsViewModels == null)
                {
                    // Lets in-memory campaigns be shown even when the user has no stored ones.
                    campaignVisitsViewModels = new List<CampaignVisitsViewModel>();
                }

                foreach (CampaignVisitsViewModel viewModel in _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels)
                {
                    if (!campaignVisitsViewModels.Any(vm => vm.CampaignId == viewModel.CampaignId))
                    {
                        campaignVisitsViewModels.Add(viewModel);
                    }
                }
            }

            if (campaignVisitsViewModels != null)
            {
                // OrderBy is stable, so campaigns with equal names keep their merged order, and
                // ToList gives a new list.
                campaignVisitsViewModels = campaignVisitsViewModels.OrderBy(vm => vm.CampaignName).ToList();
            }

            return campaignVisitsViewModels;
        }

        public void LoadPdf(CampaignVisitsViewModel viewModel)
        {
            EventLog.Log(
                eventSeverity: EventSeverity.InformationOnly,
                eventMessage: string.Format(
                    format: "Opening pdf file '{0}' for campaign {1}",
                    args: new object[] { viewModel.BriefPDF, viewModel.CampaignId }
                )
            );
            
            // Remembered so FlagPdfAsRead and GetCampaignBrief act on the campaign whose brief was
            // opened.
            _selectedCampaignVisitsViewModel = viewModel;
            string briefPdf = Path.Combine(StorageLocations.CampaignBriefStoragePath, viewModel.BriefPDF);

            // A value of 1 marks a campaign built by StoreCampaignWithUnassignedVisitViewModel,
            // whose brief is fetched through the view rather than opened from briefPdf.
            if (viewModel.StoredInMemoryOnly == 1)
            {
                EventLog.Log(
                    eventSeverity: EventSeverity.InformationOnly,
                    eventMessage: "Need to get campaign brief for campaign with unassigned visits"
                );

                AcceptVisitsCampaignView.GetCampaignBriefAndUpdateUi();
            }
            else
            {
                AcceptVisitsCampaignView.LoadPdf(briefPdf);
            }
        }

        public void FlagPdfAsRead()
        {
            // In-memory campaigns keep their user actions in the in-memory list, so the flag is
            // set there, adding an entry when the user has none yet; nothing is written through
            // Insert.
            if (_selectedCampaignVisitsViewModel.StoredInMemoryOnly == 1)
            {
                CampaignUserActions userActions =
                    _CampaignUserActionsData.CampaignsWithUnassignedVisitsUserActions.FirstOrDefault(ua => ua.CampaignId == _selectedCampaignVisitsViewModel.CampaignId && ua.UserId == Application.CurrentUser.UserId);
                if (userActions != null)
                {
                    userActions.UserViewedPdf = true;
                }
                else
                {
                    _CampaignUserActionsData.CampaignsWithUnassignedVisitsUserActions.Add(
                        new CampaignUserActions()
                        {
                            CampaignId = _selectedCampaignVisitsViewModel.CampaignId,
                            UserId = Application.CurrentUser.UserId,
                            UserViewedPdf = true
                        }
                    );
                }
            }
            else
            {
                // Stored campaigns reuse the user's persisted record when there is one, so its
                // other flags, such as a decline, are written back unchanged with UserViewedPdf
                // set.
                CampaignUserActions campaignUserActions = _CampaignUserActionsData.GetActionsForCampaignAndUser(_selectedCampaignVisitsViewModel.CampaignId, Application.CurrentUser.UserId) ??
                     new CampaignUserActions()
                     {
                         CampaignId = _selectedCampaignVisitsViewModel.CampaignId,
                         UserId = Application.CurrentUser.UserId
                     };
                campaignUserActions.UserViewedPdf = true;
                _CampaignUserActionsData.Insert(campaignUserActions);
            }
        }

        /// <summary>
        /// Opens the visits screen only once the user has viewed the campaign's brief; a campaign
        /// with no brief PDF goes straight through. storedInMemoryOnly picks which user-action
        /// store is checked, and a flag recorded in one store is not found in the other.
        /// </summary>
        public void DrillToVisitsList(Campaign selectedCampaign, int storedInMemoryOnly)
        {
            if (string.IsNullOrEmpty(selectedCampaign.BriefPDF))
            {
                // reset visits so that we don't show list of outstanding visits that we've just accepted
                _VisitsViewModelData.AwaitingAcceptanceVisitsViewModels = null;
                _VisitsViewModelData.UnassignedVisitsViewModels = null;

                AcceptVisitsCampaignView.LoadAcceptVisitsVisitScreen(selectedCampaign);
                return;
            }

            CampaignUserActions campaignUserActions = null;

            if (storedInMemoryOnly == 1)
            {
                // stored only in campaign with unasssigned visits memory so check those
                campaignUserActions = _CampaignUserActionsData.CampaignsWithUnassignedVisitsUserActions
                
                    .FirstOrDefault(
                        ua =>
                        ua.CampaignId == selectedCampaign.CampaignId
                        && ua.UserId == Application.CurrentUser.UserId
                    );
            }
            else
            {
                campaignUserActions = _CampaignUserActionsData.GetActionsForCampaignAndUser(campaignId: selectedCampaign.CampaignId, userId: Application.CurrentUser.UserId);
            }

            // No record, or a record without the viewed flag, shows the prompt and leaves the
            // cached visit lists untouched.
            if (campaignUserActions == null || !campaignUserActions.UserViewedPdf)
            {
                AcceptVisitsCampaignView.UserNotClickedOnPdfPrompt();
                return;
            }

            // reset visits so that we don't show list of outstanding visits that we've just accepted
            _VisitsViewModelData.AwaitingAcceptanceVisitsViewModels = null;
            _VisitsViewModelData.UnassignedVisitsViewModels = null;

            AcceptVisitsCampaignView.LoadAcceptVisitsVisitScreen(selectedCampaign);
        }

        /// <summary>
        /// Starts a background fetch of campaigns with unassigned visits and returns the
        /// continuation, so awaiting the result waits for the view update as well as the fetch.
        /// </summary>
        public Task GetCampaignsWithUnassignedVisits()
        {
            EventLog.Log(
                eventSeverity: EventSeverity.InformationOnly,
                eventMessage: "Getting campaigns with unassigned visits"
            );
            // Cancels any load still running, this one or a brief download, before the shared
            // field is replaced; passing false keeps the list from being reloaded here.
            CancelCampaignsWithUnassignedVisitsLoad(false);
            _cancellationTokenSource = new CancellationTokenSource();
            // Local copies tie the continuation to this load's source and token even if a later
            // load replaces the field.
            CancellationTokenSource tokenSource = _cancellationTokenSource;
            CancellationToken token = _cancellationTokenSource.Token;

            // If the token is already cancelled when Task.Run is reached, the body never runs and
            // the task is cancelled, so the orientation is not locked, though the continuation
            // still unlocks it.
            return Task.Run(
                async () =>
                {
                    Screen.LockOrientation();
                    token.ThrowIfCancellationRequested();
                    EventLog.Log(
                        eventSeverity: EventSeverity.InformationOnly,
                        eventMessage: "Campaigns with Unassigned Visits thread Loading Started"
                    );

                    // Reset first so a code left by an earlier load cannot decide this load's
                    // outcome.
                    _syncCode = SyncCodes.Successful;

                    // On an unsuccessful response the task still completes normally with _syncCode
                    // set to the response's code, so the continuation sends the view home with it.
                    var response = await _SyncManager.GetCampaignsWithUnassignedVisits(cancelToken: token);

                    if (!response.Success)
                    {
                        _syncCode = response.Code;
                        return;
                    }

                    // Created here so the list exists, even empty, after a successful fetch that
                    // returns no campaigns.
                    if (_CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels == null)
                    {
                        _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels = new List<CampaignVisitsViewModel>();
                    }

                    token.ThrowIfCancellationRequested();

                    Data.Collections.CampaignCollection campaignCollection = response.Data;

                    if (campaignCollection == null || !campaignCollection.Any())
                    {
                        EventLog.Log(
                            eventSeverity: EventSeverity.InformationOnly,
                            eventMessage: "No campaigns with unassigned visits to store"
                        );
                    }
                    else
                    {
                        EventLog.Log(
                            eventSeverity: EventSeverity.InformationOnly,
                            eventMessage: string.Format(
                                format: "Storing {0} campaigns with unassigned visits",
                                args: new object[] { campaignCollection.Count }
                            )
                        );

                        // Campaigns already held or declined by the user are skipped inside the
                        // store method.
                        foreach (Campaign campaign in campaignCollection)
                        {
                            StoreCampaignWithUnassignedVisitViewModel(campaign);
                        }
                    }

                    EventLog.Log(
                        eventSeverity: EventSeverity.InformationOnly,
                        eventMessage: "Campaigns with Unassigned Visits thread Loading Complete"
                    );
                },
                cancellationToken: token
            ).ContinueWith(
                (task) =>
                {
                    Screen.UnlockOrientation();

                    // IsCompleted is true for every finished task, whether it ran to completion,
                    // faulted or was cancelled, so the logged Completed value is always true here.
                    bool faulted = task.IsFaulted;
                    bool completed = task.IsCompleted;
                    bool cancelled = task.IsCanceled;

                    // Cancellation that arrives as a fault wrapping an OperationCanceledException,
                    // rather than as a cancelled task, is treated as cancellation.
                    if (faulted && task.Exception != null && task.Exception.InnerException is OperationCanceledException)
                    {
                        faulted = false;
                        cancelled = true;
                    }

                    // A load that finished just as it was cancelled is also treated as cancelled,
                    // so a superseded load never updates the view or sends it home.
                    if (!faulted && !cancelled)
                    {
                        if (token.IsCancellationRequested)
                        {
                            cancelled = true;
                        }
                    }

                    EventLog.Log(
                        eventSeverity: EventSeverity.InformationOnly,
                        eventMessage: "Campaigns with Unassigned Visits thread Loading Complete. Faulted: {Faulted}, Completed: {Completed}, Cancelled: {Cancelled}",
                        parameters: new object[] { faulted, completed, cancelled }
                    );

                    try
                    {
                        // Disposal is wrapped so that an error here still lets the view update
                        // below run. The field is cleared only while it still holds this load's
                        // source; a newer load may already have replaced it.
                        Interlocked.CompareExchange(ref _cancellationTokenSource, null, tokenSource);
                        tokenSource.Dispose();
                        EventLog.Log(
                            eventSeverity: EventSeverity.InformationOnly,
                            eventMessage: "Campaigns with Unassigned Visits Cancellation token source disposed."
                        );
                    }
                    catch (Exception e)
                    {
                        EventLog.LogException(
                            exception: e,
                            additionalInformation: "Could not dispose of cancellation token."
                        );
                    }

                    // Cancelled loads leave the view as it is; the caller that cancelled takes
                    // care of it, for example CancelCampaignsWithUnassignedVisitsLoad reloading
                    // the list.
                    if (cancelled)
                    {
                        return;
                    }

                    if (faulted)
                    {
                        EventLog.LogException(
                            exception: task.Exception,
                            additionalInformation: "Campaigns with Unassigned Visits task faulted."
                        );

                        AcceptVisitsCampaignView.LoadHomeScreen(syncCode: SyncCodes.Failed);
                    }
                    else if (_syncCode <= 0)
                    {
                        // A code whose value is zero or less sends the user home carrying that
                        // code; otherwise the fetch succeeded and the list is reloaded with
                        // reSelect set.
                        AcceptVisitsCampaignView.LoadHomeScreen(syncCode: _syncCode);
                    }
                    else
                    {
                        AcceptVisitsCampaignView.ReloadListView(reSelect: true);
                    }
                }
            );
        }

        /// <summary>
        /// Adds one fetched campaign as an in-memory view model marked StoredInMemoryOnly = 1 with
        /// a VisitCount of 0, unless a model with the same CampaignId is already held or the user's
        /// persisted actions mark it declined. Example: fetching campaigns 4, 4 and 9 with 9
        /// declined adds one model, for 4.
        /// </summary>
        private void StoreCampaignWithUnassignedVisitViewModel(Campaign campaign)
        {
            if (_CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels == null)
            {
                _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels = new List<CampaignVisitsViewModel>();
            }

            if (_CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels.Any(vm => vm.CampaignId == campaign.CampaignId))
            {
                EventLog.Log(
                    eventSeverity: EventSeverity.InformationOnly,
                    eventMessage: "Campaign with unassigned Visit already loaded so ignore"
                );
                return;
            }

            // Declines are read from persisted actions, where
            // DeclineUnassignedVisitsForCampaignConfirmed writes them, so a declined campaign
            // stays out of later fetches.
            CampaignUserActions userActions = _CampaignUserActionsData.GetActionsForCampaignAndUser(campaign.CampaignId, Application.CurrentUser.UserId);

            if (userActions != null && userActions.UserDeclinedCampaign)
            {
                EventLog.Log(
                    eventSeverity: EventSeverity.InformationOnly,
                    eventMessage: "Campaign with unassigned Visit has been declined so ignore from list"
                );
                return;
            }

            var viewModel = new CampaignVisitsViewModel()
            {
                CampaignName = campaign.FullName,
                CampaignId = campaign.CampaignId,
                BriefPDF = campaign.BriefPDF,
                VisitCount = 0,
                StoredInMemoryOnly = 1
            };

            _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels.Add(viewModel);
        }

        /// <summary>
        /// Signals the running load to stop; with closePopup true it also reloads the list without
        /// re-selection, because a cancelled unassigned-visits load leaves the view untouched.
        /// </summary>
        public void CancelCampaignsWithUnassignedVisitsLoad(bool closePopup)
        {
            StopWorkInProgressThread();

            if (closePopup)
            {
                EventLog.Log(
                   eventSeverity: EventSeverity.InformationOnly,
                    eventMessage: "Accept visits campaign work in progress cancelled, closing popup"
                );
                AcceptVisitsCampaignView.ReloadListView(reSelect: false);
            }
        }

        private void StopWorkInProgressThread()
        {
            // A finished load's continuation disposes and clears the field on another thread (e.g. while
            // OnPause runs as the brief opens), so the field is read once and a disposed source is left alone.
            CancellationTokenSource tokenSource = _cancellationTokenSource;
            if (tokenSource != null)
            {
                EventLog.Log(
                   eventSeverity: EventSeverity.InformationOnly,
                    eventMessage: "Previous accept visits campaign work in progress thread cancelled"
                );
                // Cancel only signals the token: the load stops at its next
                // ThrowIfCancellationRequested or wherever the token is observed, and its
                // continuation still runs.
                try { tokenSource.Cancel(); } catch (ObjectDisposedException) { }
            }
        }

        /// <summary>
        /// Used for a back press during a brief download; the view is tidied here because the brief
        /// load's continuation does nothing to the view for a cancelled task.
        /// </summary>
        public void CancelCampaignBriefLoad()
        {
            StopWorkInProgressThread();

            // always want to close because this is triggered via a back button press so
            // don't give user the option to stop
            AcceptVisitsCampaignView.CloseWorkInProgressPopup();

            AcceptVisitsCampaignView.UnlockScreenOrientation();
        }

        /// <summary>
        /// Downloads the selected campaign's brief, saves it under the brief storage path and opens
        /// it. The Task.Run chain is not awaited, so the returned task finishes once the download
        /// has been started, not when it ends.
        /// </summary>
        public async Task GetCampaignBrief()
        {
            EventLog.Log(
                eventSeverity: EventSeverity.InformationOnly,
                eventMessage: "Getting campaigns brief"
            );
            // Shares the cancel step with the unassigned-visits load, so starting a brief download
            // cancels a running list fetch and the reverse.
            CancelCampaignsWithUnassignedVisitsLoad(false);
            _cancellationTokenSource = new CancellationTokenSource();
            CancellationTokenSource tokenSource = _cancellationTokenSource;
            CancellationToken token = _cancellationTokenSource.Token;

            Task.Run(
                async () =>
                {
                    EventLog.Log(
                        eventSeverity: EventSeverity.InformationOnly,
                        eventMessage: string.Format(
                            format: "Campaigns brief thread Loading Started for campaign id {0}",
                            args: new object[] { _selectedCampaignVisitsViewModel.CampaignId }
                        )
                    );

                    _syncCode = SyncCodes.Successful;
                    // Unlike the list load, popup and orientation are handled through the view
                    // inside this body, so each exit path that is not cancelled closes the popup
                    // and unlocks the screen itself.
                    AcceptVisitsCampaignView.LockScreenOrientation();
                    token.ThrowIfCancellationRequested();

                    var response = await _SyncManager.GetCampaign(_selectedCampaignVisitsViewModel.CampaignId, cancelToken: token);
                    // An unsuccessful response goes home with its code; this path returns
                    // normally, so the continuation only clears and disposes the source.
                    if (!response.Success)
                    {
                        AcceptVisitsCampaignView.CloseWorkInProgressPopup();
                        AcceptVisitsCampaignView.UnlockScreenOrientation();
                        AcceptVisitsCampaignView.LoadHomeScreen(syncCode: response.Code);
                        return;
                    }

                    token.ThrowIfCancellationRequested();
                    Campaign campaign = response.Data;

                    // The brief is saved only when a campaign came back and a storage path is set;
                    // otherwise the popup is still closed below and no PDF is opened.
                    if (campaign != null && StorageLocations.CampaignBriefStoragePath != null)
                    {
                        EventLog.Log(
                            eventSeverity: EventSeverity.InformationOnly,
                            eventMessage: "Storing campaign brief"
                        );

                        _CampaignData.SaveCampaignBriefPdf(campaign, storagePath: StorageLocations.CampaignBriefStoragePath);
                    }

                    // Checked again after the save, so a cancel during the write skips opening the
                    // PDF even though the file may already be stored.
                    token.ThrowIfCancellationRequested();

                    EventLog.Log(
                        eventSeverity: EventSeverity.InformationOnly,
                        eventMessage: "Campaigns brief thread Loading Complete"
                    );
                    AcceptVisitsCampaignView.CloseWorkInProgressPopup();

                    if (campaign != null && StorageLocations.CampaignBriefStoragePath != null)
                    {
                        AcceptVisitsCampaignView.LoadPdf(Path.Combine(StorageLocations.CampaignBriefStoragePath, campaign.BriefPDF));
                    }

                    AcceptVisitsCampaignView.UnlockScreenOrientation();
                },
                cancellationToken: token
            ).ContinueWith(
                (task) =>
                {
                    // A faulted download or save is logged, releases the popup and the orientation
                    // lock and goes home; a cancelled one leaves the view to the code that cancelled it.
                    if (task.IsFaulted)
                    {
                        EventLog.LogException(
                            exception: task.Exception,
                            additionalInformation: "Campaign brief task faulted."
                        );
                        AcceptVisitsCampaignView.CloseWorkInProgressPopup();
                        AcceptVisitsCampaignView.UnlockScreenOrientation();
                        AcceptVisitsCampaignView.LoadHomeScreen(syncCode: SyncCodes.Failed);
                    }

                    // As in the list load, the field is cleared only while it still holds this
                    // download's source, then the source is disposed.
                    Interlocked.CompareExchange(ref _cancellationTokenSource, null, tokenSource);
                    tokenSource.Dispose();
                }
            );
        }

        /// <summary>
        /// Only records the campaign and asks the view for confirmation; nothing is stored until
        /// DeclineUnassignedVisitsForCampaignConfirmed runs.
        /// </summary>
        public void DeclineUnassignedVisitsForCampaign(int campaignId)
        {
            EventLog.Log(
                eventSeverity: EventSeverity.InformationOnly,
                eventMessage: string.Format(
                    format: "User selected to decline unassigned visits for campaign {0}",
                    args: new object[] { campaignId }
                )
            );
            _selectedCampaignIdToDeclineUnassignedVisits = campaignId;
            AcceptVisitsCampaignView.ShowDeclineUnassignedVisitsPrompt();
        }

        public void DeclineUnassignedVisitsForCampaignConfirmed()
        {
            EventLog.Log(
                eventSeverity: EventSeverity.InformationOnly,
                eventMessage: string.Format(
                    format: "User has confirmed to decline unassigned visits for campaign {0}",
                    args: new object[] { _selectedCampaignIdToDeclineUnassignedVisits }
                )
            );

            // The decline is written to persisted actions even for in-memory campaigns, creating a
            // record when none exists, which keeps StoreCampaignWithUnassignedVisitViewModel from
            // adding the campaign on later fetches.
            CampaignUserActions campaignUserActions = _CampaignUserActionsData.GetActionsForCampaignAndUser(_selectedCampaignIdToDeclineUnassignedVisits, Application.CurrentUser.UserId) ??
                   new CampaignUserActions()
                   {
                       CampaignId = _selectedCampaignIdToDeclineUnassignedVisits,
                       UserId = Application.CurrentUser.UserId
                   };

            campaignUserActions.UserDeclinedCampaign = true;
            _CampaignUserActionsData.Insert(campaignUserActions);

            // Removes the first in-memory model for the campaign so the reloaded list no longer
            // offers it from this session's fetch.
            if (_CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels != null)
            {
                CampaignVisitsViewModel viewModel = _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels
                    .FirstOrDefault(vm => vm.CampaignId == _selectedCampaignIdToDeclineUnassignedVisits);

                if (viewModel != null)
                {
                    _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels.Remove(viewModel);
                }
            }

            AcceptVisitsCampaignView.ReloadListView();
        }
    }
}
