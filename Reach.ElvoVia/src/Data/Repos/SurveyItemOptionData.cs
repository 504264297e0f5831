/*
 * Inserts options, links them to an option set and lists a set's options. Options and sets are
 * joined through SurveyItemOptionSetMap rows, which carry each option's position within the set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyItemOptionData : BaseData
    {
        public static int Insert(SurveyItemOption surveyItemOption, int surveyItemOptionSetId)
        {
            int surveyItemOptionRecords = Database.InsertExisting<SurveyItemOption>(surveyItemOption);
            if (surveyItemOptionRecords > 0)
            {
                // The link row is created only when the option insert reports a change and no map
                // for this option and set exists yet, so repeated inserts leave a single link. An
                // existing link keeps its old Position.
                var existingMap = Database.Find<SurveyItemOptionSetMap>(
                    p => p.SurveyItemOptionId == surveyItemOption.SurveyItemOptionId
                    && p.SurveyItemOptionSetId == surveyItemOptionSetId);

                if (existingMap == null)
                {
                    var surveyItemOptionSetMap = new SurveyItemOptionSetMap()
                    {
                        SurveyItemOptionId = surveyItemOption.SurveyItemOptionId,
                        SurveyItemOptionSetId = surveyItemOptionSetId,
                        Position = surveyItemOption.Position
                    };

                    Database.Save<SurveyItemOptionSetMap>(surveyItemOptionSetMap);
                }
            }

            // Only the option row count is returned; the map save is not counted.
            return surveyItemOptionRecords;
        }

        public static List<SurveyItemOption> GetSurveyItemOptionCollection(int surveyItemOptionSetId)
        {
            var sb = new StringBuilder();
            sb.Append(" SELECT sio.* FROM SurveyItemOption sio INNER JOIN SurveyItemOptionSetMap siosm ON sio.Id = siosm.SurveyItemOptionId ");
            sb.Append(string.Format(" WHERE siosm.SurveyItemOptionSetId = {0}", surveyItemOptionSetId));
            // Options come back in the link's Position order within the set.
            sb.Append(" ORDER BY siosm.Position");

            return Database.GetByQueryString<SurveyItemOption>(sb.ToString());
        }
    }
}
