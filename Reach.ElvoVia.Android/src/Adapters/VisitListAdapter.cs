/*
 * Binds the visit list. Each row shows chain, outlet name, postcode and, optionally, campaign
 * name, along with a status image, a maps button and a start-visit button. GetView derives each
 * visit's state from any stored survey response for its CallfileVisitId: none means new, a
 * VisitTimeOut equal to DateForInProgressSurvey means in progress, and any other value means
 * completed. The start button is hidden for completed visits and for rows whose callfile or
 * campaign is not active. Column widths depend on screen width and on the static
 * VisitController.ShowCampaignColumn flag. The button handlers read the row position back from
 * view tags and pass the matching view model, or its OutletId, to VisitController.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Repos;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Android.Adapters
{
    public class VisitListAdapter : ArrayAdapter<VisitsViewModel>
    {
        /// <summary>
        /// This must be an Activity, because GetView casts it to reach the LayoutInflater.
        /// </summary>
        private readonly Context _context;
        private readonly int _layoutResourceId;

        /// <summary>
        /// This list is shared with the base ArrayAdapter and is indexed by the handlers through
        /// the position tags.
        /// </summary>
        private readonly IList<VisitsViewModel> _visitsViewModels;
        private readonly VisitController _visitController;

        public VisitListAdapter(Context context, int layoutResourceId,
            IList<VisitsViewModel> visitsViewModels, VisitController visitController) : base(context, layoutResourceId, visitsViewModels)
        {
            _context = context;
            _layoutResourceId = layoutResourceId;
            _visitsViewModels = visitsViewModels;
            _visitController = visitController;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A null convertView means there is no row to reuse, so one is inflated; isNewView
            // then gates the one-time handler wiring.
            View view = convertView;
            var isNewView = false;

            if (view == null)
            {
                view = ((Activity)_context).LayoutInflater.Inflate(_layoutResourceId, parent, false);
                isNewView = true;
            }

            // Positions at or beyond the count return the view without binding.
            if (view != null && _visitsViewModels.Count > position)
            {
                var button = view.FindViewById<Button>(Resource.Id.btn_start_visit);

                // Take care when attaching the click events - only do it once to prevent multiple/wrong assignments
                if (isNewView)
                {
                    // The start button's purple style is applied only once per inflated row, while
                    // the maps button is restyled on every bind.
                    button.Click += StartVisitButtonClicked;
                    button.StylePurple(_context);
                }

                VisitsViewModel visitsViewModel = _visitsViewModels[position];

                if (visitsViewModel != null)
                {
                    var outletName = view.FindViewById<TextView>(Resource.Id.textView_outletName);
                    var postCode = view.FindViewById<TextView>(Resource.Id.textView_postcode);
                    var campaignName = view.FindViewById<TextView>(Resource.Id.textView_campaignName);
                    var maps = view.FindViewById<Button>(Resource.Id.btn_maps);
                    var linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearlayout);
                    var chainType = view.FindViewById<TextView>(Resource.Id.textView_chainType);
                    var callRegimen = view.FindViewById<TextView>(Resource.Id.textView_callRegimen);

                    chainType.Text = visitsViewModel.Chain;
                    outletName.Text = visitsViewModel.OutletName;
                    postCode.Text = visitsViewModel.Postcode;
                    campaignName.Text = visitsViewModel.CampaignName;

                    outletName.SetStyle(_context);
                    postCode.SetStyle(_context, 11);
                    campaignName.SetStyle(_context, 11);
                    callRegimen.SetStyle(_context, 11);
                    maps.StylePurple(_context);
                    if (isNewView)
                    {
                        maps.Click += OutletAddressButtonClicked;
                    }
                    // The maps button is re-tagged on each bind so its handler resolves the outlet
                    // that this reused row now shows.
                    maps.SetTag(Resource.Id.btn_maps, position);

                    // reset the button/text to visible initially
                    button.Visibility = ViewStates.Visible;
                    callRegimen.Visibility = ViewStates.Visible;

                    var startVisitImageView = view.FindViewById<ImageView>(Resource.Id.img_startVisit);
                    // The response is looked up each time the row binds, so the image reflects the
                    // visit's current survey response.
                    var existingSurveyAnswers = SurveyResponseData.GetSurveyResponseByCallfileVisitId(visitsViewModel.CallfileVisitId);

                    if (existingSurveyAnswers != null)
                    {
                        // an existing visit is either in progress or it has already been completed
                        if (!existingSurveyAnswers.VisitTimeOut.Equals(SurveyResponseData.DateForInProgressSurvey))
                        {
                            // already completed
                            startVisitImageView.SetImageResource(Resource.Drawable.VisitList_Completed);
                            button.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            // visit in progress
                            startVisitImageView.SetImageResource(Resource.Drawable.VisitList_InProgress);
                            // The start button is tagged only in the two states where it can stay
                            // visible.
                            button.SetTag(Resource.Id.btn_start_visit, position);
                        }
                    }
                    else
                    {
                        // not yet started
                        startVisitImageView.SetImageResource(Resource.Drawable.VisitList_New);
                        button.SetTag(Resource.Id.btn_start_visit, position);
                    }

                    // A row is active only when both the callfile and the campaign are Active.
                    // Otherwise the start button is hidden, even for a new or in-progress visit,
                    // and the call regimen text reads the localized "disabled" string.
                    if (visitsViewModel.CallfileStatusId == (int)CallfileStatusCodes.Active && visitsViewModel.CampaignStatusId == (int)CampaignStatusCodes.Active)
                    {
                        // Active
                        callRegimen.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Disabled
                        button.Visibility = ViewStates.Gone;
                        // callRegimen was made visible above, so for disabled rows it stays shown
                        // with this text.
                        callRegimen.Text = _context.Resources.GetString(Resource.String.disabled);
                    }

                    // campaignName is hidden when the flag is off, and the width branches below
                    // also drop its share.
                    if (!VisitController.ShowCampaignColumn)
                    {
                        campaignName.Visibility = ViewStates.Gone;
                    }

                    // Widths are in percent of screen width: wide with campaign 38+15+20 = 73,
                    // wide without 55+15 = 70, narrow with campaign 42+25+29 = 96, and narrow
                    // without 75+25 = 100. Only wide screens switch the row to horizontal.
                    if (RenderingHelper.LargeScreenWidth)
                    {
                        linearLayout.Orientation = Orientation.Horizontal;

                        if (VisitController.ShowCampaignColumn)
                        {
                            outletName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(38));
                            postCode.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(15));
                            campaignName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(20));
                        }
                        else
                        {
                            outletName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(55));
                            postCode.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(15));
                        }
                    }
                    else
                    {
                        // example of different columns widths depending on screen size and orientation for a phone portrait
                        if (VisitController.ShowCampaignColumn)
                        {
                            outletName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(42));
                            postCode.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(25));
                            campaignName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(29));
                        }
                        else
                        {
                            outletName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(75));
                            postCode.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(25));
                        }
                    }
                }
            }

            return view;
        }

        /// <summary>
        /// Passes the whole view model to StartVisit; out-of-range tags or null items do nothing.
        /// </summary>
        private void StartVisitButtonClicked(object sender, System.EventArgs args)
        {
            Button button = sender as Button;

            if (button != null)
            {
                var position = (int)button.GetTag(Resource.Id.btn_start_visit);

                if (_visitsViewModels.Count > position)
                {
                    VisitsViewModel visitsViewModel = _visitsViewModels[position];

                    if (visitsViewModel != null)
                    {
                        _visitController.StartVisit(visitsViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same tag lookup as the start handler, but with the maps button's tag and the
        /// visit's OutletId.
        /// </summary>
        private void OutletAddressButtonClicked(object sender, System.EventArgs args)
        {
            Button button = sender as Button;

            if (button != null)
            {
                var position = (int)button.GetTag(Resource.Id.btn_maps);

                if (_visitsViewModels.Count > position)
                {
                    VisitsViewModel visitsViewModel = _visitsViewModels[position];

                    if (visitsViewModel != null)
                    {
                        _visitController.ViewOutletAddress(visitsViewModel.OutletId);
                    }
                }
            }
        }
    }
}
