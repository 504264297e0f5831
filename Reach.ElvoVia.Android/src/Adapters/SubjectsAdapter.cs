/*
 * Shows a fixed list of subject summaries in an Android list control, with a plain text row for
 * the closed view and a richer drop-down row. The subjects are read once from the table controller
 * in the constructor and kept in an array, and every member looks items up by position in that
 * array. Later changes in the controller therefore appear only in a newly built adapter. Each
 * drop-down row also shows how many active questions are answered, as a progress bar and an
 * "answered / total" counter. The counter turns red while mandatory questions are still
 * unanswered.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using System.Linq;

namespace Reach.ElvoVia.Android.Adapters
{
    /// <summary>
    /// Wraps a managed value in a Java.Lang.Object so it can be returned where Android expects a
    /// Java object, as GetItem does.
    /// </summary>
    public class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public T Instance { get; set; }
    }

    public class SubjectsAdapter : BaseAdapter<SubjectSummaryItem>
    {
        Activity _context;
        ITableController _tableController;
        /// <summary>
        /// Filled once from the controller; valid positions run from 0 to its length minus one.
        /// </summary>
        SubjectSummaryItem[] _subjects;

        public SubjectsAdapter(Activity activity, ITableController tableController)
        {
            _context = activity;
            _tableController = tableController;

            _subjects = tableController.GetSubjects();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Each call builds a new wrapper, so two calls for the same position return different
            // Java objects around the same item.
            return new JavaObjectWrapper<SubjectSummaryItem>() { Instance = _subjects[position] };
        }

        public override long GetItemId(int position)
        {
            // The position serves as the id, so an id stays tied to an item only while the array
            // is unchanged.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row when Android passes one in, otherwise inflates a new row
            // without attaching it, leaving the parent to attach it.
            View view = convertView ?? _context.LayoutInflater.Inflate
                (Resource.Layout.subject_simple_list_item_1, parent, false);
            SubjectSummaryItem item = _subjects[position];

            // the resource ID is a way to identify the TextView in our layout xml (the R class is generated from our xml files)
            TextView textView = view.FindViewById<TextView>(Resource.Id.text1);
            // update the Text property with the instance's name
            textView.Text = item.ToString();

            return view;
        }

        public override int Count
        {
            get
            {
                // For an array this gives its Length.
                return System.Linq.Enumerable.Count(_subjects);
            }
        }

        public override Reach.ElvoVia.Data.SubjectSummaryItem this[int position]
        {
            get
            {
                return _subjects[position];
            }
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? _context.LayoutInflater.Inflate
                (Resource.Layout.subject_dropdown_list_item_1, parent, false);
            SubjectSummaryItem item = _subjects[position];

            // the resource ID is a way to identify the TextView in our layout xml (the R class is generated from our xml files)
            TextView textView = view.FindViewById<CheckedTextView>(Resource.Id.text1);
            // update the Text property with the instance's name
            textView.Text = item.ToString();


            // Question Progress Indicator
            var progressIndicator = view.FindViewById<ProgressBar>(Resource.Id.progressBarSubject);
            // The bar and the counter below use the same two counts; for example, 3 answered out
            // of 10 active gives a bar at 3 of 10 and the text "3 / 10".
            progressIndicator.Max = item.GetActiveQuestionCount();
            progressIndicator.Progress = item.GetNumberOfAnsweredQuestions();
            progressIndicator.Visibility = ViewStates.Visible; // show progress bar

            TextView progressCounter = view.FindViewById<TextView>(Resource.Id.textViewProgressCounterDropdown);
            int totalQuestions = item.GetActiveQuestionCount();
            int totalAnswers = item.GetNumberOfAnsweredQuestions();
            progressCounter.Text = string.Format("{0} / {1}", totalAnswers, totalQuestions);

            // Both branches set the counter colour, so a recycled row that was red earlier turns
            // white again when its subject has no unanswered mandatory questions.
            if (item.HasUnansweredMandatoryQuestions())
            {
                progressCounter.SetTextColor(Color.Red);
                progressIndicator.IndeterminateDrawable.ClearColorFilter();
            }
            else
            {
                progressCounter.SetTextColor(Color.White);
            }

            return view;
        }
    }
}
