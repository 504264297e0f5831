using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// PeriodVisitsViewModel
	/// </summary>
	public interface IPeriodVisitsViewModelData {

		/// <summary>
		/// Executes a command to get campaign, callfile and period details for the specified user
		/// and populates a list of view models
		/// </summary>
		IList<PeriodVisitsViewModel> GetViewModelsForUserAndCampaign(int userId, int campaignId, bool getAcceptedVisits, bool displayInactiveCampaignsAndCallfiles);
	}
}
