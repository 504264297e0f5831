/*
 * Drives a screen where the user accepts or declines visits awaiting acceptance for the selected
 * campaign, and can bring in unassigned visits to claim. GetVisitDetails builds the shown list
 * from view models held on the shared IVisitsViewModelData. It also rebuilds the accept and
 * decline id lists from each model's VisitAccepted flag, and the single-visit and all-visit
 * methods change those choices. ConfirmSelection sends accepts before declines through
 * ISyncManager on a background task, updates or deletes the local CallfileVisit records, and sends
 * the view home with counts or a sync code. Unassigned visits come in two steps:
 * GetUnassignedVisits fetches and counts them, then LoadUnassignedVisits turns each into a view
 * model built from its outlet.
 */
namespace Reach.ElvoVia.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Reach.ElvoVia.Contracts;
    using Reach.ElvoVia.Contracts.Repos;
    using Reach.ElvoVia.Contracts.View;
    using Reach.ElvoVia.Data;
    using Reach.ElvoVia.Data.Repos;
    using Reach.ElvoVia.Enums;
    using Reach.ElvoVia.Services;
    using Reach.ElvoVia.Sync;

    public class AcceptVisitsVisitController : BaseViewController
    {
        /// <summary>
        /// Holds the code of the latest server call in a background operation. It is reset to
        /// Successful when each operation starts and passed to LoadHomeScreen when one stops early.
        /// </summary>
        private SyncCodes _syncCode;
        /// <summary>
        /// Shared by ConfirmSelection, GetUnassignedVisits and LoadUnassignedVisits, so starting
        /// any of them cancels whichever was running. Each operation's continuation sets the field
        /// back to null if it still holds that operation's source.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Ids sent on confirm. AcceptVisit and DeclineVisit move an id from one list to the other,
        /// and GetVisitDetails replaces both lists wholesale.
        /// </summary>
        private IList<int> _callfileVisitsToAccept = new List<int>();
        private IList<int> _callfileVisitsToDecline = new List<int>();
        /// <summary>
        /// Filled by GetUnassignedVisits and read by LoadUnassignedVisits, which needs it to be set
        /// first.
        /// </summary>
        private Reach.ElvoVia.Data.Collections.CallfileVisitCollection _unassignedVisits;
        /// <summary>
        /// Per-confirm tallies from the accept pass only. A call with a good code but Data false
        /// counts as a failure.
        /// </summary>
        private int _visitsAcceptedSuccess;
        private int _visitsAcceptedFailure;
        /// <summary>
        /// The search-filtered, sorted list last returned by GetVisitDetails. AcceptAllVisits and
        /// DeclineAllVisits change only these models.
        /// </summary>
        private IList<VisitsViewModel> _displayedVisitsViewModels;

        private ISyncManager _SyncManager;
        private ICampaignData _CampaignData;
        private IVisitsViewModelData _VisitsViewModelData;

        /// <summary>
        /// The three services come from the MvvmCross container. _RestApi is not declared in this
        /// class and is set from the argument.
        /// </summary>
        public AcceptVisitsVisitController(IRestApi restApi)
        {
            _RestApi = restApi;
            _SyncManager = Cirrious.CrossCore.Mvx.Resolve<ISyncManager>();
            _CampaignData = Cirrious.CrossCore.Mvx.Resolve<ICampaignData>();
            _VisitsViewModelData = Cirrious.CrossCore.Mvx.Resolve<IVisitsViewModelData>();
        }

        public IAcceptVisitsVisitView AcceptVisitsVisitView { get; set; }

        protected override IView View
        {
            get { return AcceptVisitsVisitView; }
        }

        public Campaign SelectedCampaign { get; set; }

        public void Load()
        {
            AcceptVisitsVisitView.LoadView();
        }

        /// <summary>
        /// The first call loads awaiting-acceptance models for the current user and campaign and
        /// caches them on the shared data object. Later calls filter that cache in memory and
        /// append matching unassigned models. The result is sorted into a new list, so the cached
        /// lists keep their own order.
        /// </summary>
        public IList<VisitsViewModel> GetVisitDetails(string searchCriteria)
        {
            if (_VisitsViewModelData.AwaitingAcceptanceVisitsViewModels == null)
            {
                _VisitsViewModelData.AwaitingAcceptanceVisitsViewModels = _VisitsViewModelData.GetViewModelsForUserAndCampaign(Application.CurrentUser.UserId, this.SelectedCampaign.CampaignId, searchCriteria, false);
                _displayedVisitsViewModels = _VisitsViewModelData.AwaitingAcceptanceVisitsViewModels;
            }
            else
            {
                // Unassigned models are merged only on cached calls; the first call shows awaiting
                // models alone.
                _displayedVisitsViewModels = GetViewModelsThatMatchSearchCriteria(_VisitsViewModelData.AwaitingAcceptanceVisitsViewModels, searchCriteria);

                if (_VisitsViewModelData.UnassignedVisitsViewModels != null && _VisitsViewModelData.UnassignedVisitsViewModels.Any())
                {
                    IList<VisitsViewModel> matchingUnassignedVisits = GetViewModelsThatMatchSearchCriteria(_VisitsViewModelData.UnassignedVisitsViewModels, searchCriteria);
                    _displayedVisitsViewModels = _displayedVisitsViewModels.Concat(matchingUnassignedVisits).ToList();
                }
            }

            if (_displayedVisitsViewModels != null)
            {
                // Example: postcode B2 with id 9, A1 with id 5 and A1 with id 3 come out as A1/3,
                // A1/5, B2/9.
                _displayedVisitsViewModels = _displayedVisitsViewModels.OrderBy(vm => vm.Postcode).ThenBy(vm => vm.CallfileVisitId).ToList();
            }

            // The id lists are rebuilt from each model's VisitAccepted flag on every call: 1 means
            // accept, -1 means decline, and any other value means undecided. Every awaiting and
            // unassigned visit counts, shown by the search or not. Distinct keeps an id that
            // appears in both the awaiting and unassigned lists from being sent twice.
            var allVisitsViewModels = _VisitsViewModelData.AwaitingAcceptanceVisitsViewModels.Concat(_VisitsViewModelData.UnassignedVisitsViewModels ?? new List<VisitsViewModel>()).ToList();
            _callfileVisitsToAccept = allVisitsViewModels.Where(vvm => vvm.VisitAccepted == (int)VisitAcceptanceStatus.Accepted).Select(vvm => vvm.CallfileVisitId).Distinct().ToList();
            _callfileVisitsToDecline = allVisitsViewModels.Where(vvm => vvm.VisitAccepted == (int)VisitAcceptanceStatus.Declined).Select(vvm => vvm.CallfileVisitId).Distinct().ToList();

            return _displayedVisitsViewModels;
        }

        /// <summary>
        /// Records the choice in the id lists without touching the model's VisitAccepted flag. The
        /// next GetVisitDetails call rebuilds the lists from the flags and replaces it. Calling
        /// twice for the same id adds nothing.
        /// </summary>
        public void AcceptVisit(int callfileVisitId)
        {
            if (!_callfileVisitsToAccept.Contains(callfileVisitId))
            {
                _callfileVisitsToAccept.Add(callfileVisitId);
            }

            if (_callfileVisitsToDecline.Contains(callfileVisitId))
            {
                _callfileVisitsToDecline.Remove(callfileVisitId);
            }
        }

        /// <summary>
        /// Mirror of AcceptVisit: moves the id onto the decline list and ignores duplicates.
        /// </summary>
        public void DeclineVisit(int callfileVisitId)
        {
            if (!_callfileVisitsToDecline.Contains(callfileVisitId))
            {
                _callfileVisitsToDecline.Add(callfileVisitId);
            }

            if (_callfileVisitsToAccept.Contains(callfileVisitId))
            {
                _callfileVisitsToAccept.Remove(callfileVisitId);
            }
        }

        /// <summary>
        /// Starts the accept and decline passes on a thread-pool task and returns at once; the view
        /// is driven from that task. If the token is already cancelled before the task starts,
        /// Task.Run does not run the body.
        /// </summary>
        public void ConfirmSelection()
        {
            // Cancels any earlier operation before this one replaces the shared token source. The
            // continuation below disposes this operation's source once the task ends, and clears
            // the field unless a newer operation has replaced it.
            StopWorkInProgress();
            _cancellationTokenSource = new CancellationTokenSource();
            var tokenSource = _cancellationTokenSource;
            var token = _cancellationTokenSource.Token;

            Task.Run(async () => 
            {
                EventLog.Log(EventSeverity.InformationOnly, "Confirming Selection thread Started");
                // Stays Successful if both lists are empty, so an empty confirm ends at
                // LoadHomeScreen with Successful.
                _syncCode = SyncCodes.Successful;

                AcceptVisitsVisitView.LockScreenOrientation();

                // A cancellation thrown with the task's own token ends the task as Canceled, not
                // Faulted, so the continuation's fault branch does not run for it.
                token.ThrowIfCancellationRequested();

                _visitsAcceptedSuccess = 0;
                _visitsAcceptedFailure = 0;
                // visitCount is the total used for progress. For example, 3 accepts and 2 declines
                // give 5. The accept pass shows 1 to 3 of 5, and the decline pass starts from the
                // returned 3 and shows 4 and 5.
                int visitCount = 0;
                int currentVisitNumber = 1;

                if (_callfileVisitsToAccept != null)
                {
                    visitCount = _callfileVisitsToAccept.Count();
                }

                if (_callfileVisitsToDecline != null)
                {
                    visitCount += _callfileVisitsToDecline.Count();
                }

                token.ThrowIfCancellationRequested();

                var result = await AcceptVisits(_callfileVisitsToAccept, visitCount, token);
                currentVisitNumber = result.Item2;

                // False means a server code of zero or below stopped the pass. The remaining ids
                // are not sent, and the decline pass is skipped.
                if (result.Item1 == false)
                {
                    AcceptVisitsVisitView.LoadHomeScreen(_syncCode);
                    return;
                }

                token.ThrowIfCancellationRequested();

                result = await DeclineVisits(_callfileVisitsToDecline, visitCount, currentVisitNumber, token);

                if (result.Item1 == false)
                {
                    AcceptVisitsVisitView.LoadHomeScreen(_syncCode);
                    return;
                }

                token.ThrowIfCancellationRequested();

                EventLog.Log(EventSeverity.InformationOnly, "Confirming Selection thread Complete");

                // Only the accept pass moves these counts. A confirm with declines alone therefore
                // ends at LoadHomeScreen with the last decline code. When unassigned models are
                // loaded, the view is also offered the sync screen.
                if (_visitsAcceptedSuccess > 0 || _visitsAcceptedFailure > 0)
                {
                    if (_VisitsViewModelData.UnassignedVisitsViewModels != null && _VisitsViewModelData.UnassignedVisitsViewModels.Any())
                    {
                        AcceptVisitsVisitView.LoadHomeOrSyncScreen(_visitsAcceptedSuccess, _visitsAcceptedFailure);
                    }
                    else
                    {
                        AcceptVisitsVisitView.LoadHomeScreen(_visitsAcceptedSuccess, _visitsAcceptedFailure);
                    }
                }
                else
                {
                    AcceptVisitsVisitView.LoadHomeScreen(_syncCode);
                }
            }, token).ContinueWith(a => 
            {
                // A fault is logged, releases the orientation lock and goes home with Failed.
                if (a.IsFaulted)
                {
                    EventLog.LogException(a.Exception, "Confirming Selection thread faulted.");
                    AcceptVisitsVisitView.UnlockScreenOrientation();
                    AcceptVisitsVisitView.LoadHomeScreen(SyncCodes.Failed);
                }

                Interlocked.CompareExchange(ref _cancellationTokenSource, null, tokenSource);
                tokenSource.Dispose();
            }); 
        }

        /// <summary>
        /// Sets Accepted on every model currently shown, which is search-filtered; hidden models
        /// keep their flags. The id lists pick this up when GetVisitDetails next rebuilds them.
        /// </summary>
        public void AcceptAllVisits()
        {
            EventLog.Log(EventSeverity.InformationOnly, "Accept All visits Pressed");

            foreach (VisitsViewModel visitViewModel in _displayedVisitsViewModels)
            {
                visitViewModel.VisitAccepted = (int)VisitAcceptanceStatus.Accepted;
            }

            AcceptVisitsVisitView.ReloadListView();
        }

        /// <summary>
        /// Same as AcceptAllVisits but with the Declined flag.
        /// </summary>
        public void DeclineAllVisits()
        {
            EventLog.Log(EventSeverity.InformationOnly, "Decline All visits Pressed");

            foreach (VisitsViewModel visitViewModel in _displayedVisitsViewModels)
            {
                visitViewModel.VisitAccepted = (int)VisitAcceptanceStatus.Declined;
            }

            AcceptVisitsVisitView.ReloadListView();
        }

        public void FilterUnassignedVisits()
        {
            EventLog.Log(EventSeverity.InformationOnly, "User getting unassigned visits, opening popup");
            AcceptVisitsVisitView.LoadFilterUnassignedVisitsPopup();
        }

        public void CloseFilterUnassignedVisits()
        {
            EventLog.Log(EventSeverity.InformationOnly, "User canceling unassigned visits popup");
            AcceptVisitsVisitView.CloseFilterUnassignedVisitsPopup();
        }

        /// <summary>
        /// The fetch runs on a thread-pool task that is not awaited, so the returned task completes
        /// at once. The outcome reaches the user only through the view's prompts. The token-source
        /// hand-off is the same as in ConfirmSelection.
        /// </summary>
        public async Task GetUnassignedVisits(string searchText)
        {
            EventLog.Log(EventSeverity.InformationOnly, string.Format("Getting unassigned visits, filter = '{0}'", searchText));
            StopWorkInProgress();
            _cancellationTokenSource = new CancellationTokenSource();
            var tokenSource = _cancellationTokenSource;
            var token = _cancellationTokenSource.Token;

            Task.Run(async () => 
            {
                EventLog.Log(EventSeverity.InformationOnly, "Getting unassigned visits count thread Started");
                _syncCode = SyncCodes.Successful;

                AcceptVisitsVisitView.LockScreenOrientation();

                var result = await _SyncManager.GetUnassignedVisits(this.SelectedCampaign.CampaignId, searchText, token);

                // A failed fetch goes home with the server's code and leaves _unassignedVisits as
                // it was.
                if (result.Success == false)
                {
                    AcceptVisitsVisitView.LoadHomeScreen(result.Code);
                    return;
                }

                // Replaces any earlier fetch; LoadUnassignedVisits walks this collection.
                _unassignedVisits = result.Data;

                token.ThrowIfCancellationRequested();

                EventLog.Log(EventSeverity.InformationOnly, "Getting unassigned visits count thread Complete");

                // A null or empty result shows the no-visits prompt and stops. Otherwise the count
                // prompt gets the number found.
                if (_unassignedVisits == null || !_unassignedVisits.Any())
                {
                    EventLog.Log(EventSeverity.InformationOnly, "No unassigned visits were found");
                    AcceptVisitsVisitView.DisplayNoUnassignedVisitsPrompt();
                    return;
                }

                token.ThrowIfCancellationRequested();

                EventLog.Log(EventSeverity.InformationOnly, string.Format("{0} unassigned visits were found, displaying prompt to user", _unassignedVisits.Count));
                AcceptVisitsVisitView.DisplayUnassignedVisitsCountPrompt(_unassignedVisits.Count);
            }, token).ContinueWith(a => 
            {
                Interlocked.CompareExchange(ref _cancellationTokenSource, null, tokenSource);
                tokenSource.Dispose();
            }); 
        }
        
        /// <summary>
        /// Turns each fetched unassigned visit into a view model on a background task, reporting
        /// progress as n of total. It then reloads the list with the message flag true. It reads
        /// _unassignedVisits, so GetUnassignedVisits must have filled it first.
        /// </summary>
        public void LoadUnassignedVisits()
        {
            EventLog.Log(EventSeverity.InformationOnly, "Loading the unassigned visits");
            StopWorkInProgress();
            _cancellationTokenSource = new CancellationTokenSource();
            var tokenSource = _cancellationTokenSource;
            var token = _cancellationTokenSource.Token;

            Task.Run(async () => 
            {
                EventLog.Log(EventSeverity.InformationOnly, "Unassigned Visits thread Loading Started");
                _syncCode = SyncCodes.Successful;

                AcceptVisitsVisitView.LockScreenOrientation();

                // The list is created once and grows across loads. StoreUnassignedVisitViewModel
                // skips ids already in it, so loading the same fetch twice adds no duplicates.
                if (_VisitsViewModelData.UnassignedVisitsViewModels == null)
                {
                    _VisitsViewModelData.UnassignedVisitsViewModels = new List<VisitsViewModel>();
                }

                int visitCount = _unassignedVisits.Count;
                int currentVisitNumber = 1;

                foreach (var visit in _unassignedVisits)
                {
                    // Checked once per visit, so a cancel stops between visits. Models stored
                    // before the cancel stay in the shared list.
                    token.ThrowIfCancellationRequested();

                    EventLog.Log(EventSeverity.InformationOnly, string.Format("Loading unassigned visit {0}", visit.CallfileVisitId));

                    AcceptVisitsVisitView.UpdateWorkInProgressControls(currentVisitNumber++, visitCount, visit.CallfileVisitId);

                    await StoreUnassignedVisitViewModel(visit, token);

                    if (_syncCode <= 0)
                    {
                        AcceptVisitsVisitView.LoadHomeScreen(_syncCode);
                        return;
                    }
                }

                token.ThrowIfCancellationRequested();

                EventLog.Log(EventSeverity.InformationOnly, "Unassigned Visits thread Loading Complete");
                AcceptVisitsVisitView.ReloadListViewWithMessage(true);
            }, token).ContinueWith(a => 
            {
                Interlocked.CompareExchange(ref _cancellationTokenSource, null, tokenSource);
                tokenSource.Dispose();
            });
        }

        /// <summary>
        /// This Stores the visit view model from the visit that was passed in
        /// </summary>
        /// <param name="visit">the visit we are going to store</param>
        /// <param name="token">the cancellation token</param>
        /// <returns>void</returns>
        private async Task StoreUnassignedVisitViewModel(CallfileVisit visit, CancellationToken token)
        {
            // Dedupes by CallfileVisitId against the models already loaded.
            if (_VisitsViewModelData.UnassignedVisitsViewModels.Any(vvm => vvm.CallfileVisitId == visit.CallfileVisitId))
            {
                EventLog.Log(EventSeverity.InformationOnly, "Unassigned Visit already loaded so ignore");
                return;
            }

            // The outlet lookup is scoped by the campaign's company ids, joined with commas: ids 3
            // and 7 give "3,7". With no ids, the empty string is sent.
            string companyIdcsv = string.Empty;
            IList<int> companyIds = _CampaignData.GetCompanyIds();

            if (companyIds != null)
            {
                companyIdcsv = string.Join(",", companyIds);
            }

            var result = await _SyncManager.GetOutlet(visit.OutletId, companyIdcsv, token);

            // A failed lookup, or an outlet without an address, drops the visit silently. Nothing
            // is added and _syncCode is unchanged, so the load loop carries on.
            if (!result.Success)
            {
                return;
            }

            Outlet outlet = result.Data;

            if (outlet != null && outlet.OutletAddress != null)
            {
                // Postcode takes the address's Postcode1, while the search matches Postcode2 and
                // not this field.
                VisitsViewModel visitsViewModel = new VisitsViewModel
                {
                    OutletName = outlet.FullName,
                    CallfileVisitId = visit.CallfileVisitId,
                    UnitFloorNo = outlet.OutletAddress.UnitFloorNo,
                    BuildingName = outlet.OutletAddress.BuildingName,
                    NumberAndStreet = outlet.OutletAddress.NumberAndStreet,
                    Town = outlet.OutletAddress.Town,
                    County = outlet.OutletAddress.County,
                    Postcode = outlet.OutletAddress.Postcode1,
                    OutletId = outlet.OutletId,
                    Postcode2 = outlet.OutletAddress.Postcode2,
                    Country = outlet.OutletAddress.Country,
                    ChainRefExternal = outlet.ChainRefExternal
                };

                _VisitsViewModelData.UnassignedVisitsViewModels.Add(visitsViewModel);

                EventLog.Log(EventSeverity.InformationOnly, "Added visitviewmodel details to list");
            }
        }

        /// <summary>
        /// Cancels the current background work without waiting for it, then reloads the list with
        /// the message flag false.
        /// </summary>
        public void StopLoadingUnassignedVisits()
        {
            this.StopWorkInProgress();
            EventLog.Log(EventSeverity.InformationOnly, "Work In Progress Thread cancelled, closing popup and reloading list view");
            AcceptVisitsVisitView.ReloadListViewWithMessage(false);
        }

        /// <summary>
        /// This method cancels the running thread
        /// </summary>
        public void StopWorkInProgress()
        {
            // Only signals cancellation; the running task's continuation clears the field and
            // disposes the source.
            if (_cancellationTokenSource != null)
            {
                EventLog.Log(EventSeverity.InformationOnly, "Previous work in progress thread cancelled");
                _cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// This method searches the visitsCollection passed in and returns the collection of 
        /// view models that match the search criteria
        /// </summary>
        /// <param name="visitsCollection">the collection to search</param>
        /// <param name="searchCriteria">the criteria to search on</param>
        /// <returns>the list of visit view models that match the search criteria</returns>
        private IList<VisitsViewModel> GetViewModelsThatMatchSearchCriteria(IList<VisitsViewModel> visitsCollection, string searchCriteria)
        {
            // A null or empty search returns the input list itself, not a copy.
            if (string.IsNullOrEmpty(searchCriteria))
            {
                return visitsCollection;
            }

            searchCriteria = searchCriteria.ToUpper();

            // Matching ignores case by upper-casing both sides. OutletId must equal the text
            // exactly, while the address and name fields match any substring. For Postcode2, only
            // the search text has its spaces removed, so "ab1 2cd" is looked for as "AB12CD".
            return visitsCollection.Where(vvm => vvm.OutletId.ToString() == searchCriteria ||
                vvm.UnitFloorNo.ToUpper().Contains(searchCriteria) ||
                vvm.BuildingName.ToUpper().Contains(searchCriteria) ||
                vvm.NumberAndStreet.ToUpper().Contains(searchCriteria) ||
                vvm.Town.ToUpper().Contains(searchCriteria) ||
                vvm.County.ToUpper().Contains(searchCriteria) ||
                vvm.Country.ToUpper().Contains(searchCriteria) ||
                vvm.OutletName.ToUpper().Contains(searchCriteria) ||
                vvm.Postcode2.ToUpper().Contains(searchCriteria.Replace(" ", ""))).ToList();
        }

        private async Task<Tuple<bool, int>> AcceptVisits(IList<int> callfileVisitIdList, int visitCount, CancellationToken token)
        {
            // Starts at 0 and counts up before each visit, so progress is 1-based. The value
            // returned is the number of visits attempted, including one that stopped the pass.
            int currentVisitNumber = 0;

            // loop through and accept all the visits
            foreach (int callfileVisitId in callfileVisitIdList)
            {
                currentVisitNumber++;

                EventLog.Log(EventSeverity.InformationOnly, string.Format("Accept visit id '{0}'", callfileVisitId));
                
                AcceptVisitsVisitView.UpdateWorkInProgressControls(currentVisitNumber, visitCount, callfileVisitId);

                var result = await _SyncManager.AcceptVisit(callfileVisitId, token);
                _syncCode = result.Code;

                // A code of zero or below ends the pass at once, and AnalyseWebServerCode has
                // already sent the view home with it.
                if (AnalyseWebServerCode(_syncCode) == false)
                {
                    return new Tuple<bool, int>(false, currentVisitNumber);
                }

                // The code was good, and Data says whether this user got the visit. On success the
                // local record is marked Accepted to match the server.
                if (result.Data)
                {
                    _visitsAcceptedSuccess++;
                    CallfileVisit callfileVisit = CallfileVisitData.GetCallfileVisit(callfileVisitId);

                    if (callfileVisit != null)
                    {
                        callfileVisit.UserAcceptedVisit = (int)VisitAcceptanceStatus.Accepted;
                        CallfileVisitData.Update(callfileVisit);
                    }

                    EventLog.Log(EventSeverity.InformationOnly, string.Format("Visit id '{0}' accepted", callfileVisitId));
                }
                else
                {
                    _visitsAcceptedFailure++;
                    EventLog.Log(EventSeverity.InformationOnly, string.Format("Visit id '{0}' failed acceptance - could have been accepted by another user", callfileVisitId));
                }
            }

            return new Tuple<bool, int>(true, currentVisitNumber);
        }

        /// <summary>
        /// Continues numbering from the count AcceptVisits returned.
        /// </summary>
        private async Task<Tuple<bool, int>> DeclineVisits(IList<int> callfileVisitIdList, int visitCount, int currentVisitNumber, CancellationToken token)
        {
            // loop through and decline all the visits
            foreach (int callfileVisitId in callfileVisitIdList)
            {
                currentVisitNumber++;

                EventLog.Log(EventSeverity.InformationOnly, string.Format("Decline visit id '{0}'", callfileVisitId));

                AcceptVisitsVisitView.UpdateWorkInProgressControls(currentVisitNumber, visitCount, callfileVisitId);

                var result = await _SyncManager.DeclineVisit(callfileVisitId, token);

                // Like the accept pass, the decline pass stores its code in _syncCode.
                // ConfirmSelection passes that field to LoadHomeScreen.
                _syncCode = result.Code;

                if (AnalyseWebServerCode(_syncCode) == false)
                {
                    return new Tuple<bool, int>(false, currentVisitNumber);
                }

                // After a good code, the local record is deleted whatever result.Data holds.
                CallfileVisit callfileVisit = CallfileVisitData.GetCallfileVisit(callfileVisitId);

                if (callfileVisit != null)
                {
                    CallfileVisitData.Delete(callfileVisit.Id);
                }

                EventLog.Log(EventSeverity.InformationOnly, string.Format("Visit id '{0}' declined", callfileVisitId));
            }

            return new Tuple<bool, int>(true, currentVisitNumber);
        }

        /// <summary>
        /// This method checks the web server sync code, if its not successful then it attempts the 
        /// appropriate action 
        /// </summary>
        /// <returns>false if the sync code is not successful</returns>
        private bool AnalyseWebServerCode(SyncCodes syncCode)
        {
            // Positive codes count as success. Zero and negative ones send the view home with that
            // code and return false.
            if (syncCode > 0)
            {
                return true;
            }

            AcceptVisitsVisitView.LoadHomeScreen(syncCode);
            return false;
        }

        public void ViewOutletAddress(int outletId)
        {
            EventLog.Log(EventSeverity.InformationOnly, string.Format("User viewing details for outlet id {0}", outletId));
            AcceptVisitsVisitView.LoadOutletScreen(outletId);
        }

        public void UnlockScreenOrientation()
        {
            AcceptVisitsVisitView.UnlockScreenOrientation();
        }
    }
}
