/*
 * An Android screen that lists the periods of one campaign and opens the visit screen for a chosen
 * callfile. OnCreate builds the layout, hands itself to a PeriodController as its IPeriodView and
 * asks the controller to load. LoadView rebuilds the selected campaign from the intent extra and
 * binds the controller's period list to the list view. LoadVisitScreen packs the campaign and
 * callfile into a parcel and starts VisitActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using Cirrious.CrossCore;

using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Android.Parcels;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan")]
    public class PeriodActivity : BaseActivity, IPeriodView
    {
        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.PeriodLayout);
        }

        protected override string ActivityTitle
        {
            get { return Resources.GetString(Resource.String.Periods); }
        }

        protected override BaseViewController ViewController
        {
            get { return _periodController; }
        }

        /// <summary>
        /// Built through the MvvmCross IoC container, so its constructor dependencies are resolved
        /// from registrations.
        /// </summary>
        private readonly PeriodController _periodController = Mvx.IocConstruct<PeriodController>();
        internal static string CampaignIntentKey = "Reach.ElvoVia.Android.PeriodActivity.Campaign";

        protected override void OnCreate(Bundle bundle)
        {
            OnCreate(bundle, false);
            // The view is assigned before Load, so the controller already has this screen when
            // loading starts.
            _periodController.PeriodView = this;

            _periodController.Load();
        }

        public void LoadView()
        {
            CampaignParcel campaignParcel = new CampaignParcel();
            // Without the extra, the empty parcel's default id and name become the selected
            // campaign.
            if (Intent.HasExtra(CampaignIntentKey))
            {
                campaignParcel = (CampaignParcel)Intent.Extras.Get(CampaignIntentKey);
            }
            _periodController.SelectedCampaign = new Campaign
            {
                Id = campaignParcel.CampaignId,
                FullName = campaignParcel.CampaignName
            };
            // The localized "no visit date set" title is passed in for periods with no visit date.
            var periods = _periodController.GetPeriodAndVisitDetails(Resources.GetString(Resource.String.TitleNoVisitDateSet));
            var listAdapter = new PeriodListAdapter(this, Resource.Layout.PeriodListItemLayout, periods, _periodController);
            FindViewById<ListView>(Resource.Id.list_Periods).Adapter = listAdapter;
        }

        public void LoadVisitScreen(Callfile selectedCallfile)
        {
            var intent = new Intent(this, typeof(VisitActivity));
            var parcel = new CallfileParcel
            {
                CampaignId = _periodController.SelectedCampaign.CampaignId,
                CampaignName = _periodController.SelectedCampaign.FullName,
                CallfileId = selectedCallfile.CallfileId,
                PeriodName = selectedCallfile.PeriodName
            };
            intent.PutExtra(VisitActivity.CallfileIntentKey, parcel);
            // ClearTop reuses an existing VisitActivity in the task and drops the activities above
            // it.
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }
    }
}
