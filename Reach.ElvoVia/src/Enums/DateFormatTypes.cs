namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Used to tell the strategy process what to do
	/// </summary>
	public enum DateFormatTypes {
		/// <summary>
		/// Chooses which date parts a date question shows or asks for.
		/// </summary>
		DayMonthYear,
		DayMonth,
		MonthYear,
		DayOfWeek,
		Month,
		Year,
		DatePicker
	}
}
