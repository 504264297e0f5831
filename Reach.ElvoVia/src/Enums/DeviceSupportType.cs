namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Support actions the device performs on sync
	/// </summary>
	public enum DeviceSupportType {
		/// <summary>
		/// Starts at 1 so the default value 0 requests no support action.
		/// </summary>
		UploadDbAndLogsOnSync = 1,
		OverrideDbOnSync
	}
}
