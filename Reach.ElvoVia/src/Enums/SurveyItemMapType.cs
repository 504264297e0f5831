namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Id removed for Dynamix map
	/// </summary>
	public enum SurveyItemMapType {
		/// <summary>
		/// Values are sparse to match stored ids.
		/// </summary>
		Chain = 0,
		Outlet = 1,
		OutletGroup = 4
	}
}
