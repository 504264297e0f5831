/*
 * Declares data access for CampaignUserActions records, looked up per campaign or per campaign and
 * user, with insert and update each returning an int.
 */
using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
    /// <summary>
    /// CampaignUserActions
    /// </summary>
    public interface ICampaignUserActionsData
    {
        IList<CampaignUserActions> CampaignsWithUnassignedVisitsUserActions { get; set; }

        /// <summary>
        /// Returns a single record for the campaign and user pair.
        /// </summary>
        CampaignUserActions GetActionsForCampaignAndUser(int campaignId, int userId);
        IList<CampaignUserActions> GetActionsForCampaign(int campaignId);
        int Insert(CampaignUserActions campaignUserActions);
        int Update(CampaignUserActions campaignUserActions);
    }
}
