namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// status codes for work in progress tasks
	/// </summary>
	public enum ExitStatusCodes {
		/// <summary>
		/// Implicit numbering from 0; reordering the members changes any stored values.
		/// </summary>
		Pending,            // initial status for task created on device
		Completed,          // not currently in use by gc
		InProgress,         // task in progress
		Exited,             // user exited task, data is sent to sync, then task status is changed to completed
		Skipped,
		ContinueVisit
	}
}
