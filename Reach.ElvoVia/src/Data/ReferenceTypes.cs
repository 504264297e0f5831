namespace Reach.ElvoVia.Data {

	/// <summary>
	/// Reference types as stored in device db
	/// </summary>
	public static class ReferenceTypes {
		/// <summary>
		/// These strings must match what the device db stores, so changing one breaks lookups of
		/// rows already saved.
		/// </summary>
		public const string CallfileVisit = "CALLFILEVISIT";
		public const string AccountDocument = "ACCOUNT_DOCUMENT";
		public const string SurveyItem = "SURVEYITEM";
		public const string Product = "PRODUCT";
		public const string Outlet = "OUTLET";
	}
}
