/*
 * Binds campaign summary rows to a list and routes taps to the work allocation controller. GetView
 * inflates a row only when no recycled view is given. It attaches the row and brief button
 * handlers on that first inflation, then rewrites text, visibility and position tags on every
 * bind. Each handler reads the position back from its view's tag and checks it is still inside the
 * list. It then passes the matching campaign, or its brief PDF, to the controller.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android.Adapters
{
    /// <summary>
    /// Lists campaigns with visit counts; a row tap drills to periods and an optional button opens
    /// the campaign brief.
    /// </summary>
    public class WorkAllocationCampaignListAdapter : ArrayAdapter<CampaignVisitsViewModel>
    {
        /// <summary>
        /// Must be an Activity, because GetView casts it to reach its LayoutInflater.
        /// </summary>
        private readonly Context _context;
        private readonly int _layoutResourceId;

        /// <summary>
        /// Same list instance the base adapter holds; handlers index into it by the position stored
        /// in each view's tag.
        /// </summary>
        private readonly IList<CampaignVisitsViewModel> _campaignVisitsViewModels;
        private readonly WorkAllocationController _workAllocationController;

        public WorkAllocationCampaignListAdapter(Context context, int layoutResourceId,
            IList<CampaignVisitsViewModel> campaignVisitsViewModels, WorkAllocationController workAllocationController) : base(context, layoutResourceId, campaignVisitsViewModels)
        {
            _context = context;
            _layoutResourceId = layoutResourceId;
            _campaignVisitsViewModels = campaignVisitsViewModels;
            _workAllocationController = workAllocationController;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            var isNewView = false;

            if (view == null)
            {
                view = ((Activity)_context).LayoutInflater.Inflate(_layoutResourceId, parent, false);
                isNewView = true;
            }

            // A position at or past the list count returns the view without binding it.
            if (view != null && _campaignVisitsViewModels.Count > position)
            {
                // Found before the view model null check, so a new view gets its handler attached
                // even if the model at this position is null.
                var campaignBriefButton = view.FindViewById<Button>(Resource.Id.btn_campaignBrief);

                // Take care when attaching the click events - only do it once to prevent multiple/wrong assignments
                if (isNewView)
                {
                    // The row and the brief button get separate handlers, both attached once per
                    // inflated view.
                    view.Click += RowClicked;
                    campaignBriefButton.Click += CampaignBriefButtonClicked;
                }

                CampaignVisitsViewModel campaignVisitsViewModel = _campaignVisitsViewModels[position];

                if (campaignVisitsViewModel != null)
                {
                    var campaignName = view.FindViewById<TextView>(Resource.Id.textView_campaign);
                    var count = view.FindViewById<TextView>(Resource.Id.textView_count);
                    
                    campaignName.Text = campaignVisitsViewModel.CampaignName;
                    campaignName.SetStyle(_context);
                    // The name gets 53% of the screen width in dp on every screen size, with no
                    // wide-screen layout switch.
                    campaignName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(53));
                    // Shows the visit count in brackets, e.g. a count of 7 gives "(7)".
                    count.Text = $"({campaignVisitsViewModel.VisitCount})";
                    count.SetStyle(_context);

                    // Visibility is reset first because a recycled view may have hidden the button
                    // for a row without a brief.
                    campaignBriefButton.Visibility = ViewStates.Visible;
                    // A null or empty BriefPDF hides the button, so its handler only runs for rows
                    // that have a brief.
                    if (string.IsNullOrEmpty(campaignVisitsViewModel.BriefPDF))
                    {
                        campaignBriefButton.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Styled only when the button stays visible.
                        campaignBriefButton.StylePurple(_context);
                    }

                    // Tags are keyed by each view's own resource id and rewritten on every bind,
                    // so a recycled row's handlers read the row it now shows; a null model leaves
                    // earlier tags in place.
                    view.SetTag(Resource.Id.rowViewCampaign, position);
                    campaignBriefButton.SetTag(Resource.Id.btn_campaignBrief, position);
                }
            }

            return view;
        }

        private void RowClicked(object sender, System.EventArgs args)
        {
            var view = sender as View;

            if (view != null)
            {
                // The unboxing cast assumes GetView set this tag, which happens only for a row
                // with a non-null view model.
                var position = (int) view.GetTag(Resource.Id.rowViewCampaign);

                if (_campaignVisitsViewModels.Count > position)
                {
                    CampaignVisitsViewModel campaignVisitsViewModel = _campaignVisitsViewModels[position];

                    if (campaignVisitsViewModel != null)
                    {
                        // Builds a partial Campaign carrying only Id and FullName for the
                        // drill-down.
                        var campaign = new Campaign
                        {
                            Id = campaignVisitsViewModel.CampaignId,
                            FullName = campaignVisitsViewModel.CampaignName
                        };

                        _workAllocationController.DrillToPeriodList(campaign);
                    }
                }
            }
        }

        private void CampaignBriefButtonClicked(object sender, System.EventArgs args)
        {
            Button button = sender as Button;

            if (button != null)
            {
                // Reads the button's own tag, not the row tag, so the position is resolved
                // independently of the row click.
                var position = (int)button.GetTag(Resource.Id.btn_campaignBrief);

                if (_campaignVisitsViewModels.Count > position)
                {
                    CampaignVisitsViewModel campaignVisitsViewModel = _campaignVisitsViewModels[position];

                    if (campaignVisitsViewModel != null)
                    {
                        // Passes BriefPDF as stored; the button was visible only if that value was
                        // non-empty when the row was bound.
                        _workAllocationController.LoadPdf(campaignVisitsViewModel.BriefPDF);
                    }
                }
            }
        }
    }
}
