/*
 * Reads and writes per-user campaign action rows on the shared Database, keyed by campaign id and
 * user id.
 */
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class CampaignUserActionsData : BaseData, ICampaignUserActionsData
    {
        public IList<CampaignUserActions> CampaignsWithUnassignedVisitsUserActions { get; set; }

        public int Insert(CampaignUserActions campaignUserActions)
        {
            return Database.InsertExisting(campaignUserActions);
        }

        /// <summary>
        /// Returns the first row matching both ids, or null from FirstOrDefault when none matches.
        /// </summary>
        public CampaignUserActions GetActionsForCampaignAndUser(int campaignId, int userId)
        {
            var queryString = string.Format("SELECT * FROM CampaignUserActions Where CampaignId = {0} AND UserId = {1}", campaignId, userId);
            return Database.GetByQueryString<CampaignUserActions>(queryString).FirstOrDefault();
        }

        /// <summary>
        /// Returns every user's action row for the campaign.
        /// </summary>
        public IList<CampaignUserActions> GetActionsForCampaign(int campaignId)
        {
            var queryString = string.Format("SELECT * FROM CampaignUserActions Where CampaignId = {0}", campaignId);
            return Database.GetByQueryString<CampaignUserActions>(queryString);
        }

        public int Update(CampaignUserActions campaignUserActions)
        {
            return Database.Update(campaignUserActions);
        }
    }
}
