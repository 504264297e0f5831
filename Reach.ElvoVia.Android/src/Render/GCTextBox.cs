/*
 * Renders a free-text question as an EditText stretched between two 15dp spacers. CreateControl
 * stores the controller and builds the field; GetTextResponse and UpdateControlText read and write
 * it, and DisplayFailedValidationMessage marks it with an error. CreateControl and
 * DisplayFailedValidationMessage are virtual and TextBox is protected, so GcMultiline builds on
 * this control and then changes the field's input type and line count.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Android.Render
{
    public class GcTextBox : RenderedItem, ITextBoxRenderer
    {
        private ISurveyItemController _surveyItemController;
        /// <summary>
        /// Only assigned in CreateControl; every other member that uses it needs CreateControl to
        /// have run.
        /// </summary>
        protected EditText TextBox;

        public GcTextBox(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region ITextBoxRenderer Implementation

        public virtual void CreateControl(ISurveyItemController surveyItemController, int textBoxLines)
        {
            // Set before CreateHeader, since SurveyItem reads the controller.
            _surveyItemController = surveyItemController;
            CreateHeader(SurveyItem.VariantText);

            // Width MatchParent with weight 1 makes the field take the row's space left over after
            // the two spacers.
            var textLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
                                       {
                                           Weight = 1,
                                           Gravity = GravityFlags.CenterVertical
                                       };
            TextBox = new EditText(SurveyContext) { LayoutParameters = textLayoutParams };
            TextBox.SetBackgroundAndText(15);

            var container = new LinearLayout(SurveyContext) { Orientation = Orientation.Horizontal };
            container.SetHorizontalGravity(GravityFlags.CenterHorizontal);
            container.AddView(AddHorizontalSpacer(SurveyContext, RenderingHelper.ConvertDpToPixels(15)));
            container.AddView(TextBox);
            container.AddView(AddHorizontalSpacer(SurveyContext, RenderingHelper.ConvertDpToPixels(15)));
            Content.AddView(container);
        }

        public string GetTextResponse()
        {
            return TextBox.Text;
        }

        /// <summary>
        /// Only ResponseEmpty maps to the required-field message here; every other reason adds nothing
        /// unless a subclass handles it.
        /// </summary>
        public virtual void DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes failedValidationReason)
        {
            // Focus moves to the field for every reason, even one that produces no message.
            TextBox.RequestFocus();
            var validationMessage = string.Empty;
            // ResponseEmpty here means a required answer is missing.
            if (failedValidationReason == RenderTextBoxFailedValidationTypes.ResponseEmpty)
            {
                validationMessage = SurveyContext.Resources.GetString(Resource.String.RenderTextBoxRequiredValidationText);
            }
            if (!string.IsNullOrEmpty(validationMessage))
            {
                TextBox.SetError(validationMessage, null);
                TextBox.Error = validationMessage;
            }
        }

        public void UpdateControlText(string responseText)
        {
            TextBox.Text = responseText;
        }

        protected override SurveyItem SurveyItem
        {
            get { return _surveyItemController.SurveyItem; }
        }

        protected override SurveyItemSubject SurveyItemSubject
        {
            get { return _surveyItemController.Subject; }
        }

        #endregion

        #region RenderedItem Implementation

        public override void UpdateResponses()
        {
            _surveyItemController.UpdateResponses();
        }

        #endregion
    }
}
