/*
 * Renders a single-choice question as a RadioGroup of buttons, one per option, which lets only one
 * be checked at a time. CreateControl stores the controller, builds the header and keeps the
 * buttons in _radioButtons, whose Ids come from the option values. Reading and restoring the
 * answer all goes through that list, by Id or by text.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Android.Render
{
    public class GcRadioButtonList : RenderedItem, IRadioButtonListRenderer
    {
        private ISurveyItemController _radioButtonListController;
        private RadioGroup _radioGroup;
        private List<RadioButton> _radioButtons;

        public GcRadioButtonList(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region IRadioButtonListRenderer Implementation

        public void CreateControl(ISurveyItemController radioButtonListController, IList<RenderItem> dataSource)
        {
            // Set before CreateHeader, since SurveyItem reads the controller.
            _radioButtonListController = radioButtonListController;
            CreateHeader(SurveyItem.VariantText);

            _radioGroup = new RadioGroup(SurveyContext) { LayoutParameters = new RadioGroup.LayoutParams(RadioGroup.LayoutParams.WrapContent, RadioGroup.LayoutParams.WrapContent) };
            _radioGroup.SetBackgroundAndMargins(SurveyContext);

            _radioButtons = new List<RadioButton>();
            foreach (var option in dataSource)
            {
                // Values must parse as int: "7" gives a button with Id 7, and a non-numeric value
                // makes int.Parse throw.
                var radioButtonId = int.Parse(option.Value);
                var radioButton = new RadioButton(SurveyContext) {Id = radioButtonId, Text = option.Name};
                radioButton.SetDrawableImageAndStyle(SurveyContext);

                _radioButtons.Add(radioButton);
                _radioGroup.AddView(radioButton);
            }
            Content.AddView(_radioGroup);
        }

        public int GetCheckedRadioButtonOptionId()
        {
            var checkedRadioButton = _radioButtons.FirstOrDefault(b => b.Checked);
            // When no button is checked the result is -1.
            return checkedRadioButton == null ? -1 : checkedRadioButton.Id;
        }

        public string GetCheckedRadioButtonOptionText()
        {
            var checkedRadioButton = _radioButtons.FirstOrDefault(b => b.Checked);
            // When no button is checked the result is an empty string.
            return checkedRadioButton == null ? string.Empty : checkedRadioButton.Text;
        }

        public void UpdateSelectedOption(int optionId)
        {
            // Checking a button inside the RadioGroup unchecks the previous one; an Id with no
            // button leaves the selection unchanged.
            var radioButton = _radioButtons.FirstOrDefault(b => b.Id == optionId);
            if (radioButton != null)
            {
                radioButton.Checked = true;
            }
        }

        protected override SurveyItem SurveyItem
        {
            get { return _radioButtonListController.SurveyItem; }
        }

        protected override SurveyItemSubject SurveyItemSubject
        {
            get { return _radioButtonListController.Subject; }
        }

        #endregion

        #region RenderedItem Implementation

        public override void UpdateResponses()
        {
            _radioButtonListController.UpdateResponses();
        }

        #endregion
    }
}
