using System.Collections.Generic;
using System.Text;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// VisitsViewModel
	/// </summary>
	public interface IVisitsViewModelData {

		/// <summary>
		/// Visits waiting for the user's accept or decline decision, kept settable so screens can
		/// share one list.
		/// </summary>
		IList<VisitsViewModel> AwaitingAcceptanceVisitsViewModels { get; set; }

		/// <summary>
		/// Visits not yet assigned to anyone, kept separately from those awaiting acceptance.
		/// </summary>
		IList<VisitsViewModel> UnassignedVisitsViewModels { get; set; }

		/// <summary>
		/// Executes a command to get callfile visit details for the user and callfile
		/// and populates a list of view models
		/// </summary>
		/// <returns><see cref="VisitsViewModel"/></returns>
		IList<VisitsViewModel> GetViewModelsForUserCallfileAndCampaign(int userId, int callfileId, int campaignId, string searchCriteria, bool getAcceptedVisits, bool displayInactiveCampaignsAndCallfiles);

		/// <summary>
		/// Returns a list of visit view models for a user and campaign and optionally a search criteria
		/// </summary>
		IList<VisitsViewModel> GetViewModelsForUserAndCampaign(int userId, int campaignId, string searchCriteria, bool getAcceptedVisits);

		/// <summary>
		/// Appends the accepted or not-accepted filter to a query being built in the given
		/// StringBuilder, so the call order decides where the clause lands.
		/// </summary>
		void BuildAcceptedVisitsQuery(StringBuilder stringBuilder, bool getAcceptedVisits, bool displayInactiveCampaignsAndCallfiles);

		/// <summary>
		/// Appends the where clause that hides inactive campaigns and callfiles unless
		/// displayInactiveCampaignsAndCallfiles is true.
		/// </summary>
		void BuildWhereVisitsDisplayableClause(StringBuilder stringBuilder, bool displayInactiveCampaignsAndCallfiles);
	}
}
