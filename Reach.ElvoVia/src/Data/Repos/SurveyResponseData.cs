/*
 * Reads and writes survey responses for lookup, upload, completion and deletion. Lookups by survey
 * and visit, or by visit alone, take the first undeleted match. Upload candidates are the user's
 * unsynced, undeleted responses with ExitStatusId 1, each loaded with its item responses. Deletion
 * removes item responses and their photos before the response row. Completion re-reads the stored
 * response before marking it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyResponseData : BaseData
    {
        public static SurveyResponse GetSurveyResponse(int id)
        {
			return Database.Get<SurveyResponse>(id);
        }

		public static List<SurveyResponse> GetResponsesForUpload(int userId)
		{
            var queryString = string.Format("SELECT * FROM SurveyResponse WHERE CreatedByUserId = {0} AND IsSyncedUpToWeb = 0 AND IsDeleted = 0 AND ExitStatusId = 1", userId);
			var surveyResponses = Database.GetByQueryString<SurveyResponse>(queryString);

            foreach (var surveyResponse in surveyResponses)
            {
                // Each response gets its item responses in a separate query, so the caller
                // receives full objects ready to send.
                surveyResponse.SurveyItemResponseCollection = SurveyItemResponseData.GetSurveyItemResponsesForSurveyResponse(surveyResponse.Id);
            }

            return surveyResponses;
		}
		
		public static DateTime? GetSurveyResponseVisitDate(int surveyId, int callfileVisitId)
        {
			var surveyResponse = GetSurveyResponseBySurveyAndVisit(surveyId, callfileVisitId);
			if (surveyResponse == null)
			{
				return null;
			}
			return surveyResponse.VisitDate;
        }

		public static DateTime DateForInProgressSurvey = new DateTime(2000, 1, 1);

		public static SurveyResponse GetSurveyResponseBySurveyAndVisit(int surveyId, int callfileVisitId)
		{
			var queryString = string.Format("SELECT * FROM SurveyResponse WHERE SurveyId={0} AND CallfileVisitId={1} AND IsDeleted = 0", surveyId, callfileVisitId);
			// With several undeleted matches, the first one the query returns is used, and no
			// ORDER BY fixes which one that is.
			return Database.GetByQueryString<SurveyResponse>(queryString).FirstOrDefault();
		}

        public static int Insert(SurveyResponse surveyResponse)
        {
			return Database.InsertExisting(surveyResponse);
        }

        public static int Update(SurveyResponse surveyResponse)
        {
			return Database.Save(surveyResponse);
        }

		public static int Delete(SurveyResponse surveyResponse)
		{
            // collections of child objects will not be deleted, as onDeleteCascade is not working with sqlite
            if (surveyResponse.SurveyItemResponseCollection != null)
            {
                foreach (var itemResponse in surveyResponse.SurveyItemResponseCollection)
                {
                    SurveyItemResponseData.Delete(itemResponse);
			
                    try
                    {
                        // Photos are removed per item using the response's visit id. A failure
                        // whose message is exactly "Corrupt" is swallowed so the loop goes on. Any
                        // other failure is rethrown, and item rows deleted before it stay deleted.
                        PhotoData.Delete(itemResponse.SurveyItemId, surveyResponse.CallfileVisitId);
                    }
					catch (Exception ex)
					{
						if (ex.Message != "Corrupt")
						{
							throw;
						}
					}
                }
            }

            // The response row goes last, after all of its children.
            return Database.Delete(surveyResponse);
		}

    	public static int SetSurveyAsComplete(SurveyResponse surveyResponse)
    	{
    		// The argument supplies only the survey and visit ids. The stored copy is what gets
    		// stamped and saved, so other unsaved changes on the argument are not written.
    		var existingResponse = GetSurveyResponseBySurveyAndVisit(surveyResponse.SurveyId, surveyResponse.CallfileVisitId);
            var rowsAffected = 0;

            if (existingResponse != null)
            {
				// check for additional updates to any survey responses, once exit response is set to complete (partial, declined, added in error etc)
                surveyResponse = existingResponse;
				surveyResponse.UpdatedDateTime = DateTime.Now;
				surveyResponse.VisitTimeOut = DateTime.Now;
				surveyResponse.ExitStatusId = (int)ExitStatusCodes.Completed;

				rowsAffected += Database.Save(surveyResponse);
            }

			// Returns 0 without saving anything when no undeleted response matches.
			return rowsAffected;
    	}

		public static SurveyResponse GetSurveyResponseByCallfileVisitId(int callfileVisitId)
		{
			var queryString = string.Format("SELECT * FROM SurveyResponse WHERE CallfileVisitId={0} AND IsDeleted = 0", callfileVisitId);
			return Database.GetByQueryString<SurveyResponse>(queryString).FirstOrDefault();
		}
	}
}
