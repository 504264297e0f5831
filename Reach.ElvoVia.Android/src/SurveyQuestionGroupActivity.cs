/*
 * Shows the question groups of the survey for the current visit, with the outlet's name and
 * address at the top and buttons to complete or leave the survey or open the campaign brief.
 * OnCreate reads the outlet details from intent extras into static fields, resolves the callfile,
 * campaign and survey data services, and sets SurveyController.CurrentCampaign from the visit's
 * callfile. LoadView then styles the buttons and stores SurveyController.CurrentSurvey. OnResume,
 * which follows OnCreate and each return to the screen, rebuilds the group list and the Complete
 * Survey button state from that survey. Much of the state lives in static SurveyController members
 * shared with other screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Text;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Controller.Render.Enums;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Data.Repos;
using Cirrious.CrossCore;
using Newtonsoft.Json;

namespace Reach.ElvoVia.Android
{
	/// <summary>
	/// This class will supply the survey groups (appearing on the left hand side of the screen
	/// when a visit is selected).
	/// </summary>
	[Activity(Label = "BelreVan")]			
	public class SurveyQuestionGroupActivity : BaseActivity, ISurveyQuestionGroupView
	{
        /// <summary>
        /// Full list of all SurveyQuestionGroups.
        /// </summary>
        private IList<SurveyQuestionGroupsViewModel> _surveyQuestionGroupsViewModel;

	    /// <summary>
	    /// Intent extra keys the caller uses to pass outlet details; OnCreate reads values back
	    /// under the same keys.
	    /// </summary>
	    public const string OutletName = "OutletName";
        public const string OutletAddressStreet = "OutletAddressStreet";
        public const string OutletAddressTownOnwards = "OutletAddressTownOnwards";

	    /// <summary>
	    /// These are static, so the values outlive this instance and are shared by every instance.
	    /// Each OnCreate overwrites them before LoadView shows them.
	    /// </summary>
	    private static string _outletName;
	    private static string _outletAddressStreet;
	    private static string _outletAddressTownOnwards;        

        /// <summary>
        /// Resolved from the Mvx container in OnCreate and null before that.
        /// </summary>
        private ICallfileData _CallFileData;
        private ICampaignData _CampaignData;
        private ISurveyData _SurveyData;
        
	    protected override void ShowContentView()
        {
	        SetContentView(Resource.Layout.QuestionGroupLayout);
	    }

        protected override string ActivityTitle
        {
	        get
	        {
	            return Resources.GetString(Resource.String.SurveyGroupTitleBarText);
	        }
	    }

	    /// <summary>
	    /// Each read registers this activity as SurveyController.Current's question-group view
	    /// before returning the controller, so the shared controller holds whichever instance read
	    /// it last.
	    /// </summary>
	    protected override BaseViewController ViewController
        {
	        get
	        {
                SurveyController.Current.SurveyQuestionGroupView = this;
	            return SurveyController.Current;
	        }
	    }

        /// <summary>
        /// Base setup runs first, before LoadView looks up controls in the content layout.
        /// SurveyController.CurrentVisit must already be set and its callfile must exist, because
        /// both are dereferenced below without checks.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            OnCreate(bundle, false);

            _outletName = Intent.GetStringExtra(OutletName);
            _outletAddressStreet = Intent.GetStringExtra(OutletAddressStreet);
            _outletAddressTownOnwards = Intent.GetStringExtra(OutletAddressTownOnwards);

            _CallFileData = Mvx.Resolve<ICallfileData>();
            _CampaignData = Mvx.Resolve<ICampaignData>();
            _SurveyData = Mvx.Resolve<ISurveyData>();
            var callfile = _CallFileData.GetCallfile(SurveyController.CurrentVisit.CallfileId);
            // Set before LoadView because LoadView uses CurrentCampaign.BriefPDF to decide whether
            // to show the campaign brief button.
            SurveyController.CurrentCampaign = _CampaignData.GetCampaign(callfile.CampaignId);
            
            LoadView();
        }

        /// <summary>
        /// To make sure the Complete Survey button appears correctly we can 
        /// re-check the visibility whenever the activity is resumed.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            
            // CurrentSurvey is set in LoadView only when there is a current visit. Without a
            // survey, the group list and button state are left as they are.
            if (SurveyController.CurrentSurvey != null)
            {
                CheckCompleteSurveyButtonVisibility();
                PopulateListView();
            }
        }

        #region Load Methods (View specific)

        /// <summary>
        /// Loads Content into the view.
        /// </summary>
        public void LoadView()
        {
            // Handlers are attached with +=, so each extra call to LoadView would attach them
            // again; OnCreate calls it once.
            var completeSurveyButton = FindViewById<Button>(Resource.Id.CompleteSurveyButton);
            completeSurveyButton.StylePurple(this, 15);
            completeSurveyButton.Click += CompleteSurveyButtonClick;

            var exitSurveyButton = FindViewById<Button>(Resource.Id.ExitSurveyButton);
            exitSurveyButton.StylePurple(this, 15);
            exitSurveyButton.Click += ExitSurveyButtonClick;

            var campaignBriefButton = FindViewById<Button>(Resource.Id.CampaignBriefButton);
            
            // The brief button is shown only when a campaign is loaded and its BriefPDF is
            // non-empty. Otherwise it is set to Gone, which also frees its space in the layout.
            if (SurveyController.CurrentCampaign != null
                && !string.IsNullOrEmpty(SurveyController.CurrentCampaign.BriefPDF))
            {
                campaignBriefButton.StylePurple(this, 15);
                campaignBriefButton.Click += VisitDetailsCampaignBriefButtonClick;
            }
            else
            {
                campaignBriefButton.Visibility = ViewStates.Gone;
            }

            if (SurveyController.CurrentVisit != null)
            {
                var outletNameTextView = FindViewById<TextView>(Resource.Id.VisitDetailsOutletNameTextView);
                var outletAddressStreetTextView = FindViewById<TextView>(Resource.Id.VisitDetailsOutletAddressStreetTextView);
                var outletAddressTownOnwardsTextView = FindViewById<TextView>(Resource.Id.VisitDetailsOutletAddressTownOnwardsTextView);

                outletNameTextView.Text = _outletName;
                outletAddressStreetTextView.Text = _outletAddressStreet;
                outletAddressTownOnwardsTextView.Text = _outletAddressTownOnwards;

                outletNameTextView.SetStyle(this, 15f);
                outletAddressStreetTextView.SetStyle(this, 11f);
                outletAddressTownOnwardsTextView.SetStyle(this, 11f);

                // This is 70 percent of the screen width in dp. Each outlet line is capped at that
                // width and scrolls as a marquee when its text is longer.
                var screenWidthPercentage = RenderingHelper.CalculateScreenWidthPercentageInDp(70);

                outletNameTextView.SetToScrollIfTooMuchText(screenWidthPercentage);
                outletAddressStreetTextView.SetToScrollIfTooMuchText(screenWidthPercentage);
                outletAddressTownOnwardsTextView.SetToScrollIfTooMuchText(screenWidthPercentage);

                // On large screens, both buttons get a fixed 200dp by 30dp size, replacing the
                // wrap-content width that StylePurple set.
                if (RenderingHelper.LargeScreenWidth)
                {
                    completeSurveyButton.LayoutParameters.Width = RenderingHelper.ConvertDpToPixels(200);
                    completeSurveyButton.LayoutParameters.Height = RenderingHelper.ConvertDpToPixels(30);

                    exitSurveyButton.LayoutParameters.Width = RenderingHelper.ConvertDpToPixels(200);
                    exitSurveyButton.LayoutParameters.Height = RenderingHelper.ConvertDpToPixels(30);
                }

                // OnResume depends on this value. If CurrentVisit is null, the previous
                // CurrentSurvey stays in place.
                SurveyController.CurrentSurvey = _SurveyData.GetSurveyByCallfileVisitId(SurveyController.CallfileVisitId);
            }
        }

        public void DisplayRouteOrHidingPreventingGroupEnabledMessage()
        {
            Toast.MakeText(this, Resources.GetString(Resource.String.CantChangeGroupsWhileProximityAndRoutePrevented), ToastLength.Long).Show();
        }

        /// <summary>
        /// Calculates whether the "Complete Survey" button should be visible and displays it if required
        /// (and hides it otherwise).
        /// </summary>
        private void CheckCompleteSurveyButtonVisibility()
        {
            // Always default render buttons to being visible
            var completeSurveyButton = FindViewById<Button>(Resource.Id.CompleteSurveyButton);
            // Reset to Visible first so the rule below is evaluated from scratch on every resume.
            completeSurveyButton.Visibility = ViewStates.Visible;

            var surveyResponse = SurveyResponseData.GetSurveyResponseByCallfileVisitId(SurveyController.CurrentVisit.CallfileVisitId);

            // Will only display if the survey hasn't already been completed (identified by the survey response expiry date)
            if (surveyResponse == null || !surveyResponse.VisitTimeOut.Equals(SurveyResponseData.DateForInProgressSurvey))
            {
                // Hidden when no response exists yet, or when its VisitTimeOut differs from the
                // DateForInProgressSurvey sentinel. Only a response that still carries that
                // sentinel keeps the button visible.
                completeSurveyButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Instructs the adapter for the list to populate the view.
        /// </summary>
        private void PopulateListView()
        {
            // Rebuilds the cached list from the current survey and only the currently visible
            // responses; CompleteSurveyButtonClick validates this same list.
            _surveyQuestionGroupsViewModel = SurveyQuestionGroupsViewModelData.GetSurveyGroupsViewModel(SurveyController.CurrentSurvey, SurveyController.VisibleResponses);
            
            UpdateAdapter();
        }

        private void UpdateAdapter()
        {
            // A new adapter is built on every call rather than updating the old one, so the list
            // always reflects _surveyQuestionGroupsViewModel as it stands.
            var adapter = new SurveyQuestionGroupListAdapter(this, Resource.Layout.SurveyQuestionGroupListViewItemLayout, _surveyQuestionGroupsViewModel);
            var questionGroupsListView = FindViewById<ListView>(Resource.Id.SurveyQuestionGroupsListView);
            questionGroupsListView.Adapter = adapter;
        }

        # endregion

        # region Event Handlers

        #region Complete Survey Button Click
        
        /// <summary>
        /// This should fire off a collation of the appropriate view model populated with the responses
        /// for a survey that the user has completed.
        /// </summary>
        private void CompleteSurveyButtonClick(object sender, EventArgs e)
        {
            // Before the first resume this list is null, and the click does nothing.
            if (_surveyQuestionGroupsViewModel != null)
            {
                Dictionary<string, int> invalidResult;
                Dictionary<string, int> missingPhotos;
                // Validate that all mandatory responses have been entered
                if (SurveyController.ValidateSurveyItemGroups(_surveyQuestionGroupsViewModel, out invalidResult, out missingPhotos))
                {
                    //We want to delete from database any items that are no longer visible as
                    //we do not want to be left with responses that are hidden from the users
                    var visibleResponses = SurveyController.VisibleResponses;
                    // Responses are matched with Contains, so a response counts as visible only if
                    // it equals an entry of VisibleResponses under that type's equality. Each
                    // hidden response is deleted by its response, item and subject ids.
                    foreach (var response in SurveyController.CurrentResponses.Where(r=>!visibleResponses.Contains(r)))
                    {
                        SurveyItemResponseData.Delete(response.SurveyResponseId, response.SurveyItemId,
                            response.SurveyItemSubjectId);
                    }

                    // Runs only on successful validation, and only after the hidden responses are
                    // deleted.
                    Finish();
                }
                else
                {
                    // Pass back the view on with the appropriate group counters to reload (limitation on number of issues
                    // per group shown in toast).
                    foreach (var invalidResponse in invalidResult.Where(invalidResponse => invalidResponse.Value > 0))
                    {
                        // Shows one short toast per group with a count above zero. For example,
                        // {"A": 2, "B": 0} gives the single toast "Group: A (2 question(s) missing
                        // mandatory responses)".
                        Toast.MakeText(this, "Group: " + invalidResponse.Key + " (" + invalidResponse.Value + " question(s) missing mandatory responses)", ToastLength.Short).Show();
                    }
                    foreach (var missingPhoto in missingPhotos.Where(missingPhoto => missingPhoto.Value > 0))
                    {
                        Toast.MakeText(this, "Group: " + missingPhoto.Key + " (" + missingPhoto.Value + " question(s) missing mandatory photos)", ToastLength.Short).Show();
                    }
                    // Rebinds the list to the same view models so it is redrawn after validation.
                    UpdateAdapter();
                }
            }
        }

        #endregion

        #region Exit Survey Button Click

		private void ExitSurveyButtonClick(object sender, EventArgs args)
        {
            // Leaves without validating and without deleting hidden responses.
            Finish();
		}

        #endregion

        #region Campaign Brief Button Click

        private void VisitDetailsCampaignBriefButtonClick(object sender, EventArgs e)
        {
            // Delegates to RenderSurveyActivity, passing this activity as the context.
            RenderSurveyActivity.OpenCampaignBriefPdf(this);
        }

        #endregion

	    #endregion
    }
}
