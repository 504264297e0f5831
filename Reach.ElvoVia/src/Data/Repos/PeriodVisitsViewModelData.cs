/*
 * Builds one SQL query that lists, for a user, each callfile period with a count of pending
 * visits, optionally limited to one campaign. The injected IVisitsViewModelData appends its
 * display and accepted-visit conditions after the WHERE clause and before GROUP BY.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class PeriodVisitsViewModelData : BaseData, IPeriodVisitsViewModelData
    {
        private IVisitsViewModelData _VisitsViewModelData;
        public PeriodVisitsViewModelData(IVisitsViewModelData visitsViewModelData)
        {
            _VisitsViewModelData = visitsViewModelData;
        }

        public IList<PeriodVisitsViewModel> GetViewModelsForUserAndCampaign(int userId, int campaignId, bool getAcceptedVisits, bool displayInactiveCampaignsAndCallfiles)
        {
            var sql = new StringBuilder("SELECT cf.Id CallfileId, cf.PeriodName");
            // Don't count VisitPerformed records unless camp is Live and callfile InProgress
            sql.Append(string.Format(", Sum(Case When cf.CallfileStatusId = {2} AND c.CampaignStatusId = {3} AND (sr.ExitStatusId IS NULL OR sr.IsSyncedUpToWeb = 0 OR (sr.ExitStatusId <> {0} AND sr.ExitStatusId <> {1})) Then 1 Else 0 End) VisitCount", (int)ExitStatusCodes.Completed, (int)ExitStatusCodes.Skipped, (int)CallfileStatusCodes.Active, (int)CampaignStatusCodes.Active));
            sql.Append(" FROM Campaign c INNER JOIN Callfile cf ON c.Id = cf.CampaignId INNER JOIN CallfileVisit cfv ON cf.Id = cfv.CallfileId");
            sql.Append(" LEFT OUTER JOIN SurveyResponse sr ON cfv.Id = sr.CallfileVisitId AND sr.IsDeleted = 0");
            sql.Append(string.Format(" WHERE cfv.UserId = {0}", userId));
            // Passing -1 as campaignId matches every campaign. Any other value keeps only that
            // campaign's callfiles.
            sql.Append(string.Format(" AND (cf.CampaignId = {0} OR {0} = -1)", campaignId));

            _VisitsViewModelData.BuildWhereVisitsDisplayableClause(sql, displayInactiveCampaignsAndCallfiles);

            _VisitsViewModelData.BuildAcceptedVisitsQuery(sql, getAcceptedVisits, displayInactiveCampaignsAndCallfiles);

            // Grouping by callfile id gives one row per callfile, even when two callfiles share a
            // PeriodName.
            sql.Append(" GROUP BY cf.Id, cf.PeriodName");
            sql.Append(" ORDER BY cf.PeriodName");
            string queryString = sql.ToString();
            return Database.GetByQueryString<PeriodVisitsViewModel>(queryString);
        }
    }
}
