/*
 * Renders a table question whose header holds a spinner of subjects supplied by SubjectsAdapter
 * from the controller. CreateControl sets the spinner to the controller's current subject position
 * and then forwards each later selection to NavigateToSubject, so the controller decides what
 * moving to another subject does.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Activity = Android.App.Activity;

namespace Reach.ElvoVia.Android.Render
{
    public class GcTable : RenderedItem, ITableRenderer
    {
        private ITableController _controller;
        private Spinner _subjectsSpinner;
        private SubjectsAdapter _subjectsAdapter;

        public GcTable(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region ITableRenderer Implementation

        public void CreateControl(ITableController controller)
        {
            _controller = controller;

            _subjectsSpinner = new Spinner(SurveyContext);
            // The context is cast with as, so the adapter receives null when the context is not an
            // Activity.
            _subjectsAdapter = new SubjectsAdapter(SurveyContext as Activity, controller);

            _subjectsSpinner.Adapter = _subjectsAdapter;
            _subjectsSpinner.SetGravity(GravityFlags.Center);
            _subjectsSpinner.SetBackgroundResource(Resource.Drawable.field_back);
            // The initial position is set before the ItemSelected handler is attached.
            _subjectsSpinner.SetSelection(_controller.CurrentSubjectPosition);

            var subjectLayout = new LinearLayout(SurveyContext) {Orientation = Orientation.Horizontal};
            subjectLayout.SetHorizontalGravity(GravityFlags.CenterHorizontal);
            subjectLayout.AddView(_subjectsSpinner);

            // Unlike the other renderers, the spinner goes into HeaderContent under the header
            // text, not into Content.
            CreateHeader(SurveyItem.VariantText);
            HeaderContent.AddView(subjectLayout);

            _subjectsSpinner.ItemSelected += _subjectsSpinner_ItemSelected;  
        }

        void _subjectsSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            _controller.NavigateToSubject(e.Position);
        }

        protected override SurveyItem SurveyItem
        {
            get { return _controller.SurveyItem; }
        }

        protected override SurveyItemSubject SurveyItemSubject
        {
            get { return _controller.Subject; }
        }

        #endregion

        public override void UpdateResponses()
        {
            _controller.UpdateResponses();
        }
    }
}
