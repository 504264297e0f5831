/*
 * Lists campaigns with their visits for work allocation, and can open a campaign brief PDF or move
 * on to a campaign's periods. A WorkAllocationController is built through the Mvx container when
 * the activity is constructed. OnCreate registers this activity as the controller's view and then
 * calls Load. LoadView binds the campaign list and gives the adapter the same controller, while
 * LoadPdf and LoadPeriodScreen start other activities through intents.
 */
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Android.Styles;
using Cirrious.CrossCore;
using Reach.ElvoVia.Android.Parcels;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan")]
    public class WorkAllocationActivity : BaseActivity, IWorkAllocationView
    {
        /// <summary>
        /// Created during construction, before OnCreate, so ViewController can return it at any
        /// point in the lifecycle.
        /// </summary>
        private readonly WorkAllocationController _workAllocationController = Mvx.IocConstruct<WorkAllocationController>();

        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.WorkAllocationLayout);
        }

        protected override string ActivityTitle
        {
            get
            {
                return Resources.GetString(Resource.String.WorkAllocationTitleBarText);
            }
        }

        protected override BaseViewController ViewController
        {
            get { return _workAllocationController; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            OnCreate(bundle, false);

            // Registered before Load runs, so Load already sees this activity as the controller's
            // view.
            _workAllocationController.WorkAllocationView = this;
            _workAllocationController.Load();
        }

        #region Load Methods (View specific)

        public void LoadView()
        {
            // The localized all-visits filter text is passed in; the result feeds the campaign
            // list adapter along with the controller.
            var campaignVisitsViewModels = _workAllocationController.GetCampaignAndVisitDetails(Resources.GetString(Resource.String.AllVisitsFilterText));

            var workAllocationCampaignListAdapter = new WorkAllocationCampaignListAdapter(this, Resource.Layout.WorkAllocationListViewCampaignItemLayout, campaignVisitsViewModels, _workAllocationController);
            var campaignListView = FindViewById<ListView>(Resource.Id.WorkAllocationCampaignListView);
            campaignListView.Adapter = workAllocationCampaignListAdapter;
        }

        /// <summary>
        /// This will load the campaign brief PDF using any pdf viewer that's installed. It is the Picker activity that allows users to
        /// choose which pdf viewer they wish to use. It is this that we reference.
        /// </summary>
        public void LoadPdf(string pdfPath)
        {
            // Builds a file URI from the given path, and the view intent is typed as PDF so only
            // PDF-capable activities match.
            var uri = global::Android.Net.Uri.Parse("file:///" + pdfPath);
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "application/pdf");
            intent.AddFlags(ActivityFlags.ClearTop);

            //For ensuring an error message is displayed when the device doesn't have a pdf viewer installed.
            try
            {
                // Only activities in the default category count. If there are none, a toast is
                // shown instead of launching, and a Java exception thrown while querying or
                // starting ends in the same toast.
                var activityListThatCanHandleIntent = PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                if (activityListThatCanHandleIntent != null && activityListThatCanHandleIntent.Any())
                {
                    StartActivity(intent);
                }
                else
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.NoPdfReaderAvailable), ToastLength.Short).Show();
                }
            }
                // ActivityNotFoundException extends AndroidException which extends RuntimeException...
            catch (Java.Lang.Exception e)
            {
                Toast.MakeText(this, Resources.GetString(Resource.String.NoPdfReaderAvailable), ToastLength.Short).Show();
            }
        }

        public void LoadPeriodScreen(Campaign selectedCampaign)
        {
            var periodIntent = new Intent(this, typeof(PeriodActivity));
            // Only the campaign id and full name travel to PeriodActivity, packed into a
            // CampaignParcel stored under CampaignIntentKey.
            var campaignParcel = new CampaignParcel
            {
                CampaignId = selectedCampaign.CampaignId,
                CampaignName = selectedCampaign.FullName
            };

            periodIntent.PutExtra(PeriodActivity.CampaignIntentKey, campaignParcel);
            // With ClearTop, if PeriodActivity is already in the task, the activities above it are
            // closed and it receives this intent instead of a new copy being stacked on top.
            periodIntent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(periodIntent);
        }

        #endregion
    }
}
