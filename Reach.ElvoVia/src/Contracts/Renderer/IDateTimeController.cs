/*
 * Survey controller for date and time input, updated as a date and an hour-minute pair, then read
 * back.
 */
using System;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface IDateTimeController : ISurveyItemController
    {
        void UpdateDate(DateTime selectedDate);
        void UpdateTime(int selectedHour, int selectedMinute);
        DateTime SelectedDate { get; }
        int SelectedHour { get; }
        int SelectedMinute { get; }
    }
}
