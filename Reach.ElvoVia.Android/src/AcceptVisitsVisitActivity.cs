/*
 * Drives the screen where the user reviews the visits for one campaign and accepts or declines
 * them, acting as the Android view for a controller built through the Mvx container. OnCreate
 * gives the controller this activity, OnResume asks it to load, and OnPause asks it to stop any
 * running work. Button clicks go to the controller. The controller calls back through the public
 * methods to show alerts, progress, the unassigned-visit filter popup or another screen, and most
 * of these switch to the UI thread first. A private enum field records which long operation the
 * shared progress popup is tracking, so progress updates can pick the right text.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Enums;
using System;
using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Android.Parcels;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Controller;
using Cirrious.CrossCore;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan")]	
    public class AcceptVisitsVisitActivity : BaseActivity, IAcceptVisitsVisitView
    {
        /// <summary>
        /// Built once per activity instance by the Mvx container. The controller and the activity
        /// refer to each other, because OnCreate assigns this activity as the controller's view.
        /// </summary>
        private readonly AcceptVisitsVisitController _acceptVisitsVisitController = Mvx.IocConstruct<AcceptVisitsVisitController>();
        private AlertDialog GetUnassignedVisitsAlertDialog { get; set; }
        /// <summary>
        /// Looks the view up on every access instead of caching it, so each read returns the
        /// control from the current content view.
        /// </summary>
        private EditText SearchTextbox => FindViewById<EditText>(Resource.Id.VisitSearch_VisitListSearchTextBox);
        /// <summary>
        /// Set each time the filter popup is built. Its text is the filter passed to the controller
        /// when the popup's filter button is tapped.
        /// </summary>
        private EditText GetUnassignedVisitsPopupFilterTextBox { get; set; }
        /// <summary>
        /// This dialog and the four controls below are assigned only in
        /// LoadWorkInProgressControlsAndDisplay. They are replaced together, so they always refer
        /// to the most recently shown progress popup.
        /// </summary>
        private AlertDialog WorkInProgressAlertDialog { get; set; }
        private TextView WorkInProgressPopupTitleTextBox { get; set; }
        private ProgressBar WorkInProgressPopupProgressBar { get; set; }
        private TextView WorkInProgressPopupProgressTextBox { get; set; }
        private Button WorkInProgressPopupCancelButton { get; set; }
        private ListView VisitsListView => FindViewById<ListView>(Resource.Id.VisitSearch_Visits);
        private Button GetUnassignedButton => FindViewById<Button>(Resource.Id.VisitSearch_GetUnassignedButton);

        /// <summary>
        /// Extra key under which the starting intent may carry a CampaignParcel. LoadView falls
        /// back to an empty parcel when the key is absent.
        /// </summary>
        internal static string AcceptVisitsCampaignIntentKey = "Reach.ElvoVia.Android.AcceptVisitsVisitActivity.Campaign";
        /// <summary>
        /// Records which operation the progress popup is tracking. The click handlers set it right
        /// after showing the popup and before calling the controller, and
        /// UpdateWorkInProgressControls and the count-cancel handler read it.
        /// </summary>
        private WorkInProgressSelectionEnum _workInProgressSelection;

        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.AcceptVisitsVisit);
        }

        protected override string ActivityTitle => Resources.GetString(Resource.String.visits_screen_title);

        protected override Controller.BaseViewController ViewController => _acceptVisitsVisitController;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle, false);

            // The controller gets this view here, before OnResume calls Load, so the controller's
            // callbacks can reach this activity.
            _acceptVisitsVisitController.AcceptVisitsVisitView = this;
            // Subscribed here and not in LoadView, because OnCreate runs once per activity
            // instance and the handler is therefore attached only once.
            GetUnassignedButton.Click += GetUnassignedButtonClick;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Load runs every time the activity returns to the foreground, not only on first
            // start.
            _acceptVisitsVisitController.Load();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Any operation behind the progress popup is asked to stop whenever the activity
            // leaves the foreground.
            _acceptVisitsVisitController.StopWorkInProgress();
        }

        public void LoadView()
        {
            // Defaults to an empty parcel, so the campaign below is still built when the intent
            // has no campaign extra.
            var campaignParcel = new CampaignParcel();

            if (Intent.HasExtra(AcceptVisitsCampaignIntentKey))
            {
                campaignParcel = (CampaignParcel)Intent.Extras.Get(AcceptVisitsCampaignIntentKey);
            }

            // The campaign is rebuilt from the parcel on every call and replaces whatever campaign
            // the controller held before.
            _acceptVisitsVisitController.SelectedCampaign = new Campaign
            {
                Id = campaignParcel.CampaignId,
                FullName = campaignParcel.CampaignName
            };

            StyleHelper.SetSearchStyle(SearchTextbox, this);
            PopulateListView();

            var searchButton = FindViewById<ImageButton>(Resource.Id.VisitSearch_VisitListSearchButton);
            // LoadView runs on every resume, so each handler is removed before it is added, and one
            // tap runs it once.
            searchButton.Click -= SearchButtonClick;
            searchButton.Click += SearchButtonClick;

            var confirmSelectionButton = FindViewById<Button>(Resource.Id.VisitSearch_ConfirmSelectionButton);
            StyleHelper.StylePurple(confirmSelectionButton, this, 16, true);
            confirmSelectionButton.Click -= ConfirmSelectionButtonClick;
            confirmSelectionButton.Click += ConfirmSelectionButtonClick;

            var acceptAllButton = FindViewById<Button>(Resource.Id.VisitSearch_AcceptAllButton);
            StyleHelper.StylePurple(acceptAllButton, this, 16, true);
            acceptAllButton.Click -= AcceptAllButtonClick;
            acceptAllButton.Click += AcceptAllButtonClick;

            var declineAllButton = FindViewById<Button>(Resource.Id.VisitSearch_DeclineAllButton);
            StyleHelper.StylePurple(declineAllButton, this, 16, true);
            declineAllButton.Click -= DeclineAllButtonClick;
            declineAllButton.Click += DeclineAllButtonClick;

            StyleHelper.StylePurple(GetUnassignedButton, this, 16, true);
            StyleHelper.ChangeWidthIfLargeScreen(GetUnassignedButton);
        }

        /// <summary>
        /// Shows a non-cancelable alert explaining why accepting cannot go ahead, then returns to
        /// the home screen when OK is tapped. Any code other than NoTrip, NoData and NotInTrip
        /// keeps the generic unknown-issue message.
        /// </summary>
        public void LoadHomeScreen(SyncCodes syncCode)
        {
            RunOnUiThread(() =>
            {
                var alertMessage = Resources.GetString(Resource.String.accept_visits_issue_message_unknown);

                switch (syncCode)
                {
                    case SyncCodes.NoTrip:
                        alertMessage = Resources.GetString(Resource.String.accept_visits_issue_message_no_trip);
                        break;
                    case SyncCodes.NoData:
                        alertMessage = Resources.GetString(Resource.String.accept_visits_confirming_selection_message_no_planned_assignments);
                        break;
                    case SyncCodes.NotInTrip:
                        alertMessage = Resources.GetString(Resource.String.accept_visits_issue_message_not_in_trip);
                        break;
                }

                var alert = new AlertDialog.Builder(this);
                alert.SetCancelable(false);
                alert.SetMessage(alertMessage);
                alert.SetNeutralButton(Resources.GetString(Resource.String.button_text_alert_ok), LoadHomeScreenAfterAlert);
                alert.Show();
            });
        }

        /// <summary>
        /// Reports how many acceptances succeeded and how many failed. The two counts fill the
        /// first and second placeholders of the resource string, in that order.
        /// </summary>
        public void LoadHomeScreen(int visitsAcceptedSuccess, int visitsAcceptedFailure)
        {
            RunOnUiThread(() =>
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetCancelable(false);
                alert.SetMessage(string.Format(Resources.GetString(Resource.String.accept_visits_syncing_your_acceptances_message), visitsAcceptedSuccess, visitsAcceptedFailure));
                alert.SetNeutralButton(Resources.GetString(Resource.String.button_text_alert_ok), LoadHomeScreenAfterAlert);
                alert.Show();
            });
        }

        /// <summary>
        /// Shows the same success and failure counts, then a blank line and a question. Yes opens
        /// the sync screen and No returns to the home screen.
        /// </summary>
        public void LoadHomeOrSyncScreen(int visitsAcceptedSuccess, int visitsAcceptedFailure)
        {
            RunOnUiThread(() =>
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetCancelable(false);

                var newLine = System.Environment.NewLine;
                var message = string.Format(Resources.GetString(Resource.String.accept_visits_syncing_your_acceptances_message), visitsAcceptedSuccess, visitsAcceptedFailure) +
                    newLine + newLine + Resources.GetString(Resource.String.accept_visits_syncing_your_acceptances_message_confirm_sync);
                alert.SetMessage(message);

                alert.SetPositiveButton(Resources.GetString(Resource.String.button_text_alert_yes), LoadSyncScreenAfterAlert);
                alert.SetNegativeButton(Resources.GetString(Resource.String.button_text_alert_no), LoadHomeScreenAfterAlert);
                alert.Show();
            });
        }

        public void LoadOutletScreen(int outletId)
        {
            var intent = new Intent(this, typeof(OutletActivity));
            // With ClearTop, an OutletActivity already in the task is brought to the front and the
            // activities above it are closed, instead of a new copy being stacked.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra(OutletActivity.OutletIdIntentKey, outletId);
            StartActivity(intent);
        }

        /// <summary>
        /// Builds a new filter dialog on each call and keeps it in GetUnassignedVisitsAlertDialog,
        /// replacing any earlier reference. It touches views without RunOnUiThread, so callers need
        /// to be on the UI thread.
        /// </summary>
        public void LoadFilterUnassignedVisitsPopup()
        {
            var filteringView = LayoutInflater.Inflate(Resource.Layout.AcceptVisitsGetUnassignedVisits, null);

            // Not cancelable by back or outside taps, so the dialog stays open until code cancels
            // it through CloseFilterUnassignedVisitsPopup.
            GetUnassignedVisitsAlertDialog = new AlertDialog.Builder(this).Create();
            GetUnassignedVisitsAlertDialog.SetCancelable(false);
            GetUnassignedVisitsAlertDialog.SetView(filteringView);

            var filterTitle = filteringView.FindViewById<TextView>(Resource.Id.GetUnassignedVisitsPopup_FilterTitle);
            StyleHelper.SetStyle(filterTitle, this);

            var cancelButton = filteringView.FindViewById<Button>(Resource.Id.GetUnassignedVisitsPopup_CancelFilterButton);
            StyleHelper.StylePurple(cancelButton, this);
            // The cancel button calls the controller instead of dismissing the dialog directly.
            cancelButton.Click += GetUnassignedVisitsCancelButtonClick;

            var filterButton = filteringView.FindViewById<Button>(Resource.Id.GetUnassignedVisitsPopup_FilterButton);
            StyleHelper.StylePurple(filterButton, this);
            filterButton.Click += GetUnassignedVisitsPopupButtonClick;

            GetUnassignedVisitsPopupFilterTextBox = filteringView.FindViewById<EditText>(Resource.Id.GetUnassignedVisitsPopup_AssignmentNameFilter);
            StyleHelper.SetSearchStyle(GetUnassignedVisitsPopupFilterTextBox, this);

            GetUnassignedVisitsAlertDialog.Show();
        }

        public void CloseFilterUnassignedVisitsPopup()
        {
            // Does nothing if the filter popup was never built.
            GetUnassignedVisitsAlertDialog?.Cancel();
        }

        public void DisplayNoUnassignedVisitsPrompt()
        {
            RunOnUiThread(() =>
            {
                // Closes the progress popup before building the alert, so only the alert remains
                // on screen.
                CloseWorkInProgressScreen();

                var alert = new AlertDialog.Builder(this);
                alert.SetCancelable(false);
                alert.SetMessage(Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_none_to_get_message));
                // OK only dismisses the alert and runs nothing else.
                alert.SetPositiveButton(Resources.GetString(Resource.String.button_text_alert_ok), delegate { return; });
                alert.Show();
            });
        }

        /// <summary>
        /// Closes the progress popup and asks whether to fetch the counted visits. Yes starts the
        /// detail load in a fresh progress popup, and No asks the controller to unlock screen
        /// orientation.
        /// </summary>
        public void DisplayUnassignedVisitsCountPrompt(int numberOfUnassignedVisits)
        {
            RunOnUiThread(() =>
            {
                CloseWorkInProgressScreen();

                var alert = new AlertDialog.Builder(this);
                alert.SetCancelable(false);
                alert.SetMessage(string.Format(Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_prompt_with_number), numberOfUnassignedVisits));
                alert.SetPositiveButton(Resources.GetString(Resource.String.button_text_alert_yes), LoadUnassignedVisitsConfirmed);
                alert.SetNegativeButton(Resources.GetString(Resource.String.button_text_alert_no), LoadUnassignedVisitsDenied);
                alert.Show();
            });
        }

        /// <summary>
        /// Updates the shared progress popup from the controller's counts. The popup's controls
        /// must already exist from LoadWorkInProgressControlsAndDisplay, because this method uses
        /// them without a null check.
        /// </summary>
        public void UpdateWorkInProgressControls(int currentCount, int totalCount, int callfileVisitId)
        {
            RunOnUiThread(() =>
            {
                // A total of zero means there is nothing to process. The bar is filled and a
                // "none" message is shown, and returning here keeps the percentage below from
                // dividing by zero.
                if (totalCount == 0)
                {
                    WorkInProgressPopupProgressBar.Progress = 100;
                    var message = string.Empty;

                    // Only the confirm and detail operations have text here. During the count
                    // operation the message stays empty.
                    switch (_workInProgressSelection)
                    {
                        case WorkInProgressSelectionEnum.ConfirmSelection:
                            message = Resources.GetString(Resource.String.accept_visits_confirming_selection_message_no_planned_assignments);
                            break;
                        case WorkInProgressSelectionEnum.GetUnassignedVisitsDetail:
                            message = Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_getting_details_none_message);
                            break;
                    }
                    WorkInProgressPopupProgressTextBox.Text = message;

                    return;
                }

                // The double cast avoids integer division, which would give 0 until the very end.
                // With currentCount 3 and totalCount 8 this is 0.375 × 100 = 37.5, truncated to
                // 37.
                var progressPercentage = (int)(((double)currentCount / totalCount) * 100);
                WorkInProgressPopupProgressBar.Progress = progressPercentage;

                var textMessage = string.Empty;

                switch (_workInProgressSelection)
                {
                    case WorkInProgressSelectionEnum.ConfirmSelection:
                        textMessage = Resources.GetString(Resource.String.accept_visits_confirming_selection_message);
                        break;
                    case WorkInProgressSelectionEnum.GetUnassignedVisitsDetail:
                        textMessage = Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_getting_details_message);
                        break;
                }
                // Passes currentCount, totalCount and callfileVisitId as format arguments 0, 1 and
                // 2. During the count operation the format string is empty, so the text box is
                // cleared.
                WorkInProgressPopupProgressTextBox.Text = string.Format(textMessage, currentCount, totalCount, callfileVisitId);
            });
        }

        /// <summary>
        /// Tells the user whether the detail load finished or was abandoned. In either case OK
        /// closes both popups, unlocks orientation and refills the list.
        /// </summary>
        public void ReloadListViewWithMessage(bool loadFinished)
        {
            RunOnUiThread(() =>
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetCancelable(false);

                if (loadFinished)
                {
                    alert.SetMessage(Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_get_details_finished_message));
                }
                else
                {
                    alert.SetMessage(Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_get_details_abandoned_message));
                }

                alert.SetPositiveButton(Resources.GetString(Resource.String.button_text_alert_ok), ReloadListViewClick);
                alert.Show();
            });
        }

        public void ReloadListView()
        {
            PopulateListView();
        }

        /// <summary>
        /// Queries the controller again with the current search text and rebuilds the adapter.
        /// </summary>
        private void SearchButtonClick(object sender, EventArgs args)
        {
            PopulateListView();
        }

        private void ConfirmSelectionButtonClick(object sender, EventArgs args)
        {
            // The popup is shown first because the lines below use its freshly fetched controls.
            // The selection is set before ConfirmSelection runs, so progress updates find it.
            LoadWorkInProgressControlsAndDisplay();
            _workInProgressSelection = WorkInProgressSelectionEnum.ConfirmSelection;
            WorkInProgressPopupTitleTextBox.Text = Resources.GetString(Resource.String.accept_visits_confirming_selection_title);
            // The handler is attached to the cancel button fetched for this popup. Tapping it
            // stops the work and then shows a confirmation alert.
            WorkInProgressPopupCancelButton.Click += WorkInProgressCancelSaveAcceptanceClick;
            _acceptVisitsVisitController.ConfirmSelection();
        }

        private void AcceptAllButtonClick(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.AcceptAllVisits();
        }

        private void DeclineAllButtonClick(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.DeclineAllVisits();
        }

        private void GetUnassignedButtonClick(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.FilterUnassignedVisits();
        }

        private void GetUnassignedVisitsCancelButtonClick(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.CloseFilterUnassignedVisits();
        }

        /// <summary>
        /// Starts counting the unassigned visits that match the popup's filter text. For this step
        /// the progress popup shows only its title and cancel button.
        /// </summary>
        private void GetUnassignedVisitsPopupButtonClick(object sender, EventArgs args)
        {
            LoadWorkInProgressControlsAndDisplay();
            _workInProgressSelection = WorkInProgressSelectionEnum.GetUnassignedVisitCount;
            WorkInProgressPopupTitleTextBox.Text = Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_getting_count_title);
            WorkInProgressPopupCancelButton.Click += WorkInProgressCancelGetUnassignedVisitsClick;

            // The bar and the text are hidden for the count step, which has no text in
            // UpdateWorkInProgressControls.
            WorkInProgressPopupProgressBar.Visibility = ViewStates.Gone;
            WorkInProgressPopupProgressTextBox.Visibility = ViewStates.Gone;

            _acceptVisitsVisitController.GetUnassignedVisits(GetUnassignedVisitsPopupFilterTextBox.Text);
        }

        /// <summary>
        /// Handles Yes on the count prompt by opening a new progress popup for the detail load.
        /// Cancelling this popup stops the load through StopLoadingUnassignedVisits, not
        /// StopWorkInProgress.
        /// </summary>
        private void LoadUnassignedVisitsConfirmed(object sender, EventArgs args)
        {
            LoadWorkInProgressControlsAndDisplay();
            _workInProgressSelection = WorkInProgressSelectionEnum.GetUnassignedVisitsDetail;
            WorkInProgressPopupTitleTextBox.Text = Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_getting_details_title);
            WorkInProgressPopupCancelButton.Click += WorkInProgressCancelGetUnassignedVisitDetailsClick;

            _acceptVisitsVisitController.LoadUnassignedVisits();
        }

        private void LoadUnassignedVisitsDenied(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.UnlockScreenOrientation();
        }

        private void WorkInProgressCancelGetUnassignedVisitDetailsClick(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.StopLoadingUnassignedVisits();
        }

        /// <summary>
        /// Stops the confirm operation, then waits for OK before closing the progress popup and
        /// unlocking orientation, so the popup stays on screen until the user acknowledges.
        /// </summary>
        private void WorkInProgressCancelSaveAcceptanceClick(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.StopWorkInProgress();

            var alert = new AlertDialog.Builder(this);
            alert.SetCancelable(false);
            alert.SetMessage(Resources.GetString(Resource.String.accept_visits_confirming_selection_cancel_message));
            alert.SetPositiveButton(Resources.GetString(Resource.String.button_text_alert_ok), CloseWorkInProgressScreenAndChangeOrientation);
            alert.Show();
        }

        /// <summary>
        /// Used for the count step. The message is set only while the selection is still
        /// GetUnassignedVisitCount, and OK closes both the progress popup and the filter popup.
        /// </summary>
        private void WorkInProgressCancelGetUnassignedVisitsClick(object sender, EventArgs args)
        {
            _acceptVisitsVisitController.StopWorkInProgress();

            var alert = new AlertDialog.Builder(this);
            alert.SetCancelable(false);

            if (_workInProgressSelection.Equals(WorkInProgressSelectionEnum.GetUnassignedVisitCount))
            {
                alert.SetMessage(Resources.GetString(Resource.String.accept_visits_get_unassigned_visits_getting_count_cancel_message));
            }

            alert.SetPositiveButton(Resources.GetString(Resource.String.button_text_alert_ok), CloseWorkInProgressAndGetUnassignedVisitsScreen);
            alert.Show();
        }

        /// <summary>
        /// Closes the progress popup, unlocks orientation, then closes the filter popup. Passing
        /// null arguments works because the called handler never reads them.
        /// </summary>
        private void CloseWorkInProgressAndGetUnassignedVisitsScreen(object sender, EventArgs args)
        {
            CloseWorkInProgressScreenAndChangeOrientation(null, null);
            CloseFilterUnassignedVisitsPopup();
        }

        private void CloseWorkInProgressScreenAndChangeOrientation(object sender, EventArgs args)
        {
            CloseWorkInProgressScreen();
            _acceptVisitsVisitController.UnlockScreenOrientation();
        }

        /// <summary>
        /// Closes both popups and unlocks orientation, then rebuilds the list from the controller
        /// using the current search text.
        /// </summary>
        private void ReloadListViewClick(object sender, EventArgs args)
        {
            CloseWorkInProgressAndGetUnassignedVisitsScreen(null, null);
            _acceptVisitsVisitController.UnlockScreenOrientation();
            PopulateListView();
        }

        private void LoadHomeScreenAfterAlert(object sender, EventArgs args)
        {
            LoadHomeScreen();
        }

        private void LoadSyncScreenAfterAlert(object sender, EventArgs args)
        {
            // With ClearTop, a SyncView already in the task is brought to the front and the
            // activities above it are closed, instead of a new one being added.
            var intent = new Intent(this, typeof(SyncView));
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }

        private void CloseWorkInProgressScreen()
        {
            // Does nothing if no progress popup has been shown yet.
            WorkInProgressAlertDialog?.Cancel();
        }

        /// <summary>
        /// Builds a fresh adapter on each call from the controller's visit details for the current
        /// search text. The controller is also handed to the adapter.
        /// </summary>
        private void PopulateListView()
        {
            var visitDetails = _acceptVisitsVisitController.GetVisitDetails(SearchTextbox.Text);
            var acceptVisitListAdapter = new AcceptVisitsVisitListAdapter(this, Resource.Layout.AcceptVisitsVisitItem, visitDetails, _acceptVisitsVisitController);
            VisitsListView.Adapter = acceptVisitListAdapter;
        }

        /// <summary>
        /// Shows the shared progress popup and caches its controls. It must run before any
        /// WorkInProgressPopup property is used, because those properties stay null until the first
        /// call.
        /// </summary>
        private void LoadWorkInProgressControlsAndDisplay()
        {
            WorkInProgressAlertDialog = WorkInProgressPopup.DisplayWorkInProgressScreen(this, LayoutInflater);

            WorkInProgressPopupTitleTextBox = WorkInProgressPopup.GetWorkInProgressTitle();
            WorkInProgressPopupCancelButton = WorkInProgressPopup.GetWorkInProgressCancelButton(this);
            WorkInProgressPopupProgressBar = WorkInProgressPopup.GetWorkInProgressProgressBar();
            WorkInProgressPopupProgressTextBox = WorkInProgressPopup.GetWorkInProgressProgressText(this);
        }

        /// <summary>
        /// Tells UpdateWorkInProgressControls and the cancel handlers which operation the progress
        /// popup is running.
        /// </summary>
        private enum WorkInProgressSelectionEnum
        {
            ConfirmSelection = 1,
            GetUnassignedVisitCount = 4,
            GetUnassignedVisitsDetail = 5
        }
    }
}
