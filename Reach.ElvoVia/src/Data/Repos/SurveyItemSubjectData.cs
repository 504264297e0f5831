/*
 * Saves survey subjects and links each one to its subject set through a SurveyItemSubjectMap row,
 * then reads a set's subjects back in map Position order. Insert writes the subject first and
 * creates the map only when that write reports affected rows and no map yet joins this subject to
 * this set.
 */
using System.Collections.Generic;

namespace Reach.ElvoVia.Data.Repos
{
	public class SurveyItemSubjectData : BaseData 
	{
		public static int Insert(SurveyItemSubject subject)
		{
			int rowsAffected = Database.InsertExisting(subject);

			if (rowsAffected > 0)
			{
			    // The lookup stops a repeated insert of the same subject into the same set from
			    // adding a second map row.
			    if (Database.Find<SurveyItemSubjectMap>(b => b.SurveyItemSubjectId == subject.Id && b.SurveyItemSubjectSetId == subject.SurveyItemSubjectSetId) == null)
				{
					var map = new SurveyItemSubjectMap
						{
							Id = subject.SurveyItemSubjectSetMapId,
							SurveyItemSubjectSetId = subject.SurveyItemSubjectSetId,
							SurveyItemSubjectId = subject.Id,
							Position = subject.Position,
							EnforceDates = subject.EnforceDates,
							PeriodEndDayId = subject.PeriodEndDayId,
							PeriodEndDayValue = subject.PeriodEndDayValue,
							PeriodStartDayId = subject.PeriodStartDayId,
							PeriodStartDayValue = subject.PeriodStartDayValue,
							SurveyItemMediaId = subject.SurveyItemMediaId
						};

				    Database.InsertExisting(map);
				}
			}

			// Only the subject's own count is returned, and the map insert is not added to it.
			return rowsAffected;
		}

		public static List<SurveyItemSubject> GetSurveyItemSubjectCollection(int surveyItemSubjectSetId)
		{
			var queryString = "SELECT sis.* FROM SurveyItemSubject sis INNER JOIN SurveyItemSubjectMap sissm ON sis.Id = sissm.SurveyItemSubjectId" +
								"\r\nWHERE sissm.SurveyItemSubjectSetId = ? " +
								"\r\nORDER BY sissm.Position";

			return Database.GetByQueryString<SurveyItemSubject>(queryString, surveyItemSubjectSetId);
		}
	}
}
