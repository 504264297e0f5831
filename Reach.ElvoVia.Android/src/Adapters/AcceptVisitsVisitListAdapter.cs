/*
 * Binds each visit row of an accept-or-decline list: it shows outlet name and postcode, a maps
 * button and an Accept/Decline radio pair, and lays them out side by side on wide screens. GetView
 * inflates or reuses a row, stores the row's position as a tag on each button, and checks the
 * radio that matches the view model's VisitAccepted. The click handlers read that tag back, update
 * the view model and call AcceptVisitsVisitController, so the list and the controller act on the
 * same IList instance. Handlers are attached only when a row is first inflated, because a reused
 * row already carries them.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Android.Adapters
{
    public class AcceptVisitsVisitListAdapter : ArrayAdapter<VisitsViewModel>
    {
        /// <summary>
        /// GetView casts this to Activity to reach its LayoutInflater, so the adapter must be built
        /// with an Activity context.
        /// </summary>
        private readonly Context _context;
        private readonly int _layoutResourceId;

        /// <summary>
        /// This is the same list passed to the base ArrayAdapter; the handlers index it by the
        /// position tag and write choices back into its items.
        /// </summary>
        private readonly IList<VisitsViewModel> _visitsViewModels;
        private readonly AcceptVisitsVisitController _acceptVisitsVisitController;

        public AcceptVisitsVisitListAdapter(Context context, int layoutResourceId,
            IList<VisitsViewModel> visitsViewModels, AcceptVisitsVisitController acceptVisitsVisitController) : base(context, layoutResourceId, visitsViewModels)
        {
            _context = context;
            _layoutResourceId = layoutResourceId;
            _visitsViewModels = visitsViewModels;
            _acceptVisitsVisitController = acceptVisitsVisitController;
        }

        /// <summary>
        /// A position at or beyond the list's count returns the view without binding it.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            var isNewView = false;

            if (view == null)
            {
                view = ((Activity) _context).LayoutInflater.Inflate(_layoutResourceId, parent, false);
                isNewView = true;
            }

            if (view != null && _visitsViewModels.Count > position)
            {
                var radioButtonAccept = view.FindViewById<RadioButton>(Resource.Id.radioButton_accept);
                var radioButtonDecline = view.FindViewById<RadioButton>(Resource.Id.radioButton_decline);

                radioButtonAccept.SetDrawableImageAndStyle(_context);
                radioButtonDecline.SetDrawableImageAndStyle(_context);

                // Take care when attaching the click events - only do it once to prevent multiple/wrong assignments
                if (isNewView)
                {
                    radioButtonAccept.Click += AcceptRadioButtonClicked;
                    radioButtonDecline.Click += DeclineRadioButtonClicked;
                }

                VisitsViewModel visitsViewModel = _visitsViewModels[position];

                if (visitsViewModel != null)
                {
                    var outletName = view.FindViewById<TextView>(Resource.Id.textView_outletName);
                    var postCode = view.FindViewById<TextView>(Resource.Id.textView_postcode);
                    var button = view.FindViewById<Button>(Resource.Id.btn_maps);
                    var linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearlayout);
                    var radioGroup = view.FindViewById<RadioGroup>(Resource.Id.linearLayoutAcceptDecline);

                    outletName.Text = visitsViewModel.OutletName;
                    postCode.Text = visitsViewModel.Postcode;

                    outletName.SetStyle(_context);
                    postCode.SetStyle(_context, 11);
                    button.StylePurple(_context);
                    if (isNewView)
                    {
                        button.Click += OutletAddressButtonClicked;
                    }
                    // Tags are refreshed on every bind, since a reused row may now stand for a
                    // different position; the handlers read these tags, not the position the row
                    // was first built for.
                    button.SetTag(Resource.Id.btn_maps, position);
                    radioButtonAccept.SetTag(Resource.Id.radioButton_accept, position);
                    radioButtonDecline.SetTag(Resource.Id.radioButton_decline, position);

                    // Clear accepted or declined after view has been reused
                    radioGroup.ClearCheck();

                    // VisitAccepted is a nullable int: null leaves both radios unchecked, Accepted
                    // checks Accept, and any other value checks Decline. Setting Checked in code
                    // does not raise Click, so binding does not call the controller.
                    if (visitsViewModel.VisitAccepted != null)
                    {
                        if (visitsViewModel.VisitAccepted.Value == (int)VisitAcceptanceStatus.Accepted)
                        {
                            radioButtonAccept.Checked = true;
                        }
                        else
                        {
                            radioButtonDecline.Checked = true;
                        }
                    }

                    // Wide screens put the radios and the row content in a horizontal line and
                    // give the name 35% and the postcode 15% of screen width; narrower screens
                    // keep the layout's own orientation and use 60% and 25%.
                    if (RenderingHelper.LargeScreenWidth)
                    {
                        radioGroup.Orientation = Orientation.Horizontal;
                        linearLayout.Orientation = Orientation.Horizontal;
                        outletName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(35));
                        postCode.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(15));
                    }
                    else
                    {
                        outletName.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(60));
                        postCode.SetToScrollIfTooMuchText(RenderingHelper.CalculateScreenWidthPercentageInDp(25));
                    }
                }
            }

            return view;
        }

        /// <summary>
        /// The choice is recorded on the view model before the controller is called, so a later
        /// rebind of the row shows Accept as checked. An out-of-range tag or a null item does
        /// nothing.
        /// </summary>
        private void AcceptRadioButtonClicked(object sender, System.EventArgs args)
        {
            var radioButton = sender as RadioButton;

            if (radioButton != null)
            {
                var position = (int)radioButton.GetTag(Resource.Id.radioButton_accept);

                if (_visitsViewModels.Count > position)
                {
                    VisitsViewModel visitsViewModel = _visitsViewModels[position];
                    if (visitsViewModel != null)
                    {
                        visitsViewModel.VisitAccepted = (int)VisitAcceptanceStatus.Accepted;
                        _acceptVisitsVisitController.AcceptVisit(visitsViewModel.CallfileVisitId);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AcceptRadioButtonClicked, storing Declined and calling DeclineVisit.
        /// </summary>
        private void DeclineRadioButtonClicked(object sender, System.EventArgs args)
        {
            var radioButton = sender as RadioButton;

            if (radioButton != null)
            {
                var position = (int)radioButton.GetTag(Resource.Id.radioButton_decline);

                if (_visitsViewModels.Count > position)
                {
                    VisitsViewModel visitsViewModel = _visitsViewModels[position];
                    if (visitsViewModel != null)
                    {
                        visitsViewModel.VisitAccepted = (int)VisitAcceptanceStatus.Declined;
                        _acceptVisitsVisitController.DeclineVisit(visitsViewModel.CallfileVisitId);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the outlet's address through the controller, using the OutletId of the row whose
        /// position is in the maps button's tag.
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
                        _acceptVisitsVisitController.ViewOutletAddress(visitsViewModel.OutletId);
                    }
                }
            }
        }
    }
}
