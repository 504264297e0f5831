/*
 * Inserts, lists and deletes the map rows that tie a survey item to a chain, outlet or outlet
 * group. SurveyData uses them to drop items at outlets that do not match.
 */
using System.Collections.Generic;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyItemMapData : BaseData
    {
        public static int Insert(SurveyItemMap surveyItemMap)
        {
            return Database.InsertExisting<SurveyItemMap>(surveyItemMap);
        }

        /// <summary>
        /// All map rows of the item are removed.
        /// </summary>
        public static void DeleteForSurveyItemId(int surveyItemId)
        {
            Database.Execute("DELETE FROM SurveyItemMap WHERE SurveyItemId=?", surveyItemId);
        }

        public static List<SurveyItemMap> GetSurveyItemMapCollection(int surveyItemId)
        {
            // Ordered by MapId, so maps of the same type sit together.
            var query = string.Format("SELECT * FROM SurveyItemMap WHERE SurveyItemId={0} ORDER BY MapId",surveyItemId);
            return Database.GetByQueryString<SurveyItemMap>(query);
        }
    }
}
