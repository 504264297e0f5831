/*
 * Builds SQL text for visit lists and runs it through Database.GetByQueryString, returning
 * VisitsViewModel rows. Both public queries start from one shared select-and-join, append user,
 * callfile and campaign filters, then status, search, acceptance and incomplete-survey clauses,
 * and sort by first postcode and then visit id. Every helper clause begins with AND, so the WHERE
 * must be written before any helper runs. The helpers only append to the builder they are given.
 */
using System.Collections.Generic;
using System.Text;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Data.Repos
{
    public class VisitsViewModelData : BaseData, IVisitsViewModelData
    {
        /// <summary>
        /// Settable lists of view models; the query methods return fresh results and do not fill
        /// these.
        /// </summary>
        public IList<VisitsViewModel> AwaitingAcceptanceVisitsViewModels { get; set; }
        public IList<VisitsViewModel> UnassignedVisitsViewModels { get; set; }

        /// <summary>
        /// A callfileId or campaignId of -1 switches that filter off; with campaignId -1 the clause
        /// reads "(cf.CampaignId = -1 OR -1 = -1)", which is true for every row. Unlike the
        /// user-and-campaign overload, this one passes displayInactiveCampaignsAndCallfiles on to
        /// the status and acceptance clauses.
        /// </summary>
        public IList<VisitsViewModel> GetViewModelsForUserCallfileAndCampaign(int userId, int callfileId, int campaignId,
            string searchCriteria, bool getAcceptedVisits, bool displayInactiveCampaignsAndCallfiles)
        {
            var stringBuilder = BuildSelectAndJoinQuery();

            // The ids are ints, so they are written into the SQL unquoted.
            stringBuilder.Append(string.Format(" WHERE cfv.UserId = {0}", userId));
            stringBuilder.Append(string.Format(" AND (cfv.CallfileId = {0} OR {0} = -1)", callfileId));
            stringBuilder.Append(string.Format(" AND (cf.CampaignId = {0} OR {0} = -1)", campaignId));

            // The status clause goes first and closes all of its own parentheses, so the AND
            // clauses appended after it are not swallowed by its OR.
            BuildWhereVisitsDisplayableClause(stringBuilder, displayInactiveCampaignsAndCallfiles);
            this.BuildSearchQuery(stringBuilder, searchCriteria);
            this.BuildAcceptedVisitsQuery(stringBuilder, getAcceptedVisits, displayInactiveCampaignsAndCallfiles);
            this.BuildIncompleteVisitsClause(stringBuilder);

            // Sorting by visit id after the first postcode part gives a fixed order for visits
            // that share a postcode.
            stringBuilder.Append(" ORDER BY oa.Postcode1, cfv.Id");

            string query = stringBuilder.ToString();
            return Database.GetByQueryString<VisitsViewModel>(query);
        }

        /// <summary>
        /// Here campaignId is required, with no -1 wildcard, and inactive campaigns and callfiles
        /// are always left out because false is passed to both status-dependent clauses.
        /// </summary>
        public IList<VisitsViewModel> GetViewModelsForUserAndCampaign(int userId, int campaignId,
            string searchCriteria, bool getAcceptedVisits)
        {
            var stringBuilder = BuildSelectAndJoinQuery();

            stringBuilder.Append(string.Format(" WHERE cfv.UserId = {0}", userId));
            stringBuilder.Append(string.Format(" AND cf.CampaignId = {0}", campaignId));

            BuildWhereVisitsDisplayableClause(stringBuilder, false);
            BuildSearchQuery(stringBuilder, searchCriteria);
            BuildAcceptedVisitsQuery(stringBuilder, getAcceptedVisits, false);
            BuildIncompleteVisitsClause(stringBuilder);

            stringBuilder.Append(" ORDER BY oa.Postcode1, cfv.Id");

            string query = stringBuilder.ToString();
            return Database.GetByQueryString<VisitsViewModel>(query);
        }

        private StringBuilder BuildSelectAndJoinQuery()
        {
            // Aliases rename columns for the result rows; for example, Postcode1 comes back as
            // Postcode while Postcode2 keeps its own name.
            var stringBuilder = new StringBuilder("SELECT cfv.Id CallfileVisitId, o.Id OutletId, o.FullName OutletName, oa.UnitFloorNo, oa.BuildingName, oa.NumberAndStreet, oa.Town, oa.County, oa.Country, oa.Postcode1 Postcode, oa.Postcode2, c.FullName CampaignName, o.ChainRefExternal");
            stringBuilder.Append(", cf.CallfileStatusId, c.CampaignStatusId, cfv.StartDateTime VisitStartDateTime, o.Chain");
            // Inner joins drop any visit whose callfile, campaign, outlet or address row is
            // missing; the address is matched on the outlet's own Id.
            stringBuilder.Append(" FROM Campaign c INNER JOIN Callfile cf ON c.Id = cf.CampaignId INNER JOIN CallfileVisit cfv ON cf.Id = cfv.CallfileId INNER JOIN Outlet o ON cfv.OutletId = o.Id INNER JOIN OutletAddress oa ON o.Id = oa.Id");

            // the left outer join will get any existing surveyResponse so we can determine the current visit status
            stringBuilder.Append(" LEFT OUTER JOIN SurveyResponse sr ON cfv.Id = sr.CallfileVisitId AND sr.IsDeleted = 0");

            return stringBuilder;
        }

        /// <summary>
        /// Does nothing for null or empty text. Otherwise the text must equal the outlet id or
        /// appear inside any of the address fields or the outlet name.
        /// </summary>
        private void BuildSearchQuery(StringBuilder stringBuilder, string searchCriteria)
        {
            if (!string.IsNullOrEmpty(searchCriteria))
            {
                // Doubling single quotes keeps the text inside its SQL string literal; O'Neil
                // becomes O''Neil.
                searchCriteria = searchCriteria.Replace("'", "''");

                // Opens an OR group that is closed on the Postcode2 line, so the whole search acts
                // as one AND term.
                stringBuilder.Append(string.Format(" AND (o.Id = '{0}' OR oa.UnitFloorNo like '%{0}%' OR oa.BuildingName like '%{0}%' OR oa.NumberAndStreet like '%{0}%'", searchCriteria));
                stringBuilder.Append(string.Format(" OR oa.Town like '%{0}%' OR oa.County like '%{0}%' OR oa.Country like '%{0}%' OR o.FullName like '%{0}%'", searchCriteria));
                // Spaces are removed only for the Postcode2 match: "AB1 2CD" is searched as
                // '%AB12CD%' there, while the other fields still use "AB1 2CD".
                stringBuilder.Append(string.Format(" OR oa.Postcode2 like '%{0}%')", searchCriteria.Replace(" ", "")));
            }
        }

        /// <summary>
        /// Filters on acceptance status. With inactive items hidden, or when unaccepted visits are
        /// wanted, exactly one status is kept. Only when both flags are true does it take every
        /// accepted visit plus the awaiting ones under active or inactive callfiles and campaigns.
        /// </summary>
        public void BuildAcceptedVisitsQuery(StringBuilder stringBuilder, bool getAcceptedVisits, bool displayInactiveCampaignsAndCallfiles)
        {
            // True unless both flags are true; display false with get true keeps Accepted, and
            // display true with get false keeps AwaitingDecision.
            if ((!displayInactiveCampaignsAndCallfiles || !getAcceptedVisits))
            {
                stringBuilder.Append(getAcceptedVisits
                   ? string.Format(" AND cfv.UserAcceptedVisit = {0}", (int)VisitAcceptanceStatus.Accepted)
                   : string.Format(" AND cfv.UserAcceptedVisit = {0}", (int)VisitAcceptanceStatus.AwaitingDecision));
            }
            else
            {
                // get all accepted visits
                // or get unaccepted visits for open or closed callfiles & campaigns
                stringBuilder.Append(string.Format(" AND (cfv.UserAcceptedVisit = {0} OR (cfv.UserAcceptedVisit = {1} AND cf.CallfileStatusId in ({2}, {3}) AND c.CampaignStatusId in ({4}, {5})))",
                        (int)VisitAcceptanceStatus.Accepted, (int)VisitAcceptanceStatus.AwaitingDecision,
                        (int)CallfileStatusCodes.Active, (int)CallfileStatusCodes.Inactive,
                        (int)CampaignStatusCodes.Active, (int)CampaignStatusCodes.Inactive));
            }
        }

        /// <summary>
        /// Always excludes deleted visits and admits an active callfile under an active campaign.
        /// With the flag set, it also admits any mix of active and inactive statuses. Both branches
        /// close the parenthesis opened after IsDeleted; with the flag off it ends as "AND ((cf...
        /// AND c...))".
        /// </summary>
        public void BuildWhereVisitsDisplayableClause(StringBuilder stringBuilder, bool displayInactiveCampaignsAndCallfiles)
        {
            stringBuilder.Append(string.Format(" AND cfv.IsDeleted = 0 AND ((cf.CallfileStatusId = {0} AND c.CampaignStatusId = {1})", (int)CallfileStatusCodes.Active, (int)CampaignStatusCodes.Active));
            if (displayInactiveCampaignsAndCallfiles)
            {
                // allow visits for closed campaigns & closed callfiles
                stringBuilder.Append(string.Format(" OR (cf.CallfileStatusId in ({0}, {1}) AND c.CampaignStatusId in ({2}, {3}) ))", (int)CallfileStatusCodes.Active, (int)CallfileStatusCodes.Inactive, (int)CampaignStatusCodes.Active, (int)CampaignStatusCodes.Inactive));
            }
            else
            {
                // Closes the outer group opened above, keeping the parentheses balanced when no
                // inactive branch is added.
                stringBuilder.Append(")");
            }
        }

        /// <summary>
        /// A visit stays listed when it has no undeleted survey response (the left join leaves
        /// ExitStatusId NULL), when its response is not yet synced up, or when its exit status is
        /// neither Completed nor ContinueVisit.
        /// </summary>
        private void BuildIncompleteVisitsClause(StringBuilder stringBuilder)
        {
            // only return visits that are to be surveyed
            stringBuilder.Append(string.Format(" AND (sr.ExitStatusId IS NULL OR sr.IsSyncedUpToWeb = 0 OR (sr.ExitStatusId <> {0} AND sr.ExitStatusId <> {1}))", (int)ExitStatusCodes.Completed, (int)ExitStatusCodes.ContinueVisit));
        }
    }
}
