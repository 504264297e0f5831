/*
 * Builds one SQL query that lists, for a user, each campaign with a count of that user's pending
 * visits and whether the user declined it. The injected IVisitsViewModelData appends the display
 * and accepted-visit conditions to the same StringBuilder. Those two calls come after the user's
 * WHERE clause and before GROUP BY, so whatever they append lands in the filter part of the query.
 */
using System.Collections.Generic;
using System.Text;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class CampaignVisitsViewModelData : BaseData, ICampaignVisitsViewModelData
    {
        private readonly IVisitsViewModelData _VisitsViewModelData;
        public CampaignVisitsViewModelData(IVisitsViewModelData visitsViewModelData)
        {
            _VisitsViewModelData = visitsViewModelData;
        }

        public IList<CampaignVisitsViewModel> CampaignsWithUnassignedVisitsViewModels { get; set; }

        public IList<CampaignVisitsViewModel> GetViewModelsForUser(int userId, bool getAcceptedVisits, bool displayInactiveCampaignsAndCallfiles)
        {
            // A visit counts 1 only if its callfile and campaign are active and it has no live
            // response, an unsynced response, or an exit status other than Completed or Skipped.
            // For example, a synced Completed response counts 0, and the same response before sync
            // counts 1.
            var sql = new StringBuilder("SELECT c.FullName CampaignName, c.Id CampaignId, c.BriefPDF");
            // Don't count VisitPerformed records unless camp is Live and callfile InProgress
            sql.Append(string.Format(", Sum(Case When cf.CallfileStatusId = {2} AND c.CampaignStatusId = {3} AND (sr.ExitStatusId IS NULL OR sr.IsSyncedUpToWeb = 0 OR (sr.ExitStatusId <> {0} AND sr.ExitStatusId <> {1})) Then 1 Else 0 End) VisitCount", (int)ExitStatusCodes.Completed, (int)ExitStatusCodes.Skipped, (int)CallfileStatusCodes.Active, (int)CampaignStatusCodes.Active));
            // Campaigns with no action row for this user report 0 for UnassignedVisitsDeclined.
            sql.Append(", IfNull(cua.UserDeclinedCampaign, 0) UnassignedVisitsDeclined");
            sql.Append(" FROM Campaign c INNER JOIN Callfile cf on c.Id = cf.CampaignId INNER JOIN CallfileVisit cfv ON cf.Id = cfv.CallfileId");
            // Only non-deleted responses join, so a visit with only deleted responses behaves as
            // if it had none.
            sql.Append(" LEFT OUTER JOIN SurveyResponse sr ON cfv.Id = sr.CallfileVisitId AND sr.IsDeleted = 0");
            // The action join is limited to this user, so other users' decisions do not add rows
            // or change the flag.
            sql.Append(string.Format(" LEFT OUTER JOIN CampaignUserActions cua ON c.Id = cua.CampaignId AND cua.UserId = {0}", userId));
            sql.Append(string.Format(" WHERE cfv.UserId = {0}", userId));

            _VisitsViewModelData.BuildWhereVisitsDisplayableClause(sql, displayInactiveCampaignsAndCallfiles);

            _VisitsViewModelData.BuildAcceptedVisitsQuery(sql, getAcceptedVisits, displayInactiveCampaignsAndCallfiles);
            
            // Grouping includes the IfNull expression, so each campaign gives one row with its
            // decline flag.
            sql.Append(" GROUP BY c.FullName, c.Id, c.BriefPDF, IfNull(cua.UserDeclinedCampaign, 0)");
            sql.Append(" ORDER BY c.FullName");
            string queryString = sql.ToString();
            return Database.GetByQueryString<CampaignVisitsViewModel>(queryString);
        }
    }
}
