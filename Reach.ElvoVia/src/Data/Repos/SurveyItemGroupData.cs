/*
 * Reads and inserts survey item groups and finds the group that a survey item points to.
 */
namespace Reach.ElvoVia.Data.Repos
{
	public class SurveyItemGroupData : BaseData
	{
		public static SurveyItemGroup Get(int id)
		{
			return Database.Get<SurveyItemGroup>(id);
		}

		public static int Insert(SurveyItemGroup surveyItemGroup)
		{
			return Database.InsertExisting<SurveyItemGroup>(surveyItemGroup);
		}

        public static SurveyItemGroup GetSurveyItemGroupForSurveyItem(int surveyItemId)
        {
            // Joins on the item's SurveyItemGroupId and aliases SurveyItem.Id as SurveyItemId.
            // Only the first row is used, and null is returned when the item has no group or the
            // IsActive filter excludes it.
            var query = string.Format("SELECT SurveyItemGroup.Id, SurveyItem.Id AS SurveyItemId, Description FROM SurveyItemGroup INNER JOIN SurveyItem on SurveyItemGroup.Id = SurveyItem.SurveyItemGroupId WHERE SurveyItem.Id={0} AND IsActive=1", surveyItemId);
            var surveyItemGroups = Database.GetByQueryString<SurveyItemGroup>(query);

            return surveyItemGroups.Count > 0 ? surveyItemGroups[0] : null;
        }
	}
}
