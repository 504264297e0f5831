/*
 * Drives one date and/or time survey question: it turns the item's SurveyItemDateTime settings
 * into a list of accepted parse formats, fills the renderer from a stored response or from
 * configured defaults, validates typed or picked text, and writes one response per item and
 * subject back into CurrentResponses. RenderControl must run first, because it builds the format
 * list that every later step reads. The first entry of that list is the canonical format used to
 * rewrite accepted text. SelectedDate, SelectedHour and SelectedMinute hold the parsed value,
 * which parsing, the public UpdateDate and UpdateTime, default setup and the min/max range check
 * all share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Controller.Render
{
    public class DateTimeController : BaseRenderSurveyItemController, IDateTimeController
    {
        /// <summary>
        /// Text reaches the renderer only through UpdateDateText and is read back through
        /// GetDateText, so every change to _dateStringInUi needs UpdateControl before it shows.
        /// </summary>
        public IDateTimeRenderer DateTimeControlRenderer { get; set; }
        /// <summary>
        /// Accepted exact formats, built once by WorkOutDateFormat; index 0 is the canonical form
        /// used to rewrite accepted text and to show the min/max dates. An empty list means the
        /// settings matched no format, and the controller then neither validates nor stores
        /// anything.
        /// </summary>
        private readonly IList<string> _dateFormatsForValidation = new List<string>();
        /// <summary>
        /// Text last read from the renderer or produced by parsing or defaults; it only reaches the
        /// screen through UpdateControl.
        /// </summary>
        private string _dateStringInUi;
        /// <summary>
        /// Human-readable hint such as "dd/mm/yyyy hh:mm", passed along with the wrong-format
        /// message.
        /// </summary>
        private string _dateFormatForDisplay;
        /// <summary>
        /// Response found for this item and subject at render time; UpdateResponses compares
        /// against it so that an earlier passed-validation flag can be kept.
        /// </summary>
        private SurveyItemResponse _originalResponse;

        public DateTimeController(List<SurveyItemResponse> currentResponses, SurveyItem surveyItem, IDateTimeRenderer dateTimeControl, SurveyItemSubject subject) : base (subject)
        {
            // UpdateResponses edits whatever list CurrentResponses holds in place, removing and
            // adding entries.
            CurrentResponses = currentResponses;
            SurveyItem = surveyItem;
            DateTimeControlRenderer = dateTimeControl;
        }

        public override IRenderedSurveyItem SurveyItemControl { get { return DateTimeControlRenderer; } }

        /// <summary>
        /// Order matters here: the settings must exist before the picker checks read them, the
        /// control must be created before any text is pushed to it, and the formats must be worked
        /// out before a response or default is applied, since both format text with the first
        /// format.
        /// </summary>
        public override void RenderControl()
        {
            // An item without date settings is treated as a full date and time in day/month/year
            // form; the object is attached to SurveyItem itself, so later reads see it.
            if (SurveyItem.SurveyItemDateTime == null)
            {
                SurveyItem.SurveyItemDateTime = new SurveyItemDateTime()
                {
                    DateTimeType = (int)DateTimeType.DateTime,
                    DateFormat = (int)DateFormatTypes.DayMonthYear
                };
            }

            //Decide what of control to display based on datetime settings
            DateTimeControlRenderer.CreateControl(this, DatePickerRequired() || DateTimeRequired());

            WorkOutDateFormat();

            if (!_dateFormatsForValidation.Any())
            {
                // No response, default, picker handler or photo icon is applied in this case, and
                // IsValidInput and UpdateResponses both return early.
                EventLog.Log(EventSeverity.Warning, string.Format("DateTime format not recoginised for surveyitemid {0} and so no responses will be stored", SurveyItem.SurveyItemId));
            }
            else
            {
                // Only the first response matching both the item id and the subject is used.
                _originalResponse = CurrentResponses.FirstOrDefault(r => r.SurveyItemId == SurveyItem.SurveyItemId && r.SurveyItemSubjectId == SubjectId);

                if (_originalResponse != null)
                {
                    UpdateControlWithResponseText(_originalResponse.ResponseText);
                }
                else
                {
                    SetToDefaultDate();
                }

                if (DateTimeRequired())
                {
                    // The time picker follows the same 24-hour rule that chose the time formats.
                    DateTimeControlRenderer.AddDatePickerTimeEventHandler(TwentyFourHourTimeRequired());
                }

                if (DatePickerRequired())
                {
                    DateTimeControlRenderer.AddDatePickerDateEventHandler();
                }

                RenderPhotoIcons();
            }
        }

        /// <summary>
        /// An unrecognised format always counts as valid, and the base check is skipped too.
        /// </summary>
        public override bool IsValidInput()
        {
            if (!_dateFormatsForValidation.Any())
            {
                return true;
            }

            // Read afresh because the user may have typed since the last update.
            _dateStringInUi = DateTimeControlRenderer.GetDateText();
            if (SurveyItem.IsMandatory && string.IsNullOrEmpty(_dateStringInUi))
            {
                DateTimeControlRenderer.DisplayFailedValidationMessage(RenderDateTimeFailedValidationTypes.MandatoryDateNotProvided, null);
                return false;
            }

            var isValid = true;
            if (!string.IsNullOrEmpty(_dateStringInUi))
            {
                // Parsing sets SelectedDate as a side effect, and the range check below depends on
                // it.
                isValid = ValidateDateFormats(_dateStringInUi);
                if (!isValid)
                {
                    DateTimeControlRenderer.DisplayFailedValidationMessage(RenderDateTimeFailedValidationTypes.DateNotCorrectFormat, _dateFormatForDisplay);
                }
                else
                {
                    // Shows the normalised text, which UpdateResponses then stores.
                    UpdateControl();
                }

                // The range check is skipped for time-only items, whose parsed date is just the
                // current date, and for day-of-week items, where ValidateDateFormats never sets
                // SelectedDate from the text.
                if (isValid && SurveyItem.SurveyItemDateTime.DateTimeType != (int)DateTimeType.Time && SurveyItem.SurveyItemDateTime.DateFormat != (int)DateFormatTypes.DayOfWeek)
                {
                    isValid = CheckDateRange();
                }
            }

            // The non-short-circuit &= means the base check always runs here, even after a date
            // failure, so its own messages can still appear; only the mandatory-empty case returns
            // before it.
            isValid &= base.IsValidInput();
            return isValid;
        }

        /// <summary>
        /// Replaces rather than edits the stored response, even when the text is empty. For
        /// example, an answer stored as "01/02/2020" that passed validation and is left unchanged
        /// keeps PassedValidation true even when false is passed in.
        /// </summary>
        public override void UpdateResponses(bool passedValidation)
        {
            if (!_dateFormatsForValidation.Any())
            {
                return;
            }

            _dateStringInUi = DateTimeControlRenderer.GetDateText();
            // After this, the one response added below is the only one for this item and subject.
            CurrentResponses.RemoveAll(r => r.SurveyItemId == SurveyItem.SurveyItemId && r.SurveyItemSubjectId == SubjectId);

            //If user moves off of the page maintaining a date then passed validation will be false
            //however we want to keep the previous validaiton state so this will capture that
            if (_originalResponse != null && StringComparerHelper.DefaultStringComparer.Equals(_originalResponse.ResponseText, _dateStringInUi) && _originalResponse.PassedValidation)
            {
                passedValidation = true;
            }

            // Every link field is zero; only the item, type, subject, text and validation flag
            // vary.
            CurrentResponses.Add(new SurveyItemResponse()
            {
                SurveyItemId = SurveyItem.SurveyItemId,
                SurveyItemOptionSetMapId = 0,
                ResponseValue = 0,
                ResponseText = _dateStringInUi,
                AttributeId = 0,
                IsActive = true,
                ProductControlMapId = 0,
                ProductId = 0,
                IsDeleted = false,
                SurveyItemTypeId = SurveyItem.SurveyItemTypeId,
                PassedValidation = passedValidation,
                SurveyItemSubjectId = SubjectId
            });
        }

        /// <summary>
        /// Clearing first means a stored text that fails to parse leaves nothing staged, and the
        /// control keeps whatever CreateControl gave it. On success, parsing also sets
        /// SelectedDate, the hour and the minute, so later picker changes start from the stored
        /// value.
        /// </summary>
        protected override void UpdateControlWithResponseText(string responseText)
        {
            _dateStringInUi = string.Empty;
            if (!string.IsNullOrEmpty(responseText) && ValidateDateFormats(responseText))
            {
                UpdateControl();
            }
        }

        /// <summary>
        /// Rebuilds the value from the picked day, month and year plus the kept SelectedHour and
        /// SelectedMinute, parsing with the invariant culture so the separators are fixed. For
        /// example, picking 7 March 2022 while 14:30 is held yields "07/03/2022 14:30". The result
        /// is then rewritten in the canonical format, so this needs the non-empty format list built
        /// by RenderControl.
        /// </summary>
        public void UpdateDate(DateTime selectedDate)
        {
            //Update date portion of current selecteddate
            //Keep time portion
            DateTime newDate;
            var dateToConstruct = string.Format("{0}/{1}/{2} {3}:{4}", selectedDate.Day.ToString("00"), selectedDate.Month.ToString("00"), selectedDate.Year.ToString("0000"), SelectedHour.ToString("00"), SelectedMinute.ToString("00"));
            if (DateTime.TryParseExact(dateToConstruct, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out newDate))
            {
                SelectedDate = newDate;
                _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                UpdateControl();
            }
        }

        /// <summary>
        /// Keeps the day, month and year of SelectedDate and swaps in the new hour and minute. An
        /// hour over 23 or a minute over 59 fails the parse and leaves SelectedDate and the text
        /// unchanged, although SelectedHour and SelectedMinute already hold the new values.
        /// </summary>
        public void UpdateTime(int selectedHour, int selectedMinute)
        {
            //Update time portion of selecteddate
            SelectedHour = selectedHour;
            SelectedMinute = selectedMinute;

            //Keep date portion of SelectedDate
            DateTime newDate;
            var dateToConstruct = string.Format("{0}/{1}/{2} {3}:{4}", SelectedDate.Day.ToString("00"), SelectedDate.Month.ToString("00"), SelectedDate.Year.ToString("0000"), SelectedHour.ToString("00"), SelectedMinute.ToString("00"));
            if (DateTime.TryParseExact(dateToConstruct, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out newDate))
            {
                SelectedDate = newDate;
                _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                UpdateControl();
            }
        }

        //DateTime will always hold the full selected date ie Selected date also has the selected time
        public DateTime SelectedDate { get; private set; }

        /// <summary>
        /// Held apart from SelectedDate so that a newly picked date can keep the chosen time; set
        /// by parsing, by defaults and by UpdateTime.
        /// </summary>
        public int SelectedHour { get; private set; }
        public int SelectedMinute { get; private set; }

        /// <summary>
        /// The only path from _dateStringInUi to the screen.
        /// </summary>
        private void UpdateControl()
        {
            DateTimeControlRenderer.UpdateDateText(_dateStringInUi);
        }

        /// <summary>
        /// Builds the accepted formats by crossing every date format with every time format, date
        /// first. For example, a DateTime item with DayMonthYear and 24-hour time gives six
        /// entries, starting "dd/MM/yyyy HH:mm" then "dd/MM/yyyy H:m", and the hint "dd/mm/yyyy
        /// hh:mm". The single-digit forms let input like "3/4/2021 9:5" parse.
        /// </summary>
        private void WorkOutDateFormat()
        {
            var formatsForDate = new List<string>();
            var formatForDateDisplay = string.Empty;
            var formatsForTime = new List<string>();
            var formatForTimeDisplay = string.Empty;

            //Date
            if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.DateTime || SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.Date)
            {
                // A Date item with no DateFormat, or with one that matches no case, adds no date
                // formats and so ends with an empty list.
                if (SurveyItem.SurveyItemDateTime.DateFormat.HasValue)
                {
                    switch (SurveyItem.SurveyItemDateTime.DateFormat.Value)
                    {
                        case (int)DateFormatTypes.DayMonthYear:
                        case (int)DateFormatTypes.DatePicker:
                            formatsForDate.Add("dd/MM/yyyy");
                            formatsForDate.Add("d/M/yy");
                            formatsForDate.Add("d/M/yyyy");
                            formatForDateDisplay = "dd/mm/yyyy";
                            break;
                        case (int)DateFormatTypes.DayMonth:
                            formatsForDate.Add("dd/MM");
                            formatsForDate.Add("d/M");
                            formatForDateDisplay = "dd/mm";
                            break;
                        case (int)DateFormatTypes.MonthYear:
                            // MonthYear, Month and Year are only used for Date items; for a
                            // DateTime item they add nothing, so only the time formats remain.
                            if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.Date)
                            {
                                formatsForDate.Add("MM/yyyy");
                                formatsForDate.Add("M/yy");
                                formatsForDate.Add("M/yyyy");
                                formatForDateDisplay = "mm/yyyy";
                                break;
                            }
                            break;
                        case (int)DateFormatTypes.DayOfWeek:
                            // ValidateDateFormats does not parse day-of-week text with these
                            // formats, but for a DateTime item they still supply the time part
                            // after the space.
                            formatsForDate.Add("dddd");
                            formatsForDate.Add("ddd");
                            formatForDateDisplay = "DayOfWeek";
                            break;
                        case (int)DateFormatTypes.Month:
                            if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.Date)
                            {
                                formatsForDate.Add("MM");
                                formatsForDate.Add("M");
                                formatForDateDisplay = "mm";
                                break;
                            }
                            break;
                        case (int)DateFormatTypes.Year:
                            if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.Date)
                            {
                                formatsForDate.Add("yyyy");
                                formatsForDate.Add("yy");
                                formatForDateDisplay = "yyyy";
                                break;
                            }
                            break;   
                    }
                }
            }

            //Time
            if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.DateTime || SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.Time)
            {
                // The hh-with-tt forms expect a 12-hour clock and an AM/PM designator.
                if (TwentyFourHourTimeRequired())
                {
                    formatsForTime.Add("HH:mm");
                    formatsForTime.Add("H:m");
                    formatForTimeDisplay = "hh:mm";
                }
                else
                {
                    formatsForTime.Add("hh:mm tt");
                    formatsForTime.Add("h:m tt");
                    formatForTimeDisplay = "hh:mm AM/PM";
                }
            }

            // Exactly one branch fills the list; when neither part has formats, the last branch
            // adds nothing and the list stays empty.
            if (formatsForDate.Any() && formatsForTime.Any())
            {
                foreach (var formatDate in formatsForDate)
                {
                    foreach (var formatTime in formatsForTime)
                    {
                        _dateFormatsForValidation.Add(string.Format("{0} {1}", formatDate, formatTime));
                    }
                }
                _dateFormatForDisplay = string.Format("{0} {1}", formatForDateDisplay, formatForTimeDisplay);
            }
            else if (formatsForDate.Any())
            {
                foreach (var formatDate in formatsForDate)
                {
                    _dateFormatsForValidation.Add(formatDate);
                }
                _dateFormatForDisplay = formatForDateDisplay;
            }
            else
            {
                foreach (var formatTime in formatsForTime)
                {
                    _dateFormatsForValidation.Add(formatTime);
                }
                _dateFormatForDisplay = formatForTimeDisplay;
            }
        }

        /// <summary>
        /// Returns whether the text matches an accepted format and, on success, rewrites
        /// _dateStringInUi into canonical form. It does not call UpdateControl, so callers push the
        /// text themselves.
        /// </summary>
        private bool ValidateDateFormats(string dateToValidate)
        {
            // A null DateFormat also takes this branch, since null compares unequal to the
            // DayOfWeek value.
            if (SurveyItem.SurveyItemDateTime.DateFormat != (int) DateFormatTypes.DayOfWeek)
            {
                if (SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.Month && dateToValidate.Length == 1)
                {
                    dateToValidate = "0" + dateToValidate;
                }

                DateTime parsedDate;
                // A null provider means the current culture supplies the date separator, the AM/PM
                // designators and the two-digit year handling. For example, where the separator is
                // "/", "3/4/21 9:5" matches "d/M/yy H:m" and comes out as "03/04/2021 09:05".
                if (!DateTime.TryParseExact(dateToValidate, _dateFormatsForValidation.ToArray(),
                    null,
                    System.Globalization.DateTimeStyles.None, out parsedDate))
                {
                    return false;
                }

                // The whole parsed value, time included, becomes SelectedDate, which
                // CheckDateRange then compares.
                SelectedDate = parsedDate;
                _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                SelectedHour = SelectedDate.Hour;
                SelectedMinute = SelectedDate.Minute;
            }
            else if (SurveyItem.SurveyItemDateTime.DateTimeType == (int) DateTimeType.DateTime)
            {
                //Find the space that separates the date fom the time
                var indexOfSpace = dateToValidate.IndexOf(' ');
                if (indexOfSpace < 0)
                {
                    return false;
                }

                var dateValue = dateToValidate.Substring(0, indexOfSpace);
                var timeValue = dateToValidate.Substring(indexOfSpace + 1);

                DayOfWeek dow;
                // Enum.TryParse accepts the enum names such as "Monday" but also numeric text, so
                // the text must be one of the names as well.
                if (!Enum.TryParse(dateValue, out dow) || !Enum.IsDefined(typeof(DayOfWeek), dateValue))
                {
                    return false;
                }

                //Need all formats without date part
                var timeFormatsForValidation = new List<string>();
                // The time formats are the part of each combined format after its first space, so
                // "dddd hh:mm tt" yields "hh:mm tt".
                foreach (var format in _dateFormatsForValidation)
                {
                    var indexOfSpaceInFormat = format.IndexOf(' ');
                    if (indexOfSpaceInFormat < 0)
                    {
                        return false;
                    }

                    var timeFormat = format.Substring(indexOfSpaceInFormat + 1);

                    timeFormatsForValidation.Add(timeFormat);
                }

                DateTime parsedTime;
                if (!DateTime.TryParseExact(timeValue, timeFormatsForValidation.ToArray(),
                    null,
                    System.Globalization.DateTimeStyles.None, out parsedTime))
                {
                    return false;
                }

                // SelectedDate is left untouched here, so the day name never reaches it.
                SelectedHour = parsedTime.Hour;
                SelectedMinute = parsedTime.Minute;
                _dateStringInUi = string.Format("{0} {1}", dateValue, parsedTime.ToString(timeFormatsForValidation[0]));
            }
            else
            {
                // For a day of week alone, the text must be an exact enum name such as "Friday",
                // and it is kept as typed.
                DayOfWeek dow;
                if (!Enum.TryParse(dateToValidate, out dow) || !Enum.IsDefined(typeof(DayOfWeek), dateToValidate))
                {
                    return false;
                }

                _dateStringInUi = dateToValidate;
            }

            return true;
        }

        /// <summary>
        /// Both bounds are inclusive and compare the full SelectedDate, time included, so a value
        /// equal to MinDate or MaxDate passes. The failed bound is shown in the canonical format.
        /// </summary>
        private bool CheckDateRange()
        {
            if (SurveyItem.SurveyItemDateTime.MinDate.HasValue)
            {
                if (SelectedDate < SurveyItem.SurveyItemDateTime.MinDate.Value)
                {
                    DateTimeControlRenderer.DisplayFailedValidationMessage(RenderDateTimeFailedValidationTypes.DatePreceedsMinDate, SurveyItem.SurveyItemDateTime.MinDate.Value.ToString(_dateFormatsForValidation[0]));
                    return false;
                }
            }

            if (SurveyItem.SurveyItemDateTime.MaxDate.HasValue)
            {
                if (SelectedDate > SurveyItem.SurveyItemDateTime.MaxDate.Value)
                {
                    DateTimeControlRenderer.DisplayFailedValidationMessage(RenderDateTimeFailedValidationTypes.DateExceedsMaxDate, SurveyItem.SurveyItemDateTime.MaxDate.Value.ToString(_dateFormatsForValidation[0]));
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// True when the DatePicker format is set on a Date or a DateTime item.
        /// </summary>
        private bool DatePickerRequired()
        {
            if ((SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.Date && SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.DatePicker) ||
                (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.DateTime && SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.DatePicker))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for any Time item and for a DateTime item with the DatePicker format; this decides
        /// whether the time handler is wired up.
        /// </summary>
        private bool DateTimeRequired()
        {
            if (SurveyItem.SurveyItemDateTime.DateTimeType == (int) DateTimeType.Time ||
                (SurveyItem.SurveyItemDateTime.DateTimeType == (int) DateTimeType.DateTime &&
                 SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.DatePicker))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only an explicit false selects the 12-hour clock; a null Is24Hour counts as 24-hour.
        /// </summary>
        private bool TwentyFourHourTimeRequired()
        {
            if (SurveyItem.SurveyItemDateTime.Is24Hour.HasValue)
            {
                if (SurveyItem.SurveyItemDateTime.Is24Hour.Value)
                {
                    return true;
                }
            }

            if (!SurveyItem.SurveyItemDateTime.Is24Hour.HasValue)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the first default that fits, in a fixed order: current date, then the block
        /// matching DateFormat, then current time, then DefaultTime. Each format block returns as
        /// soon as its default fields are present, even when they fail to parse. For example,
        /// DefaultDay 31, DefaultMonth 2 and DefaultYear 2021 show nothing and skip the time
        /// fallbacks.
        /// </summary>
        private void SetToDefaultDate()
        {
            //Set the defaults

            if (SurveyItem.SurveyItemDateTime.DefaultToCurrentDate.HasValue)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultToCurrentDate.Value)
                {
                    // For a DateTime item the time part comes from SetToDefaultTime; otherwise the
                    // current moment is shown in the canonical format.
                    SelectedDate = DateTime.Now;
                    if (SurveyItem.SurveyItemDateTime.DateTimeType == (int) DateTimeType.DateTime)
                    {
                        SetToDefaultTime(true);
                    }
                    else
                    {
                        _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                        UpdateControl();
                    }
                    return;
                }
            }

            //Basic, DayMonth, MonthYear, DayOfWeek, Month, Year or Calendar
            if (SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.DayMonthYear)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultDay.HasValue &&
                    SurveyItem.SurveyItemDateTime.DefaultMonth.HasValue &&
                    SurveyItem.SurveyItemDateTime.DefaultYear.HasValue)
                {
                    // For example, day 5, month 3 and year 2021 give "5/3/2021", which parses as 5
                    // March 2021.
                    var defaultDate = string.Format("{0}/{1}/{2}", SurveyItem.SurveyItemDateTime.DefaultDay, SurveyItem.SurveyItemDateTime.DefaultMonth, SurveyItem.SurveyItemDateTime.DefaultYear);
                    DateTime startDate;
                    if (DateTime.TryParseExact(defaultDate, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out startDate))
                    {
                        SelectedDate = startDate;
                        if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.DateTime)
                        {
                            SetToDefaultTime(true);
                        }
                        else
                        {
                            _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                            UpdateControl();
                        }
                    }
                    return;
                }
            }

            if (SurveyItem.SurveyItemDateTime.DateFormat == (int) DateFormatTypes.DayMonth)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultDay.HasValue &&
                    SurveyItem.SurveyItemDateTime.DefaultMonth.HasValue)
                {
                    var defaultDate = string.Format("{0}/{1}", SurveyItem.SurveyItemDateTime.DefaultDay, SurveyItem.SurveyItemDateTime.DefaultMonth);
                    DateTime startDate;
                    if (DateTime.TryParseExact(defaultDate, "d/M", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out startDate))
                    {
                        SelectedDate = startDate;
                        if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.DateTime)
                        {
                            SetToDefaultTime(true);
                        }
                        else
                        {
                            _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                            UpdateControl();
                        }
                    }
                    return;
                }
            }

            if (SurveyItem.SurveyItemDateTime.DateFormat == (int) DateFormatTypes.MonthYear)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultMonth.HasValue &&
                    SurveyItem.SurveyItemDateTime.DefaultYear.HasValue)
                {
                    var defaultDate = string.Format("{0}/{1}", SurveyItem.SurveyItemDateTime.DefaultMonth, SurveyItem.SurveyItemDateTime.DefaultYear);
                    DateTime startDate;
                    if (DateTime.TryParseExact(defaultDate, "M/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out startDate))
                    {
                        SelectedDate = startDate;
                        _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                        UpdateControl();
                    }
                    return;
                }
            }

            if (SurveyItem.SurveyItemDateTime.DateFormat == (int) DateFormatTypes.DayOfWeek)
            {
                // Values outside 0 to 6 are ignored and fall through to the later defaults.
                if (SurveyItem.SurveyItemDateTime.DefaultDayOfWeek.HasValue && SurveyItem.SurveyItemDateTime.DefaultDayOfWeek.Value >= 0 && SurveyItem.SurveyItemDateTime.DefaultDayOfWeek.Value < 7)
                {
                    if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.DateTime)
                    {
                        SelectedDate = DateTime.Now;
                        var day = (int) SelectedDate.DayOfWeek;

                        if (day != SurveyItem.SurveyItemDateTime.DefaultDayOfWeek.Value)
                        {
                            // DayOfWeek counts Sunday as 0, so this moves within the current
                            // Sunday-to-Saturday week. On a Wednesday (3) with default 1, it goes
                            // back two days to Monday.
                            SelectedDate = SelectedDate.AddDays(SurveyItem.SurveyItemDateTime.DefaultDayOfWeek.Value - day);
                        }
                        SetToDefaultTime(true);
                    }
                    else
                    {
                        // Without a time, only the day name is shown, and SelectedDate is not set.
                        _dateStringInUi = ((DayOfWeek)SurveyItem.SurveyItemDateTime.DefaultDayOfWeek.Value).ToString();
                        UpdateControl();
                    }
                    return;
                }
            }

            if (SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.Month)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultMonth.HasValue)
                {
                    var defaultDate = string.Format("{0}", SurveyItem.SurveyItemDateTime.DefaultMonth);
                    if (defaultDate.Length == 1)
                    {
                        defaultDate = "0" + defaultDate;
                    }

                    DateTime startDate;
                    if (DateTime.TryParseExact(defaultDate, "MM", null, System.Globalization.DateTimeStyles.None, out startDate))
                    {
                        SelectedDate = startDate;
                        _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                        UpdateControl();
                    }
                    return;
                }
            }

            if (SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.Year)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultYear.HasValue)
                {
                    var defaultDate = string.Format("{0}", SurveyItem.SurveyItemDateTime.DefaultYear);

                    DateTime startDate;
                    if (DateTime.TryParseExact(defaultDate, "yyyy", null, System.Globalization.DateTimeStyles.None, out startDate))
                    {
                        SelectedDate = startDate;
                        _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                        UpdateControl();
                    }
                    return;
                }
            }

            if (SurveyItem.SurveyItemDateTime.DateFormat == (int)DateFormatTypes.DatePicker)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultDate.HasValue)
                {
                    // For a Date item, DefaultDate is used with its own time; for a DateTime item,
                    // SetToDefaultTime replaces the time.
                    SelectedDate = SurveyItem.SurveyItemDateTime.DefaultDate.Value;
                    if (SurveyItem.SurveyItemDateTime.DateTimeType == (int)DateTimeType.DateTime)
                    {
                        SetToDefaultTime(true);
                    }
                    else
                    {
                        _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                        UpdateControl();
                    }
                    return;
                }
            }

            //Default Date not calculable so default time
            if (SurveyItem.SurveyItemDateTime.DefaultToCurrentTime.HasValue)
            {
                if (SurveyItem.SurveyItemDateTime.DefaultToCurrentTime.Value)
                {
                    SetToDefaultTime(false);
                    return;
                }
            }
            
            if (SurveyItem.SurveyItemDateTime.DefaultTime.HasValue)
            {
                SetToDefaultTime(false);
            }
        }

        /// <summary>
        /// Sets the hour and minute from the current time, else from DefaultTime, else to midnight.
        /// It then merges them into SelectedDate's day and rebuilds the canonical text. When
        /// dateHasBeenSet is false, the date part is today's.
        /// </summary>
        private void SetToDefaultTime(bool dateHasBeenSet)
        {
            if (!dateHasBeenSet)
            {
                SelectedDate = DateTime.Now;
            }

            SelectedHour = 0;
            SelectedMinute = 0;

            if (SurveyItem.SurveyItemDateTime.DefaultToCurrentTime.HasValue && SurveyItem.SurveyItemDateTime.DefaultToCurrentTime.Value)
            {
                var now = DateTime.Now;
                SelectedHour = now.Hour;
                SelectedMinute = now.Minute;
            }
            else if (SurveyItem.SurveyItemDateTime.DefaultTime.HasValue)
            {
                var defaultTime = SurveyItem.SurveyItemDateTime.DefaultTime.Value;
                // The AM/PM flag is only honoured on a 12-hour item.
                if (!TwentyFourHourTimeRequired() && SurveyItem.SurveyItemDateTime.IsAM.HasValue)
                {
                    if (!SurveyItem.SurveyItemDateTime.IsAM.Value && defaultTime.Hour < 12)
                    {
                        // A PM default in 12-hour mode is shifted by twelve hours; 03:00 with IsAM
                        // false becomes 15:00. A stored time already at or past noon, such as
                        // twelve o'clock, is already PM and stays as it is.
                        defaultTime = defaultTime.AddHours(12);
                    }
                }
                
                SelectedHour = defaultTime.Hour;
                SelectedMinute = defaultTime.Minute;
            }

            DateTime newDate;
            // Same rebuild as UpdateDate, parsed with the invariant culture so the separators are
            // fixed.
            var dateToConstruct = string.Format("{0}/{1}/{2} {3}:{4}", SelectedDate.Day.ToString("00"), SelectedDate.Month.ToString("00"), SelectedDate.Year, SelectedHour.ToString("00"), SelectedMinute.ToString("00"));
            if (DateTime.TryParseExact(dateToConstruct, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out newDate))
            {
                SelectedDate = newDate;
                _dateStringInUi = SelectedDate.ToString(_dateFormatsForValidation[0]);
                UpdateControl();
            }
        }

        /// <summary>
        /// Resolved from the MvvmCross container on each access rather than held in a field.
        /// </summary>
        public IEventLog EventLog
        {
            get { return Cirrious.CrossCore.Mvx.Resolve<IEventLog>();}
        }
    }
}
