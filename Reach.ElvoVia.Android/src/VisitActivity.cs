/*
 * An Android screen that lists the visits of one callfile, with search and an optional campaign
 * column, and opens the question-group or outlet screens. The title getter rebuilds the selected
 * callfile from the intent parcel, and OnCreate hands this screen to the VisitController as its
 * IVisitView. The controller is loaded again on every resume, and LoadView styles the controls and
 * fills the list. Search and the show/hide button rebuild the adapter from the controller's visit
 * details.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using Cirrious.CrossCore;

using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Android.Parcels;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan")]
    public class VisitActivity : BaseActivity, IVisitView
    {
        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.VisitLayout);
        }

        /// <summary>
        /// Built through the MvvmCross IoC container.
        /// </summary>
        private readonly VisitController _visitController = Mvx.IocConstruct<VisitController>();
        internal static string CallfileIntentKey = "Reach.ElvoVia.Android.VisitActivity.Callfile";

        protected override string ActivityTitle
        {
            // SelectedCallfile is assigned only in this getter, so controller work that needs it
            // depends on the title having been read first.
            get
            {
                var callfileParcel = new CallfileParcel();
                // Without the extra, an empty parcel's default values make up the callfile.
                if (Intent.HasExtra(CallfileIntentKey))
                {
                    callfileParcel = (CallfileParcel)Intent.Extras.Get(CallfileIntentKey);
                }
                _visitController.SelectedCallfile = new Callfile
                {
                    Id = callfileParcel.CallfileId,
                    PeriodName = callfileParcel.PeriodName,
                    CampaignId = callfileParcel.CampaignId,
                    CampaignFullName = callfileParcel.CampaignName
                };
                return _visitController.SelectedCallfile.PeriodName;
            }
        }

        private EditText SearchTextbox
        {
            // Looked up with FindViewById on every access, not cached.
            get { return FindViewById<EditText>(Resource.Id.edit_outletSearch); }
        }

        private Button ShowHideCampaignButton
        {
            get { return FindViewById<Button>(Resource.Id.button_showHideColumn); }
        }

        protected override BaseViewController ViewController
        {
            get { return _visitController; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            OnCreate(bundle, false);
            _visitController.VisitView = this;
            // Attached once here rather than in LoadView, which can run on every resume.
            ShowHideCampaignButton.Click += ShowHideCampaignButtonClick;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Loading runs on each resume, so the list is refreshed when the user returns from a
            // child screen.
            _visitController.Load();
        }

        public void LoadView()
        {
            SearchTextbox.SetSearchStyle(this);

            PopulateListView();
            FindViewById<ImageButton>(Resource.Id.button_Search).Click += SearchButtonClick;

            ShowHideCampaignButton.StylePurple(this, 11, true);

            // The button is hidden entirely when the controller does not offer the campaign column
            // toggle.
            if (!_visitController.DisplayShowHideCampaignButton)
            {
                ShowHideCampaignButton.Visibility = global::Android.Views.ViewStates.Gone;
            }
            else
            {
                SetShowHideCampaignButtonText();
            }
        }

        private void SearchButtonClick(object sender, EventArgs args)
        {
            PopulateListView();
        }

        private void ShowHideCampaignButtonClick(object sender, EventArgs args)
        {
            _visitController.ShowHideCampaignButtonClicked();
        }

        private void PopulateListView()
        {
            // The current search text filters the visits, and a new adapter replaces the old one
            // each time.
            var visits = _visitController.GetVisitDetails(SearchTextbox.Text);
            var listAdapter = new VisitListAdapter(this, Resource.Layout.VisitListItemLayout, visits, _visitController);
            FindViewById<ListView>(Resource.Id.list_outlets).Adapter = listAdapter;
        }

        public void LoadQuestionGroupScreen(VisitsViewModel visitViewModel)
        {
            // The visit id is passed through a static on SurveyController, not through the intent,
            // and is set before the activity starts.
            SurveyController.CallfileVisitId = visitViewModel.CallfileVisitId;
            var intent = new Intent(this, typeof(SurveyQuestionGroupActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("OutletName", visitViewModel.OutletName);
            intent.PutExtra("OutletAddressStreet", visitViewModel.OutletAddressStreet);
            intent.PutExtra("OutletAddressTownOnwards", visitViewModel.OutletAddressTownOnwards);
            StartActivity(intent);
        }

        public void LoadOutletScreen(int outletId)
        {
            var intent = new Intent(this, typeof(OutletActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra(OutletActivity.OutletIdIntentKey, outletId);
            StartActivity(intent);
        }

        public void ReloadListView()
        {
            // The button text is updated before the list is rebuilt, so both reflect the same
            // ShowCampaignColumn state.
            SetShowHideCampaignButtonText();
            PopulateListView();
        }

        private void SetShowHideCampaignButtonText()
        {
            // Reads the static VisitController.ShowCampaignColumn flag: the button offers "hide"
            // while the column is shown and "show" otherwise.
            ShowHideCampaignButton.Text = VisitController.ShowCampaignColumn
                ? Resources.GetString(Resource.String.HideCampaign)
                : Resources.GetString(Resource.String.ShowCampaign);
        }
    }
}
