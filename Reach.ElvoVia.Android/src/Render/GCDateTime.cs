/*
 * Renders a date or time question as a text field with an optional button that opens a system
 * picker dialog. CreateControl stores the controller and builds the field and button;
 * AddDatePickerDateEventHandler or AddDatePickerTimeEventHandler then decides which dialog the
 * button opens. A chosen date or time goes to the controller through OnDateSet or OnTimeSet, while
 * UpdateDateText and GetDateText write and read the visible text. DisplayFailedValidationMessage
 * puts a localized error on the field.
 */
using System;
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
    public class GcDateTime : RenderedItem, IDateTimeRenderer
    {
        private IDateTimeController _dateTimeController;
        private EditText _dateDisplay;
        private Button _pickDate;

        public GcDateTime(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region IDateTimeRenderer Implementation

        public void CreateControl(IDateTimeController dateTimeController, bool createDatePicker)
        {
            // Must be set before CreateHeader, since SurveyItem reads the controller.
            _dateTimeController = dateTimeController;
            CreateHeader(SurveyItem.VariantText);

            _dateDisplay = new EditText(SurveyContext);
            _dateDisplay.SetBackgroundAndText(15);
            _dateDisplay.SetWidth(RenderingHelper.ConvertDpToPixels(180));
            // This one layout params object is shared by the field and the button, so both are
            // centred vertically in the 60dp-high row.
            var dateTimeLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            dateTimeLayoutParams.Gravity = GravityFlags.CenterVertical;
            _dateDisplay.LayoutParameters = dateTimeLayoutParams;

            var container = new LinearLayout(SurveyContext) 
                            {
                                Orientation = Orientation.Horizontal,
                                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, RenderingHelper.ConvertDpToPixels(60)),
                            };
            container.AddView(_dateDisplay);
            
            _pickDate = new Button(SurveyContext) {Text = SurveyContext.Resources.GetString(Resource.String.RenderDateTimeSelect)};
            _pickDate.StylePurple(SurveyContext);
            _pickDate.LayoutParameters = dateTimeLayoutParams;
            // The button is created either way, so the handler methods can attach to it, but it is
            // only placed in the row, after a 3dp spacer, when createDatePicker is true.
            if (createDatePicker)
            {
                container.AddView(AddHorizontalSpacer(SurveyContext, RenderingHelper.ConvertDpToPixels(3)));
                container.AddView(_pickDate);
            }
            container.SetPadding(RenderingHelper.ConvertDpToPixels(10), 0, RenderingHelper.ConvertDpToPixels(10), 0);
            
            Content.AddView(container);
        }

        public void AddDatePickerDateEventHandler()
        {
            // Each call adds another Click handler; the dialog opens on the controller's current
            // SelectedDate.
            _pickDate.Click += (a, b) =>
            {
                // DatePickerDialog counts months from 0, so the 1-based DateTime month is reduced
                // by one: March (3) is passed as 2.
                var datePicker = new DatePickerDialog(SurveyContext, OnDateSet,
                                                          _dateTimeController.SelectedDate.Year,
                                                          _dateTimeController.SelectedDate.Month - 1,
                                                          _dateTimeController.SelectedDate.Day);
                datePicker.Show();
                // Opening the picker clears any validation error shown on the field.
                _dateDisplay.Error = null;
            };
        }

        public void AddDatePickerTimeEventHandler(bool is24Hour)
        {
            _pickDate.Click += (a, b) =>
            {                
                // is24Hour chooses between a 24-hour and an AM/PM clock; the dialog starts at the
                // controller's selected hour and minute.
                var timePicker = new TimePickerDialog(SurveyContext, OnTimeSet,
                                                          _dateTimeController.SelectedHour,
                                                          _dateTimeController.SelectedMinute,
                                                          is24Hour);
                timePicker.Show();
                _dateDisplay.Error = null;
            };
        }

        public void UpdateDateText(string dateText)
        {
            _dateDisplay.Text = dateText;
        }

        public string GetDateText()
        {
            return _dateDisplay.Text;
        }

        /// <summary>
        /// dateLimitOrFormat fills the placeholder in the format, max and min messages and is
        /// ignored for MandatoryDateNotProvided; an unhandled type leaves the field as it is.
        /// </summary>
        public void DisplayFailedValidationMessage(RenderDateTimeFailedValidationTypes failedValidationType, string dateLimitOrFormat)
        {
            string errorMessageText = string.Empty;
            switch (failedValidationType)
            {
                case RenderDateTimeFailedValidationTypes.MandatoryDateNotProvided:
                    errorMessageText = SurveyContext.Resources.GetString(Resource.String.RequiredValidationText);
                    break;
                case RenderDateTimeFailedValidationTypes.DateNotCorrectFormat:
                    errorMessageText = string.Format(SurveyContext.Resources.GetString(Resource.String.RenderDateTimeInvalidFormatValidationText), dateLimitOrFormat);
                    break;
                case RenderDateTimeFailedValidationTypes.DateExceedsMaxDate:
                    errorMessageText = string.Format(SurveyContext.Resources.GetString(Resource.String.RenderDateTimeLaterTimeValidationText), dateLimitOrFormat);
                    break;
                case RenderDateTimeFailedValidationTypes.DatePreceedsMinDate:
                    errorMessageText = string.Format(SurveyContext.Resources.GetString(Resource.String.RenderDateTimeEarlierTimeValidationText), dateLimitOrFormat);
                    break;
            }
            if (!string.IsNullOrEmpty(errorMessageText))
            {
                // Focus moves to the field before the error is set, so the message appears on the
                // field the user has to correct.
                _dateDisplay.RequestFocus();
                _dateDisplay.SetError(errorMessageText, null);
                _dateDisplay.Error = errorMessageText;
            }
        }

        protected override SurveyItem SurveyItem
        {
            get { return _dateTimeController.SurveyItem; }
            
        }

        
        protected override SurveyItemSubject SurveyItemSubject
        {
            get { return _dateTimeController.Subject; }
        }

        #endregion

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The picked date goes straight to the controller; this method does not change the
            // displayed text itself.
            _dateTimeController.UpdateDate(e.Date);
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // HourOfDay is 0 to 23 whichever clock style was shown, so 2:30 PM arrives as 14 and
            // 30.
            _dateTimeController.UpdateTime(e.HourOfDay, e.Minute);
        }

        public override void UpdateResponses()
        {
            // Saving the response is left entirely to the controller.
            _dateTimeController.UpdateResponses();
        }
    }
}
