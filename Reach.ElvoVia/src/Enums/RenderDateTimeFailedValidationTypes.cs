namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Identifies why a date time response failed validation
	/// </summary>
	public enum RenderDateTimeFailedValidationTypes {
		/// <summary>
		/// Implicit numbering from 0, so the order of members is part of the meaning.
		/// </summary>
		MandatoryDateNotProvided,
		DateNotCorrectFormat,
		DatePreceedsMinDate,
		DateExceedsMaxDate
	}
}
