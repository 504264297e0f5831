/*
 * Reads a SurveyItemDateTime by id and inserts one; SurveyItemData.Insert uses Insert for a
 * DateTime item's settings.
 */
namespace Reach.ElvoVia.Data.Repos
{
	public class SurveyItemDateTimeData : BaseData
	{
		public static SurveyItemDateTime GetSurveyItemDateTime(int id)
		{
			return Database.Get<SurveyItemDateTime>(id);
		}

		public static int Insert(SurveyItemDateTime surveyItemDateTime)
		{
			return Database.InsertExisting<SurveyItemDateTime>(surveyItemDateTime);
		}
	}
}
