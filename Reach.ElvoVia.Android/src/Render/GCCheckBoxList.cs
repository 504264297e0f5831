/*
 * Renders a survey question as a vertical list of check boxes, one per option, so several answers
 * can be picked at once. CreateControl must run first: it stores the controller that the
 * SurveyItem and SurveyItemSubject overrides read, builds the header and fills _checkBoxes. For
 * mandatory items an extra Not Applicable box with Id -1 comes first; checking it disables and
 * fades the other boxes and raises OnNotApplicableCheckedChanged. GetCheckedOptionItems reads back
 * only boxes that are both checked and enabled, and UpdateSelectedOption restores a saved answer
 * by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android.Render
{
    public class GcCheckBoxList : RenderedItem, ICheckBoxListRenderer
    {
        private ISurveyItemController _checkBoxListController;
        private List<CheckBox> _checkBoxes;

        public GcCheckBoxList(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region ICheckBoxListRenderer Implementation

        public void CreateControl(ISurveyItemController checkBoxListController, IList<RenderItem> dataSource)
        {
            // Stored before CreateHeader, because the SurveyItem property reads this controller.
            _checkBoxListController = checkBoxListController;
            CreateHeader(SurveyItem.VariantText);

            // A plain LinearLayout, not a RadioGroup, so several boxes can be checked at once.
            var checkBoxLayout = new LinearLayout(SurveyContext) { Orientation = Orientation.Vertical, LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent) };
            checkBoxLayout.SetBackgroundDrawable(SurveyContext.Resources.GetDrawable(Resource.Drawable.field_tabbg));
            ((ViewGroup.MarginLayoutParams)checkBoxLayout.LayoutParameters).SetMargins(RenderingHelper.ConvertDpToPixels(30), 0, RenderingHelper.ConvertDpToPixels(10), 0);

            _checkBoxes = new List<CheckBox>();

            if (SurveyItem.IsMandatory)
            {
                // -1 marks the Not Applicable box; the change handler uses it to leave this box
                // enabled while it toggles the rest.
                var naCheckBoxId = -1;
                var checkBox = new CheckBox(SurveyContext) { Id = naCheckBoxId, Text = "Not Applicable" };
                checkBox.SetDrawableImageAndStyle(SurveyContext);
                // Only this box gets the handler, so checking a real option never disables
                // anything.
                checkBox.CheckedChange += chk_CheckedChange;
                _checkBoxes.Add(checkBox);
                checkBoxLayout.AddView(checkBox);
            }

            foreach (var option in dataSource)
            {
                // Each option's Value must parse as an int and becomes the box Id, which
                // GetCheckedOptionItems returns as a string and UpdateSelectedOption matches; a
                // non-numeric value makes int.Parse throw.
                var checkBoxId = int.Parse(option.Value);
                var checkBox = new CheckBox(SurveyContext) { Id = checkBoxId, Text = option.Name };
                checkBox.SetDrawableImageAndStyle(SurveyContext);

                _checkBoxes.Add(checkBox);
                checkBoxLayout.AddView(checkBox);
            }
            Content.AddView(checkBoxLayout);
        }

        private void chk_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            foreach (var cb in _checkBoxes)
            {
                if (cb.Id != -1)
                {
                    // Checking Not Applicable disables the real options and unchecking re-enables
                    // them. Example: checked gives Enabled false, so alpha animates from 1.0 to
                    // 0.5; unchecked animates from 0.5 back to 1.0.
                    cb.Enabled = !e.IsChecked;
                    var fromAlphaValue = cb.Enabled ? 0.5f : 1.0f;
                    var toAlphaValue = cb.Enabled ? 1.0f : 0.5f;
                    cb.AnimateTransparency(fromAlphaValue, toAlphaValue);
                }
            }

            if (OnNotApplicableCheckedChanged != null)
            {
                OnNotApplicableCheckedChanged(e.IsChecked);
            }
        }

        public IList<RenderItem> GetCheckedOptionItems()
        {
            var checkedOptions = new List<RenderItem>();
            // Disabled boxes are skipped, so while Not Applicable is checked the result is just
            // that one item with value "-1", even if real options were left ticked.
            foreach (var checkedCheckBox in _checkBoxes.Where(cb => cb.Checked && cb.Enabled))
            {
                checkedOptions.Add(new RenderItem(checkedCheckBox.Text, checkedCheckBox.Id.ToString()));
            }

            return checkedOptions;
        }

        public void UpdateSelectedOption(int optionId)
        {
            // An Id with no matching box is ignored; passing -1 checks Not Applicable, which fires
            // its handler and disables the other options.
            var checkBoxToCheck = _checkBoxes.FirstOrDefault(b => b.Id == optionId);
            if (checkBoxToCheck != null)
            {
                checkBoxToCheck.Checked = true;
            }
        }

        public Action<bool> OnNotApplicableCheckedChanged { get; set; }

        protected override SurveyItem SurveyItem
        {
            get { return _checkBoxListController.SurveyItem; }
        }

        protected override SurveyItemSubject SurveyItemSubject
        {
            get { return _checkBoxListController.Subject; }
        }

        #endregion

        #region RenderedItem Implementation

        public override void UpdateResponses()
        {
            _checkBoxListController.UpdateResponses();
        }

        #endregion
    }
}
