using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// CampaignVisitsViewModel
	/// </summary>
	public interface ICampaignVisitsViewModelData {

		/// <summary>
		/// Shared list of view models for campaigns with unassigned visits, settable so callers can
		/// replace it after a reload.
		/// </summary>
		IList<CampaignVisitsViewModel> CampaignsWithUnassignedVisitsViewModels { get; set; }

		/// <summary>
		/// Executes a command to get campaign and callfile details for the specified user
		/// and populates a list of view models
		/// </summary>
		IList<CampaignVisitsViewModel> GetViewModelsForUser(int userId, bool getAcceptedVisits = false, bool displayInactiveCampaignsAndCallfiles = false);
	}
}
