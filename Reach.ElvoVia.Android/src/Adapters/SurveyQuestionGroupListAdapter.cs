/*
 * Binds the question groups of the current survey. Each row shows the group description, the
 * answered-of-total and answered-of-mandatory counts, a validation error, and a dimmed look for
 * groups whose entry is disabled. Tapping a row either shows the disabled message from
 * SurveyController, or fills SurveyController's static CurrentGroupSurveyItemCollection with that
 * group's items, resets the rendered question position and starts RenderSurveyActivity.
 * SurveyController.CurrentSurvey must therefore be set before a row is tapped, and the collection
 * and position are set before the activity is started.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Util;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android.Adapters
{
    public class SurveyQuestionGroupListAdapter : ArrayAdapter<SurveyQuestionGroupsViewModel>
    {
        private readonly Context _context;
        private readonly int _layoutResourceId;
        
        /// <summary>
        /// This list is shared with the base adapter; RowClicked reads the tapped group's id from
        /// it.
        /// </summary>
        private readonly IList<SurveyQuestionGroupsViewModel> _surveyQuestionGroupsViewModel;

        public SurveyQuestionGroupListAdapter(Context context, int layoutResourceId,
            IList<SurveyQuestionGroupsViewModel> surveyQuestionGroupsViewModel) : base(context, layoutResourceId, surveyQuestionGroupsViewModel)
        {
            _context = context;
            _layoutResourceId = layoutResourceId;
            _surveyQuestionGroupsViewModel = surveyQuestionGroupsViewModel;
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

            // Out-of-range positions and null items return the view unbound.
            if (view != null && _surveyQuestionGroupsViewModel.Count > position)
            {
                SurveyQuestionGroupsViewModel viewModel = _surveyQuestionGroupsViewModel[position];

                if (viewModel != null)
                {
                    // Take care when attaching the click events - only do it once to prevent multiple/wrong assignments
                    if (isNewView)
                    {
                        view.Click += RowClicked;
                    }

                    var description = view.FindViewById<TextView>(Resource.Id.textView_description);
                    description.Text = viewModel.Description;
                    description.SetStyle(_context);

                    var answeredAllQuestions = view.FindViewById<TextView>(Resource.Id.textView_questionsAnsweredOfAll);
                    // Both counts come from localized format strings that take the answered count,
                    // then the total, e.g. 3 and 5 for three of five questions answered.
                    answeredAllQuestions.Text = string.Format(_context.Resources.GetString(Resource.String.SurveyEntry_QuestionsAnsweredOfAll), viewModel.AnsweredQuestionsInGroup, viewModel.TotalQuestionsInGroup);
                    answeredAllQuestions.SetStyle(_context, 11);
                    var answeredMandatoryQuestions = view.FindViewById<TextView>(Resource.Id.textView_questionsAnsweredOfMandatory);
                    answeredMandatoryQuestions.Text = string.Format(_context.Resources.GetString(Resource.String.SurveyEntry_QuestionsAnsweredOfMandatory), viewModel.AnsweredMandatoryQuestionsInGroup, viewModel.TotalMandatoryQuestionsInGroup);
                    answeredMandatoryQuestions.SetStyle(_context, 11);
                    
                    // The mandatory-count line is drawn in bold, using the application typeface
                    // loaded from assets.
                    var typeface = RenderingHelper.ApplicationTypeface(_context.Assets);
                    answeredMandatoryQuestions.SetTypeface(typeface, TypefaceStyle.Bold);

                    var linearLayoutSideBySide = view.FindViewById<LinearLayout>(Resource.Id.linearlayout);
                    // Error is set on failure and cleared otherwise, so a recycled view does not
                    // show a previous row's error.
                    if (viewModel.FailedValidation)
                    {
                        answeredMandatoryQuestions.Error = _context.Resources.GetString(Resource.String.Mandatory_Questions_Not_Answered);

                    }
                    else
                    {
                        answeredMandatoryQuestions.Error = null;
                    }

                    // SetStyle above resets the colour to white on every bind, so only a disabled
                    // group's row is dimmed.
                    if(viewModel.DisableEntryInGroup)
                    {
                        description.SetTextColor(Color.DimGray);
                        answeredAllQuestions.SetTextColor(Color.DimGray);
                        answeredMandatoryQuestions.SetTextColor(Color.DimGray);
                    }

                    // Wide screens lay the row out horizontally and give the description 50% of
                    // screen width; otherwise it gets 80%.
                    if (RenderingHelper.LargeScreenWidth)
                    {
                        linearLayoutSideBySide.Orientation = Orientation.Horizontal;
                        description.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(50));
                    }
                    else
                    {
                        description.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(80));
                    }

                    // The position is re-tagged on each bind so RowClicked resolves the group that
                    // the reused row now shows.
                    view.SetTag(Resource.Id.rowViewSurveyItemGroup, position);
                }
            }

            return view;
        }

        private void RowClicked(object sender, System.EventArgs args)
        {
            var view = sender as View;

            if (view != null)
            {
                var position = (int) view.GetTag(Resource.Id.rowViewSurveyItemGroup);

                if (_surveyQuestionGroupsViewModel.Count > position)
                {
                    SurveyQuestionGroupsViewModel viewModel = _surveyQuestionGroupsViewModel[position];

                    if (viewModel != null)
                    {
                        // A disabled group cannot be entered: the message is shown and nothing
                        // else changes.
                        if (viewModel.DisableEntryInGroup)
                        {
                            SurveyController.Current.DisplayRoutingOrHidingDisabledMessage();
                            return;
                        }

                        // Group id -1 selects the items that have no group. Items are sorted by
                        // ParentSurveyItemId, then by Position. For example, items with parent 3
                        // at positions 2 and 1 and an item with parent 5 at position 0 come out as
                        // (3,1), (3,2), (5,0).
                        SurveyController.CurrentGroupSurveyItemCollection = SurveyController.CurrentSurvey.SurveyItemCollection
                            .Where(si => si.SurveyItemGroupId == viewModel.SurveyItemGroupId
                                         || (viewModel.SurveyItemGroupId == -1 && si.SurveyItemGroupId == null))
                            .OrderBy(p => p.ParentSurveyItemId)
                            .ThenBy(p => p.Position).ToList();
                        
                        // Rendering restarts at the first item of the newly chosen group.
                        SurveyController.CurrentRenderedQuestionPosition = 0;

                        var intent = new Intent(_context, typeof (RenderSurveyActivity));
                        // If RenderSurveyActivity is already in the task, ClearTop closes the
                        // activities above it rather than stacking a further instance on top.
                        intent.AddFlags(ActivityFlags.ClearTop);
                        // The activity is started from the app's current activity rather than from
                        // the adapter's context.
                        MainApp.Current.CurrentActivity.StartActivity(intent);
                    }
                }
            }
        }
    }
}
