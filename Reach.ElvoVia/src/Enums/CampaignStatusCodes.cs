namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Codes to indicate current status of the campaign
	/// </summary>
	public enum CampaignStatusCodes {
		Active = 1,
		Inactive = 2,
		/// <summary>
		/// The numbers mirror server status codes and must not be renumbered.
		/// </summary>
		Suspended = 5 // status 5 for campaign 4 uat is 'awaiting closure' so filter it
	}
}
