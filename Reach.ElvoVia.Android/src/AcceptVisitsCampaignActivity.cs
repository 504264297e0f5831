/*
 * Drives the screen that lists campaigns with unapproved visits and lets the user act on them, as
 * the IAcceptVisitsCampaignView half of a view/controller pair. OnCreate hands itself to
 * AcceptVisitsCampaignController and calls Load, and from then on the controller calls back into
 * the public view methods. Several of those methods wrap their work in RunOnUiThread so the
 * controller can call them from background work. The two long operations, fetching alternative
 * campaigns and downloading a campaign brief, share one work-in-progress popup, and its cancel
 * button is wired to the matching controller cancel call.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore;
using Java.Lang;
using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Android.Parcels;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using Exception = System.Exception;
using Thread = System.Threading.Thread;
using Android.Widget;

namespace Reach.ElvoVia.Android
{
	[Activity (Label = "BelreVan")]			
	public class AcceptVisitsCampaignActivity : BaseActivity, IAcceptVisitsCampaignView
    {
        /// <summary>
        /// Built through the MvvmCross IoC container when the activity instance is created, so each
        /// activity instance gets its own controller. It is also the object that ViewController
        /// hands to the base class.
        /// </summary>
        private readonly AcceptVisitsCampaignController _acceptVisitsCampaignController = Mvx.IocConstruct<AcceptVisitsCampaignController>();
        /// <summary>
        /// Resolved in OnCreate rather than at construction.
        /// SetCampaignsWithUnassignedVisitsButtonVisibility reads it, so that method must not run
        /// before OnCreate.
        /// </summary>
        private ICampaignVisitsViewModelData _CampaignVisitsViewModelData;

        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.AcceptVisitsCampaignActivity);
        }

        protected override string ActivityTitle
        {
            get { return this.Resources.GetString(Resource.String.CampaignVisitsTitle); }
        }

        protected override BaseViewController ViewController
        {
            get { return _acceptVisitsCampaignController; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            OnCreate(bundle, false);
            
            _CampaignVisitsViewModelData = Mvx.Resolve<ICampaignVisitsViewModelData>();
            // The view is attached before Load so the controller already has a target for its
            // IAcceptVisitsCampaignView calls while loading.
            _acceptVisitsCampaignController.AcceptVisitsCampaignView = this;
            _acceptVisitsCampaignController.Load();

            // Attached once per OnCreate. The handler opens the work-in-progress popup and then
            // awaits the controller fetch.
            ViewCampaignsWithUnassignedVisitsButton.Click += async (sender, e) => await ViewCampaignsWithUnassignedVisitsButtonClick();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Stops any in-flight fetch of campaigns with unassigned visits when the activity
            // leaves the foreground. This path passes false, while the popup's cancel button
            // passes true to the same call.
            _acceptVisitsCampaignController.CancelCampaignsWithUnassignedVisitsLoad(false);
        }

        /// <summary>
        /// Styles the title at 11 and the button purple at 16 with the large-screen width change,
        /// then fills the list and decides whether the button stays visible. It needs the content
        /// view and _CampaignVisitsViewModelData to be set already.
        /// </summary>
        public void LoadView()
        {
            // Title.
            var title = FindViewById<TextView>(Resource.Id.viewCampaignVisitsTitle);
            StyleHelper.SetStyle(title, this, 11f);

            StyleHelper.StylePurple(ViewCampaignsWithUnassignedVisitsButton, this, 16f, true);
            StyleHelper.ChangeWidthIfLargeScreen(ViewCampaignsWithUnassignedVisitsButton);

            PopulateListView();
            SetCampaignsWithUnassignedVisitsButtonVisibility();
        }

        /// <summary>
        /// Shows a non-cancellable alert whose text depends on syncCode. AcceptanceWindowNotOpen
        /// and Successful each pick their own message, and every other code keeps the default
        /// accepted message. OK is the only way out and leads to the parameterless LoadHomeScreen.
        /// </summary>
        public void LoadHomeScreen(SyncCodes syncCode)
        {
            RunOnUiThread(() =>
            {
                var alertMessage = Resources.GetString(Resource.String.AcceptActivityAcceptedMessage);

                switch (syncCode)
                {
                    case SyncCodes.AcceptanceWindowNotOpen: // An acceptance window is not currently open.
                        alertMessage = Resources.GetString(Resource.String.AcceptActivityAcceptWindowNotOpenMessage);
                        break;
                    case SyncCodes.Successful: // No errors.
                        alertMessage = Resources.GetString(Resource.String.AcceptActivityCampaignStillUpdatingMessage);
                        break;
                }

                var builder = new AlertDialog.Builder(this);
                builder.SetCancelable(false);
                builder.SetMessage(alertMessage);
                builder.SetNeutralButton(Resources.GetString(Resource.String.OkButton), LoadHomeScreenAfterAlert);
                builder.Show();
            });
        }

        public void LoadPdf(string pdfPath)
        {
            // Opens the PDF in an external viewer through a view intent with the PDF MIME type
            // built on a file URI. The package manager is first asked for default-capable
            // activities. Only when at least one exists is the intent started and the controller
            // told the PDF was read. With no handler, or a Java exception from the query or start,
            // the same short toast appears instead and the PDF is not flagged.
            Uri path = Uri.Parse("file:///" + pdfPath);

            var intent = new Intent(Intent.ActionView);                            
            intent.SetDataAndType(path, "application/pdf");
            intent.AddFlags(ActivityFlags.ClearTop);

            RunOnUiThread(() =>
            {
                try
                {
                    var appList = PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);

                    if (appList != null && appList.Any())
                    {
                        StartActivity(intent);
                        _acceptVisitsCampaignController.FlagPdfAsRead();
                    }
                    else
                    {
                        Toast.MakeText(this, Resources.GetString(Resource.String.PdfProgramNotAvailableError), ToastLength.Short).Show();
                    }
                }
                catch (Java.Lang.Exception)
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.PdfProgramNotAvailableError), ToastLength.Short).Show();
                }
            });
        }

        // Called when the user clicks on the campaign brief download button in the list of campaigns with unapproved visits.
        public void GetCampaignBriefAndUpdateUi()
        {
            // The popup must be shown before the handler is attached, because
            // DisplayWorkInProgressScreen is what sets WorkInProgressPopupCancelButton.
            DisplayWorkInProgressScreen(Resource.String.AcceptActivityDownloadingCampaignBriefMessage);

            WorkInProgressPopupCancelButton.Click += WorkInProgressPopupCancelGetCampaignBriefButtonClick;

            // The download itself is left to the controller. The user can stop it through the
            // popup's cancel button, which calls CancelCampaignBriefLoad.
            _acceptVisitsCampaignController.GetCampaignBrief();
        }

        public void LoadAcceptVisitsVisitScreen(Campaign selectedCampaign)
        {
            // Passes only the campaign id and full name, in a CampaignParcel under the key
            // AcceptVisitsVisitActivity defines. ClearTop clears activities above an existing
            // instance instead of stacking another one.
            var acceptVisitsVisitIntent = new Intent(this, typeof(AcceptVisitsVisitActivity));
            var campaignIntentParcel = new CampaignParcel { CampaignId = selectedCampaign.CampaignId, CampaignName = selectedCampaign.FullName };
            acceptVisitsVisitIntent.PutExtra(AcceptVisitsVisitActivity.AcceptVisitsCampaignIntentKey, campaignIntentParcel);
            acceptVisitsVisitIntent.AddFlags(ActivityFlags.ClearTop);

            StartActivity(acceptVisitsVisitIntent);
        }

        public void UserNotClickedOnPdfPrompt()
        {
            Toast.MakeText(this, Resources.GetString(Resource.String.AcceptActivityNeedToClickPdfMessage), ToastLength.Short).Show();
        }

        // loadFinished would be nulllable bool type.
        public void ReloadListView(bool? loadFinished)
        {
            // A null value reloads at once with no alert. True shows the brief-download-complete
            // message and false shows the cancelled message, and in both alert cases the list
            // reloads only after OK is pressed.
            RunOnUiThread(() =>
            {
                if (loadFinished == null) // No alert to display.
                {
                    // Passing null sender and args is fine because ReloadListViewClick ignores
                    // both.
                    ReloadListViewClick(null, null);
                    return;
                }

                var alertMessage = loadFinished.Value ?
                    Resources.GetString(Resource.String.AcceptActivityCampaignBriefDownloadComplete) :
                    Resources.GetString(Resource.String.AcceptActivityCampaignBriefCancelledMessage);
                var builder = new AlertDialog.Builder(this);
                builder.SetCancelable(false);
                builder.SetMessage(alertMessage);
                builder.SetPositiveButton(Resources.GetString(Resource.String.OkButton), ReloadListViewClick);
                builder.Show();
            });
        }

        public void CloseWorkInProgressPopup()
        {
            // Marshals to the UI thread so the popup can be closed from the controller's
            // background work.
            RunOnUiThread(CloseWorkInProgressScreen);
        }

        public void ShowDeclineUnassignedVisitsPrompt()
        {
            // Only Yes reaches the controller. No closes the dialog through an empty handler and
            // changes nothing.
            var builder = new AlertDialog.Builder(this);
            builder.SetCancelable(false);
            builder.SetMessage(Resources.GetString(Resource.String.AcceptActivityDeclineAllVisitsForCampaignMessage));
            builder.SetPositiveButton(Resources.GetString(Resource.String.YesButton), DeclineUnassignedVisitsForCampaignClick);
            builder.SetNegativeButton(Resources.GetString(Resource.String.NoButton), (a, b) => { });
            builder.Show();
        }

        #region Events

        private async System.Threading.Tasks.Task ViewCampaignsWithUnassignedVisitsButtonClick()
        {
            // The popup is shown and its cancel button wired before the await, so the user can
            // cancel while the controller fetch is running.
            DisplayWorkInProgressScreen(Resource.String.AcceptActivityDownloadingAlternativesMessage);

            WorkInProgressPopupCancelButton.Click += WorkInProgressPopupCancelGetCampaignsButtonClick;

            await _acceptVisitsCampaignController.GetCampaignsWithUnassignedVisits();
        }

        private void WorkInProgressPopupCancelGetCampaignsButtonClick(object sender, System.EventArgs args)
        {
            _acceptVisitsCampaignController.CancelCampaignsWithUnassignedVisitsLoad(true);
        }

        private void WorkInProgressPopupCancelGetCampaignBriefButtonClick(object sender, System.EventArgs args)
        {
            _acceptVisitsCampaignController.CancelCampaignBriefLoad();
        }

        private void DeclineUnassignedVisitsForCampaignClick(object sender, System.EventArgs args)
        {
            _acceptVisitsCampaignController.DeclineUnassignedVisitsForCampaignConfirmed();
        }

        private void ReloadListViewClick(object sender, System.EventArgs args)
        {
            // This is the shared end point for the ReloadListView alerts and its null case. It
            // tears down the popup, unlocks orientation, rebuilds the adapter from fresh
            // controller data and rechecks the button.
            CloseWorkInProgressScreen();
            UnlockScreenOrientation();
            PopulateListView();

            // It's possible that user could have declined their final campaign visit.
            SetCampaignsWithUnassignedVisitsButtonVisibility();
        }

        private void LoadHomeScreenAfterAlert(object sender, System.EventArgs args)
        {
            LoadHomeScreen();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replaced each time DisplayWorkInProgressScreen runs, so it refers to the most recent
        /// popup, and CloseWorkInProgressScreen cancels only that one.
        /// </summary>
        private AlertDialog WorkInProgressAlertDialog { get;  set; }

        /// <summary>
        /// Set by DisplayWorkInProgressScreen. The caller that opened the popup attaches its own
        /// click handler.
        /// </summary>
        private Button WorkInProgressPopupCancelButton { get; set; }

        private Button ViewCampaignsWithUnassignedVisitsButton
        {
            // Looked up on every access, so it must not be read before the content view is set.
            get { return FindViewById<Button>(Resource.Id.viewCampaignsWithUnassignedVisitsButton); }
        }

        #endregion

        #region Functions

        private void PopulateListView()
        {
            // Each call fetches fresh data and builds a new adapter that replaces the old one. The
            // adapter is also given the controller so its rows can call into it.
            var campaignVisitsViewModel = _acceptVisitsCampaignController.GetCampaignAndUnapprovedVisitDetails();
            var itemListAdapter = new AcceptVisitsCampaignListAdapter(this, Resource.Layout.CampaignWithVisitsItem, campaignVisitsViewModel, _acceptVisitsCampaignController);
            FindViewById<ListView>(Resource.Id.listViewCampaignsWithVisitsList).Adapter = itemListAdapter;
        }

        private void SetCampaignsWithUnassignedVisitsButtonVisibility()
        {
            // This only ever hides the button. A non-null list of campaigns with unassigned visits
            // sets it to Gone, and a null list leaves it as it is.
            if (_CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels != null)
            {
                ViewCampaignsWithUnassignedVisitsButton.Visibility = ViewStates.Gone;
            }
        }

        #region Show work in progress screen

        private void DisplayWorkInProgressScreen(int titleStringId)
        {
            // Shows the shared popup, retitles it from titleStringId and keeps its cancel button
            // for the caller to wire up. It also hides the progress bar and progress text.
            WorkInProgressAlertDialog = WorkInProgressPopup.DisplayWorkInProgressScreen(this, LayoutInflater);
            WorkInProgressPopup.GetWorkInProgressTitle().Text = Resources.GetString(titleStringId);
            WorkInProgressPopupCancelButton = WorkInProgressPopup.GetWorkInProgressCancelButton(this);
            WorkInProgressPopup.GetWorkInProgressProgressBar().Visibility = ViewStates.Gone;
            WorkInProgressPopup.GetWorkInProgressProgressText(this).Visibility = ViewStates.Gone;
        }

        private void CloseWorkInProgressScreen()
        {
            // Does nothing when no popup has been shown yet.
            if (WorkInProgressAlertDialog != null)
                WorkInProgressAlertDialog.Cancel();
        }

        #endregion

        #endregion
    }
}
