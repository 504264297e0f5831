using System.ComponentModel.DataAnnotations;

namespace Reach.ElvoVia.Enums {

	/// <summary>
	/// Supported environments and their respective
	/// Urls
	/// Is a const values because it's a static table
	/// </summary>
	public enum Servers {
		/// <summary>
		/// Description holds the base url of each environment, and the ids are fixed because
		/// servers are a static table.
		/// </summary>
		[Display(Name = "Dev", Description = "https://sync-dev.example/GcSyncServiceLite")]
		Dev = 1,
		[Display(Name = "Test", Description = "https://sync-test.example/GcSyncServiceLite")]
		Test = 2,
		[Display(Name = "Uat", Description = "https://sync-uat.example/GcSyncServiceLite")]
		Uat = 3,
		[Display(Name = "Live", Description = "https://sync.example/GcSyncServiceLite")]
		Live = 4,
		/// <summary>
		/// LocalDebug uses plain http to a link-local address.
		/// </summary>
		[Display(Name = "LocalDebug", Description = "http://169.254.80.80:11001/GCSyncServiceLite")]
		LocalDebug = 5
	}

	/// <summary>
	/// Codes to represent the result of syncing data with the server
	/// </summary>
	public enum SyncCodes {
		/// <summary>
		/// Every failure is negative, NoConnection is 0, and any success is positive, so a check of
		/// greater than zero means success.
		/// </summary>
		MandatoryUpdateAvailable = -8,
		CompatibilityCheckError = -7,
		ServerVersionLessThanMinVersionRequired = -6,
		ClientVersionLessThanMinVersionRequired = -5,
		UserPostCodeInvalid = -4,
		Failed = -3,
		Cancelled = -2,
		Unauthorised = -1,
		NoConnection = 0,
		Successful = 1,
		Created = 2,
		SupportWorkCompleted = 3,
		NotInTrip = -12,
		NoData = -11,
		NoTrip = -10,
		AcceptanceWindowNotOpen = -9
	}
}
