namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Identifies the type of date time value, to determine
	/// what kind of question is rendered
	/// </summary>
	public enum DateTimeType {
		/// <summary>
		/// Decides whether a question renders a date, a time or both.
		/// </summary>
		DateTime,
		Date,
		Time
	}
}
