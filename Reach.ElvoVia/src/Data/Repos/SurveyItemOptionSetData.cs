/*
 * Inserts option sets with their options and loads the sets used by a list of survey items. Insert
 * clears the set's option links before SurveyItemOptionData.Insert recreates them, so the stored
 * links follow the incoming option list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyItemOptionSetData : BaseData
    {
        public static int Insert(SurveyItemOptionSet surveyItemOptionSet)
        {
            int count = 0;

            int surveyItemOptionSetChanges = Database.InsertExisting<SurveyItemOptionSet>(surveyItemOptionSet);
            if (surveyItemOptionSetChanges > 0)
            {
                count += surveyItemOptionSetChanges;

                if (surveyItemOptionSet.SurveyItemOptionCollection != null)
                {
                    // SurveyItemOptionData.Insert only adds a link when none exists, so without
                    // this step the links of options dropped from the set would remain. Only the
                    // map rows are deleted here, not the options.
                    DeleteOptionsForSet(surveyItemOptionSet.SurveyItemOptionSetId);

                    count += surveyItemOptionSet.SurveyItemOptionCollection.Sum(surveyItemOption => SurveyItemOptionData.Insert(surveyItemOption, surveyItemOptionSet.SurveyItemOptionSetId));
                }
            }

            return count;
        }

        private static void DeleteOptionsForSet(int surveyItemOptionSetId)
        {
            foreach (var map in Database.FindMany<SurveyItemOptionSetMap>(p => p.SurveyItemOptionSetId == surveyItemOptionSetId))
            {
                Database.Delete<SurveyItemOptionSetMap>(map.Id);
            }

        }

        public static List<SurveyItemOptionSet> GetSurveyItemOptionSetCollection(List<SurveyItem> surveyItemCollection)
        {
            var sb = new StringBuilder();

            // Each set comes back once, however many options or items it has, and with none.
            sb.Append(" SELECT DISTINCT SurveyItemOptionSet.Id, SurveyItemOptionSet.FullName, SurveyItemOptionSet.IsActive FROM SurveyItemOptionSet ");
            sb.Append(" INNER JOIN SurveyItem ON SurveyItem.SurveyItemOptionSetId=SurveyItemOptionSet.Id ");
            sb.Append(" WHERE SurveyItem.Id IN ");
            sb.Append(" (");


            // Get all of the ids in an array first
            sb.Append(string.Join(",", (from s in surveyItemCollection select s.SurveyItemId.ToString()).ToArray()));

            sb.Append(" )");

            return Database.GetByQueryString<SurveyItemOptionSet>(sb.ToString());
        }
    }
}
