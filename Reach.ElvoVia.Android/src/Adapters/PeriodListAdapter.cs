/*
 * Binds a list of periods, with each row showing the period name and its visit count, and drills
 * into that period's visits when a row is tapped. GetView stores the row's position as a tag on
 * the row view. RowClicked reads that tag back, builds a Callfile from the matching view model and
 * hands it to PeriodController.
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
    public class PeriodListAdapter : ArrayAdapter<PeriodVisitsViewModel>
    {
        private readonly Context _context;
        private readonly int _layoutResourceId;

        /// <summary>
        /// This list is shared with the base ArrayAdapter; RowClicked indexes it by the stored
        /// position tag.
        /// </summary>
        private readonly IList<PeriodVisitsViewModel> _periodVisitsViewModels;
        private readonly PeriodController _periodController;

        public PeriodListAdapter(Context context, int layoutResourceId,
            IList<PeriodVisitsViewModel> periodVisitsViewModels, PeriodController periodController) : base(context, layoutResourceId, periodVisitsViewModels)
        {
            _context = context;
            _layoutResourceId = layoutResourceId;
            _periodVisitsViewModels = periodVisitsViewModels;
            _periodController = periodController;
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

            if (view != null && _periodVisitsViewModels.Count > position)
            {
                // The row itself is the click target; attaching the handler only on first inflate
                // keeps a reused row from gaining a second handler.
                if (isNewView)
                {
                    view.Click += RowClicked;
                }

                PeriodVisitsViewModel periodVisitsViewModel = _periodVisitsViewModels[position];

                if (periodVisitsViewModel != null)
                {
                    var periodqtr = view.FindViewById<TextView>(Resource.Id.textView_PeriodQtr);
                    var count = view.FindViewById<TextView>(Resource.Id.textView_count);
                    
                    periodqtr.Text = periodVisitsViewModel.PeriodName;
                    periodqtr.SetStyle(_context);
                    // The name is given 80% of screen width through
                    // CalculateScreenWidthPercentageInDp.
                    periodqtr.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(80));

                    // The count is shown in brackets, so a VisitCount of 7 reads "(7)".
                    count.Text = $"({periodVisitsViewModel.VisitCount})";
                    count.SetStyle(_context);
                    // The tag is refreshed on every bind because a reused row may now stand for
                    // another position.
                    view.SetTag(Resource.Id.rowViewItem, position);
                }
            }

            return view;
        }

        private void RowClicked(object sender, System.EventArgs args)
        {
            var view = sender as View;

            if (view != null)
            {
                var position = (int) view.GetTag(Resource.Id.rowViewItem);

                if (_periodVisitsViewModels.Count > position)
                {
                    PeriodVisitsViewModel periodVisitsViewModel = _periodVisitsViewModels[position];

                    if (periodVisitsViewModel != null)
                    {
                        // Only Id and PeriodName are filled in; DrillToVisitList receives no other
                        // Callfile data from this adapter.
                        var callfile = new Callfile
                        {
                            Id = periodVisitsViewModel.CallfileId,
                            PeriodName = periodVisitsViewModel.PeriodName
                        };

                        _periodController.DrillToVisitList(callfile);
                    }
                }
            }
        }
    }
}
