/*
 * Static reads and writes for callfile visits on the shared Database, including the soft delete
 * that CallfileData.Insert runs before it writes new visits.
 */
using System.Collections.Generic;

using System.Text;
using Reach.ElvoVia.Enums;


namespace Reach.ElvoVia.Data.Repos
{
    public class CallfileVisitData : BaseData
    {
        public static CallfileVisit GetCallfileVisit(int id)
        {
            return Database.Get<CallfileVisit>(id);
        }

        public static int Insert(CallfileVisit callfileVisit)
        {
            return Database.InsertExisting(callfileVisit);
        }

        public static int Update(CallfileVisit callfileVisit)
        {
            return Database.Save(callfileVisit);
        }

        public static int Delete(int callfileVisitId)
        {
            return Database.Delete<CallfileVisit>(callfileVisitId);
        }

        /// <summary>
        /// Returns 0 when no visit exists with the given id.
        /// </summary>
        public static int GetCallfileIdFromVisitId(int callfileVisitId)
        {
            CallfileVisit cfv = GetCallfileVisit(callfileVisitId);
            if (cfv != null)
            {
                return cfv.CallfileId;
            }
            return 0;
        }

        public static void SetAllVisitsAsDeleted(int callfileId)
        {
            // The LEFT OUTER JOIN keeps visits that have no live response, which match through the
            // IS NULL test. For example, a visit whose live response is Completed or Skipped is
            // left alone, while one with no response, or with any other exit status, is selected.
            var sql = new StringBuilder("SELECT cfv.* FROM CallfileVisit cfv LEFT OUTER JOIN SurveyResponse sr ON cfv.Id = sr.CallfileVisitId AND sr.IsDeleted = 0");
            sql.Append(string.Format(" WHERE CallfileId = {0} AND cfv.IsDeleted = 0", callfileId));
            sql.Append(string.Format(" AND (sr.ExitStatusId IS NULL OR (sr.ExitStatusId <> {0} AND sr.ExitStatusId <> {1}))", (int)ExitStatusCodes.Completed, (int)ExitStatusCodes.Skipped));

            IList<CallfileVisit> cfvCollection = Database.GetByQueryString<CallfileVisit>(sql.ToString());
            if (cfvCollection != null)
            {
                foreach (var item in cfvCollection)
                {
                    // This is a soft delete: the row stays in place with IsDeleted set, and it is
                    // written back through Update, which calls Database.Save.
                    item.IsDeleted = true;
                    Update(item);
                }
            }
        }
    }
}
