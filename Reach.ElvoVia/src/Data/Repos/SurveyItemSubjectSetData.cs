/*
 * Saves a subject set together with its subjects, and lists the non-deleted sets that a survey's
 * items point to. Insert writes the set first. If a subject collection is present, it then clears
 * that set's map rows before inserting each subject again through SurveyItemSubjectData.
 */
using System.Collections.Generic;
using System.Linq;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyItemSubjectSetData : BaseData
    {
		public static int Insert(SurveyItemSubjectSet surveyItemSubjectSet)
    	{
			int rowsAffected = 0;

			int setRowsAffected = Database.InsertExisting(surveyItemSubjectSet);
    		// When the set write reports no rows, its subjects are left untouched and 0 is
    		// returned.
    		if (setRowsAffected > 0)
    		{
    			rowsAffected += setRowsAffected;

				if (surveyItemSubjectSet.SurveyItemSubjectCollection != null)
    			{
					DeleteSubjectsForSet(surveyItemSubjectSet.Id);
					// The total adds each subject's own count. For example, a set count of 1 and
					// three subjects that each return 1 give 4.
					rowsAffected += surveyItemSubjectSet.SurveyItemSubjectCollection.Sum(surveyItemSubject => SurveyItemSubjectData.Insert(surveyItemSubject));
    			}
    		}

    		return rowsAffected;
    	}

		private static void DeleteSubjectsForSet(int surveyItemSubjectSetId)
		{
			// Only map rows are removed here; the SurveyItemSubject rows themselves stay.
			Database.Execute("DELETE FROM " + typeof (SurveyItemSubjectMap).Name + " WHERE SurveyItemSubjectSetId = ?", surveyItemSubjectSetId);
		}

		public static List<SurveyItemSubjectSet> GetSurveyItemSubjectSets(int surveyId)
		{
			const string queryString = "SELECT SurveyItemSubjectSet.Id, SurveyItemSubjectSet.FullName, SurveyItemSubjectSet.IsDeleted " +
									   "\r\nFROM SurveyItemSubjectSet  " +
									   "\r\nINNER JOIN SurveyItem ON SurveyItem.SurveyItemSubjectSetId = SurveyItemSubjectSet.Id " +
									   "\r\nINNER JOIN Survey ON Survey.Id = SurveyItem.SurveyId " +
									   "\r\nWHERE (SurveyItemSubjectSet.IsDeleted != 1) AND (Survey.Id = ?)";

			// A set used by several items of the same survey comes back once per item, because the
			// query has no DISTINCT.
			return Database.GetByQueryString<SurveyItemSubjectSet>(queryString, surveyId);
		}
	}
}
