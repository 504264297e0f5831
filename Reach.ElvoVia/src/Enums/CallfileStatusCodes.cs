namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Codes to indicate current status of the callfile
	/// </summary>
	public enum CallfileStatusCodes {
		/// <summary>
		/// Numbers 3 and 4 are skipped; the values must match the status codes sent by the server.
		/// </summary>
		Active = 1,
		Inactive = 2,
		Suspended = 5
	}
}
