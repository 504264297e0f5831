namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Acceptance state of a visit offered to the user
	/// </summary>
	public enum VisitAcceptanceStatus {
		/// <summary>
		/// Decided states have a sign and an open offer is 0, the default.
		/// </summary>
		Declined = -1,
		AwaitingDecision = 0,
		Accepted = 1
	}
}
