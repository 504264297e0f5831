/*
 * Shows a modal progress dialog built from the work-in-progress layout and hands out its title,
 * progress bar, progress text and cancel button. DisplayWorkInProgressScreen must run first,
 * because it inflates the view into a static field that every getter reads. The getters therefore
 * return controls of the most recently shown dialog.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;

namespace Reach.ElvoVia.Android
{
    public class WorkInProgressPopup
    {
        /// <summary>
        /// Null until the first display, and overwritten by each later call.
        /// </summary>
        private static View _workInProgressView;

        public static AlertDialog DisplayWorkInProgressScreen(Context parentContext, LayoutInflater layoutInflater)
        {
            _workInProgressView = layoutInflater.Inflate(Resource.Layout.WorkInProgressScreenLayout, null);

            // Use controls from view to allow user to cancel selection
            var workInProgressDialog = new AlertDialog.Builder(parentContext).Create();

            // Back presses and outside touches cannot dismiss the dialog, so it stays up until it
            // is dismissed from code.
            workInProgressDialog.SetCancelable(false); //cancel button needed to cancel if not loading
            
            // Use the dialog builder to create the dialog window and display it over current view
            workInProgressDialog.SetView(_workInProgressView);
            workInProgressDialog.Show();

            return workInProgressDialog;
        }

        public static TextView GetWorkInProgressTitle()
        {
            return _workInProgressView.FindViewById<TextView>(Resource.Id.WorkInProgressTitleTextView);
        }

        public static ProgressBar GetWorkInProgressProgressBar()
        {
            return _workInProgressView.FindViewById<ProgressBar>(Resource.Id.WorkInProgressProgressBar);
        }

        public static TextView GetWorkInProgressProgressText(Context parentContext)
        {
            var workInProgressProgressText = _workInProgressView.FindViewById<TextView>(Resource.Id.WorkInProgressProgressTextView);
            // Each call also restyles the text at 14sp with the application typeface.
            workInProgressProgressText.SetStyle(parentContext, 14);

            return workInProgressProgressText;
        }

        public static Button GetWorkInProgressCancelButton(Context parentContext)
        {
            var workInProgressCancelButton = _workInProgressView.FindViewById<Button>(Resource.Id.WorkInProgressCancelButton);
            // Each call restyles the button in the purple style at 17sp and resets its width to
            // wrap-content.
            workInProgressCancelButton.StylePurple(parentContext, 17, true);

            return workInProgressCancelButton;
        }
    }
}
