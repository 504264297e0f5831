/*
 * Turns the shared text box into a signed number field and maps each numeric validation failure to
 * a message shown as the field's error. CreateControl must run before
 * DisplayFailedValidationMessage, since both use the TextBox and the SurveyItem that the base
 * CreateControl sets up.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Android.Render
{
    /// <summary>
    /// Numeric text box: allows a sign, and allows a decimal point only when the item has decimal
    /// places.
    /// </summary>
    public class GcNumeric : GcTextBox
    {
        public GcNumeric(Context context) : base(context) { }

        public override void CreateControl(ISurveyItemController surveyItemController, int textBoxLines)
        {
            // The base call creates TextBox and stores the controller that SurveyItem reads, so
            // the input settings below must come after it.
            base.CreateControl(surveyItemController, textBoxLines);
            // Plain assignment replaces the input type set by the base, so the number class and
            // the sign flag are set together here.
            TextBox.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned;
            if (SurveyItem.DecimalPlaces > 0)
            {
                // The OR keeps the class and sign flags: with DecimalPlaces 0 only signed whole
                // numbers can be typed, while with 2 a decimal point is also allowed.
                TextBox.InputType |= InputTypes.NumberFlagDecimal;
            }
        }

        /// <summary>
        /// The base call runs first, which focuses the box and shows the required message for ResponseEmpty;
        /// a specific message set here then replaces it.
        /// </summary>
        public override void DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes failedValidationReason)
        {
            base.DisplayFailedValidationMessage(failedValidationReason);
            string validationMessage = string.Empty;
            // For ResponseEmpty, the numeric message chosen here overwrites the required-field
            // message the base call just set.
            switch (failedValidationReason)
            {
                case RenderTextBoxFailedValidationTypes.ResponseEmpty:
                    validationMessage = SurveyContext.Resources.GetString(Resource.String.RenderTextBoxNumericNull);
                    break;
                case RenderTextBoxFailedValidationTypes.WrongNumberOfDecimalPlaces:
                    // DecimalPlaces fills the message placeholder, so 2 reads as "2" in the text.
                    validationMessage = string.Format(SurveyContext.Resources.GetString(Resource.String.RenderDecimalPlacesAllowedText), SurveyItem.DecimalPlaces);
                    break;
                case RenderTextBoxFailedValidationTypes.InvalidNumeric:
                    validationMessage = SurveyContext.Resources.GetString(Resource.String.RenderNonNumeric);
                    break;
                case RenderTextBoxFailedValidationTypes.NoDecimalPlace:
                    validationMessage = SurveyContext.Resources.GetString(Resource.String.RenderNonIntegral);
                    break;
                case RenderTextBoxFailedValidationTypes.InvalidInteger:
                    validationMessage = SurveyContext.Resources.GetString(Resource.String.RenderIntegerText);
                    break;
                case RenderTextBoxFailedValidationTypes.ResponseExceedsMinValue:
                    // MinValue fills the message placeholder the same way DecimalPlaces does
                    // above.
                    validationMessage = string.Format(SurveyContext.Resources.GetString(Resource.String.RenderMinValueText), SurveyItem.MinValue);
                    break;
                case RenderTextBoxFailedValidationTypes.ResponseExceedsMaxValue:
                    validationMessage = string.Format(SurveyContext.Resources.GetString(Resource.String.RenderMaxValueText), SurveyItem.MaxValue);
                    break;
            }
            // A reason not handled above keeps whatever the base call left, which is only the
            // focus change.
            if (!string.IsNullOrEmpty(validationMessage))
            {
                TextBox.SetError(validationMessage, null);
                TextBox.Error = validationMessage;
            }            
        }
    }
}
