/*
 * Renders a date or time input for a controller, with createDatePicker choosing the date picker;
 * attaches date or time handlers with a 24-hour option and shows validation failures with limit or
 * format text.
 */
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface IDateTimeRenderer : IRenderedSurveyItem
    {
        void CreateControl(IDateTimeController dateTimeController, bool createDatePicker);
        void AddDatePickerDateEventHandler();
        void AddDatePickerTimeEventHandler(bool is24Hour);
        void UpdateDateText(string dateText);
        string GetDateText();
        void DisplayFailedValidationMessage(RenderDateTimeFailedValidationTypes failedValidationType, string dateLimitOrFormat);
    }
}
