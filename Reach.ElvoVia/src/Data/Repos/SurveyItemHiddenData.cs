/*
 * Inserts, lists and deletes the hidden-item rows of a survey item.
 * SurveyItemData.SetAllItemsAsInactive calls the delete when it retires items.
 */
using System.Collections.Generic;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyItemHiddenData : BaseData
    {
        public static int Insert(SurveyItemHidden surveyItemHidden)
        {
            return Database.InsertExisting<SurveyItemHidden>(surveyItemHidden);
        }

        public static List<SurveyItemHidden> GetSurveyItemHiddenCollection(int surveyItemId)
        {
            var query = string.Format("SELECT * FROM SurveyItemHidden WHERE SurveyItemId={0} ORDER BY Id", surveyItemId);
            return Database.GetByQueryString<SurveyItemHidden>(query);
        }

        public static void DeleteHidingInfoForSurveyItem(int surveyItemId)
        {
            // Looks up the rows by SurveyItemId and then deletes them one by one by Id. Nothing
            // happens when the item has no rows.
            foreach (var hidden in Database.FindMany<SurveyItemHidden>(x => x.SurveyItemId == surveyItemId))
            {
                Database.Delete<SurveyItemHidden>(hidden.Id);
            }
        }
    }
}
