/*
 * Inserts, reads and removes a survey item's routing rows through the shared Database helper.
 * Reads return one item's routes ordered by Id.
 */
using System.Collections.Generic;

namespace Reach.ElvoVia.Data.Repos
{
	public class SurveyItemRouteData : BaseData 
	{
		public static int Insert(SurveyItemRoute surveyItemRoute)
		{
            return Database.InsertExisting(surveyItemRoute);
		}

		public static List<SurveyItemRoute> GetSurveyItemRouteCollection(int surveyItemId)
		{
			string queryString = string.Format("SELECT * FROM SurveyItemRoute WHERE SurveyItemId={0} ORDER BY Id", surveyItemId);
			return Database.GetByQueryString<SurveyItemRoute>(queryString);
		}

		public static void DeleteRoutingInfoForSurveyItem(int surveyItemId)
		{
			// Matching routes are fetched first and then deleted one by one by Id, so nothing is
			// deleted when the item has no routes.
			var routesToDelete = Database.FindMany<SurveyItemRoute>(r => r.SurveyItemId == surveyItemId);
			foreach (var item in routesToDelete)
			{
				Database.Delete<SurveyItemRoute>(item.Id);
			}
		}

	}
}
