/*
 * Renders a choice question as a centred spinner filled from the data source through
 * SurveyRenderControlAdapter. CreateControl stores the controller and builds the spinner; after
 * that the answer is read and restored by list position, not by option value, through
 * GetSelectedDropDownListIndex and UpdateSelectedOption.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Adapters;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using System.Collections.Generic;

namespace Reach.ElvoVia.Android.Render
{
    public class GcDropDownList : RenderedItem, IDropDownListRenderer
    {
        private ISurveyItemController _dropDownListController;
        private Spinner _spinner;

        public GcDropDownList(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region IDropDownListRenderer Implementation

        public void CreateControl(ISurveyItemController dropDownListController, IList<RenderItem> dataSource)
        {
            // Set before CreateHeader, because SurveyItem reads it.
            _dropDownListController = dropDownListController;
            CreateHeader(SurveyItem.VariantText);

            _spinner = new Spinner(SurveyContext);
            // SpinnerLayoutStyle draws the closed spinner and SpinnerCenter each row of the opened
            // list.
            var adapter = new SurveyRenderControlAdapter(SurveyContext, Resource.Layout.SpinnerLayoutStyle, dataSource);
            adapter.SetDropDownViewResource(Resource.Layout.SpinnerCenter);
            _spinner.Adapter = adapter;
            _spinner.SetGravity(GravityFlags.Center);
            _spinner.SetBackgroundResource(Resource.Drawable.field_back);

            var spinnerLayout = new LinearLayout(SurveyContext) { Orientation = Orientation.Horizontal };
            spinnerLayout.SetHorizontalGravity(GravityFlags.CenterHorizontal);
            spinnerLayout.AddView(_spinner);
            Content.AddView(spinnerLayout);
        }

        public string GetDummySelectionText()
        {
            // Only the localized select prompt is returned; this method does not add it to the
            // spinner's items.
            return SurveyContext.Resources.GetString(Resource.String.RenderDropDownListSelect);
        }

        public int GetSelectedDropDownListIndex()
        {
            // Zero-based position in the adapter's data; Android reports -1 when nothing is
            // selected.
            return _spinner.SelectedItemPosition;
        }

        public void UpdateSelectedOption(int positionIndex)
        {
            // positionIndex is an index into the data source passed to CreateControl, not an
            // option value.
            _spinner.SetSelection(positionIndex);
        }

        protected override SurveyItem SurveyItem
        {
            get { return _dropDownListController.SurveyItem; }
        }

        protected override SurveyItemSubject SurveyItemSubject
        {
            get { return _dropDownListController.Subject; }
        }

        #endregion

        #region RenderedItem Implementation

        public override void UpdateResponses()
        {
            _dropDownListController.UpdateResponses();
        }

        #endregion
    }
}
