/*
 * Writes a callfile, its visits and its survey in one database transaction. Insert stores the
 * callfile first. It then soft-deletes the callfile's earlier open visits through
 * CallfileVisitData, inserts the incoming visits, and passes any survey to the injected
 * ISurveyData. Any exception rolls back the transaction and rethrows it. On success the
 * transaction commits and the summed change count is returned.
 */
using System.Linq;
using Android.Runtime;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class CallfileData : BaseData, ICallfileData
    {
        private readonly ISurveyData _SurveyData;

        public CallfileData(ISurveyData surveyData)
        {
            _SurveyData = surveyData;
        }

        public Callfile GetCallfile(int id)
        {
            return Database.Get<Callfile>(id);
        }

        public int Insert(Callfile callfile)
        {
            var totalChanges = 0;
            Database.BeginTransaction();
            try
            {
                var result = Database.InsertExisting(callfile);
                // Children are written only when the callfile insert reports a positive count;
                // with 0, the transaction commits with nothing else written and the method returns
                // 0.
                if (result > 0)
                {
                    totalChanges += result;
                    // This must run before the incoming visits are inserted, so that open visits
                    // from earlier data do not stay live next to the new ones.
                    CallfileVisitData.SetAllVisitsAsDeleted(callfile.CallfileId);

                    if (callfile.CallfileVisitCollection != null)
                    {
                        totalChanges += callfile.CallfileVisitCollection.Sum(callfileVisit => CallfileVisitData.Insert(callfileVisit));
                    }

                    if (callfile.Survey != null)
                    {
                        var surveyChanges = _SurveyData.Insert(callfile.Survey);
                        // Survey changes are added to the total only when positive, so a 0 from
                        // the survey insert leaves the count unchanged.
                        if (surveyChanges > 0)
                        {
                            totalChanges += surveyChanges;
                        }
                    }
                }
            }
            catch
            {
                // A failed write ends the transaction, so the connection is not left inside it.
                Database.Rollback();
                throw;
            }
            Database.Commit();
            return totalChanges;
        }
    }
}
