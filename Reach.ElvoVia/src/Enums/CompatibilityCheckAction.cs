namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Used to tell the views/viewModels what to do
	/// when checking compatibility between client and server
	/// </summary>
	public enum CompatibilityCheckAction {
		/// <summary>
		/// Starting at 1 keeps the default value 0 from meaning any action.
		/// </summary>
		Error = 1,
		ServerVersionLessThanMinVersionRequired,
		ClientVersionLessThanMinVersionRequired,
		ClientAndServerVersionsCompatible
	}
}
