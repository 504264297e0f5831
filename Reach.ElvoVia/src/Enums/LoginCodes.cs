namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Codes to define login status
	/// </summary>
	public enum LoginCodes {
		/// <summary>
		/// Negative values are failures and 0 means no connection, so only Authorised is greater
		/// than zero.
		/// </summary>
		Failed = -2,
		Unauthorised = -1,
		NoConnection = 0,
		Authorised = 1
	}
}
