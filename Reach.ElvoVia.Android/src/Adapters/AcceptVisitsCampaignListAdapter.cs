/*
 * Fills list rows with campaign visit summaries: each row shows the campaign name, its visit count
 * in brackets, and up to two purple buttons, one to open the brief and one to decline unassigned
 * visits. GetView inflates a row when no recycled view is offered, attaches the click handlers
 * only to newly inflated rows, and stores the row's position in view tags on every bind. Each
 * click handler reads its tag back, checks the position is still inside the list, and passes the
 * matching view model, or its campaign id, to the controller.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android.Adapters
{
    public class AcceptVisitsCampaignListAdapter : ArrayAdapter<CampaignVisitsViewModel>
    {
        private readonly Context _context;
        private readonly int _layoutResourceId;
        /// <summary>
        /// This is the same list handed to the base adapter, and the click handlers index into it
        /// when the click happens, not when the row was bound.
        /// </summary>
        private readonly IList<CampaignVisitsViewModel> _campaignVisitsViewModels;
        private readonly AcceptVisitsCampaignController _acceptVisitsCampaignController;


        public AcceptVisitsCampaignListAdapter(Context context, int layoutResourceId,
            IList<CampaignVisitsViewModel> campaignVisitsViewModels, AcceptVisitsCampaignController acceptVisitsCampaignController)
            : base(context, layoutResourceId, campaignVisitsViewModels)
        {
            _context = context;
            _layoutResourceId = layoutResourceId;
            _campaignVisitsViewModels = campaignVisitsViewModels;
            _acceptVisitsCampaignController = acceptVisitsCampaignController;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            // Set only for newly inflated views, because a recycled view already carries the
            // handlers and adding them again would run each handler more than once per click.
            var needsSettingUp = false;

            if (view == null)
            {
                // The context must be an Activity, or this cast throws. attachToRoot is false
                // because the list adds the row to the parent itself.
                view = ((Activity) _context).LayoutInflater.Inflate(_layoutResourceId, parent, false);

                needsSettingUp = true;
            }

            // If the position is past the end of the list (for example, a count of 3 and a
            // position of 3), the view is returned without being bound.
            if (view != null && _campaignVisitsViewModels.Count > position)
            {
                var campaignBriefButton = view.FindViewById<Button>(Resource.Id.CompoundCampaignBriefButton);
                var declineUnassignedVisitsButton = view.FindViewById<Button>(Resource.Id.CompoundVisitCampaignAcceptDeclineButton);

                if (needsSettingUp)
                {
                    view.Click += RowClicked;
                    campaignBriefButton.Click += CampaignBriefButtonClicked;
                    declineUnassignedVisitsButton.Click += DeclineUnassignedVisitsButtonClicked;
                }

                var campaignVisitsViewModel = _campaignVisitsViewModels[position];

                if (campaignVisitsViewModel != null)
                {
                    var textViewFullName = view.FindViewById<TextView>(Resource.Id.CompoundVisitCampaignName);
                    var textViewVisitsCount = view.FindViewById<TextView>(Resource.Id.CompoundVisitsCount);

                    textViewFullName.Text = campaignVisitsViewModel.CampaignName;

                    StyleHelper.SetStyle(textViewFullName, _context, 15);
                    StyleHelper.SetToScrollIfTooMuchText(textViewFullName, RenderingHelper.CalculateScreenWidthPercentageInDp(39));

                    textViewVisitsCount.Text = string.Format("({0})", campaignVisitsViewModel.VisitCount);

                    StyleHelper.SetStyle(textViewVisitsCount, _context, 15);

                    // make sure the campaign brief is visible for all rows - but if there is no
                    // campaign brief, hide it
                    campaignBriefButton.Visibility = ViewStates.Visible;
                    declineUnassignedVisitsButton.Visibility = ViewStates.Visible;

                    if (string.IsNullOrEmpty(campaignVisitsViewModel.BriefPDF))
                    {
                        campaignBriefButton.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        StyleHelper.StylePurple(campaignBriefButton, _context, 11, true);
                        StyleHelper.ChangeWidthIfLargeScreen(campaignBriefButton);
                    }


                    // Only the exact value 1 hides the decline button. Any other value, such as 0,
                    // shows and styles it.
                    if (campaignVisitsViewModel.UnassignedVisitsDeclined == 1)
                    {
                        declineUnassignedVisitsButton.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        StyleHelper.StylePurple(declineUnassignedVisitsButton, _context, 11, true);
                        StyleHelper.ChangeWidthIfLargeScreen(declineUnassignedVisitsButton);
                    }

                    // the button can't find the list item using it's position, but if we assign the position as 
                    // a tag, then it can.
                    view.SetTag(Resource.Id.Tag_CampaignObject, position);
                    campaignBriefButton.SetTag(Resource.Id.CompoundCampaignBriefButton, position);
                    declineUnassignedVisitsButton.SetTag(Resource.Id.CompoundVisitCampaignAcceptDeclineButton, position);
                }
            }

            return view;

        }


        private void RowClicked(object sender, EventArgs args)
        {
            var view = sender as View;

            if (view != null)
            {
                // This unboxing cast needs the int tag that GetView set while binding this row.
                var position = (int)view.GetTag(Resource.Id.Tag_CampaignObject);

                // The list can shrink after a row was bound, so a stale position is ignored here
                // rather than indexing out of range.
                if (_campaignVisitsViewModels.Count > position)
                {
                    var campaignVisitsViewModel = _campaignVisitsViewModels[position];

                    if (campaignVisitsViewModel != null)
                    {
                        // Only the id, name and brief are copied into the new Campaign, so its
                        // other members keep their default values.
                        var campaign = new Campaign
                        {
                            Id = campaignVisitsViewModel.CampaignId,
                            FullName = campaignVisitsViewModel.CampaignName,
                            BriefPDF = campaignVisitsViewModel.BriefPDF
                        };

                        // StoredInMemoryOnly is passed through unchanged, so the controller knows
                        // how this campaign's visits are held.
                        _acceptVisitsCampaignController.DrillToVisitsList(campaign, campaignVisitsViewModel.StoredInMemoryOnly);
                    }
                }
            }
        }

        private void CampaignBriefButtonClicked(object sender, EventArgs args)
        {
            var button = sender as Button;

            if (button != null)
            {
                // This reads the tag set on the brief button, not the row's tag. The button only
                // reaches this handler when its row had a non-empty brief, because the button is
                // hidden otherwise.
                var position = (int)button.GetTag(Resource.Id.CompoundCampaignBriefButton);

                if (_campaignVisitsViewModels.Count > position)
                {
                    var campaignVisitsViewModel = _campaignVisitsViewModels[position];

                    if (campaignVisitsViewModel != null)
                    {
                        // The whole view model is passed here, while the decline handler below
                        // passes only the campaign id.
                        _acceptVisitsCampaignController.LoadPdf(campaignVisitsViewModel);
                    }
                }
            }
        }

        private void DeclineUnassignedVisitsButtonClicked(object sender, EventArgs args)
        {
            var button = sender as Button;

            if (button != null)
            {
                var position = (int)button.GetTag(Resource.Id.CompoundVisitCampaignAcceptDeclineButton);

                if (_campaignVisitsViewModels.Count > position)
                {
                    var campaignVisitsViewModel = _campaignVisitsViewModels[position];

                    if (campaignVisitsViewModel != null)
                    {
                        // The button itself is not hidden here. It disappears only when a later
                        // bind sees UnassignedVisitsDeclined equal to 1.
                        _acceptVisitsCampaignController.DeclineUnassignedVisitsForCampaign(campaignVisitsViewModel.CampaignId);
                    }
                }
            }
        }
    }
}
