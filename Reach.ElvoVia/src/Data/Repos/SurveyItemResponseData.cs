/*
 * Stores the answers of a survey response for each survey item and optional subject.
 * UpdateResponses deletes the stored answers for the item and inserts the given ones under the
 * response id. When the answers passed validation, it also flags the parent SurveyResponse as not
 * synced up. One read method returns all answers for a survey and visit; the other returns the
 * validated, active answers of one response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Reach.ElvoVia.Data.Repos
{
    public class SurveyItemResponseData : BaseData
    {
        public static int Insert(SurveyItemResponse surveyItemResponse)
        {
            return Database.InsertExisting<SurveyItemResponse>(surveyItemResponse);
        }

        public static int Delete(int surveyResponseId, int surveyItemId, int? subjectId)
        {
            return Database.Execute("DELETE FROM SurveyItemResponse WHERE SurveyResponseId=? AND SurveyItemId=? AND SurveyItemSubjectId IS ? ", surveyResponseId, surveyItemId,subjectId);
        }

        /// <summary>
        /// Replaces the stored responses of a survey item with the given ones
        /// </summary>
        public static int UpdateResponses(IEnumerable<SurveyItemResponse> responses, int surveyResponseId, int surveyItemId, bool passedValidation, int? subjectId)
        {
            // Without a subject id the delete covers the answers of every subject for this item.
            // With one, it is limited to that subject.
            var command = new StringBuilder(String.Format("DELETE FROM SurveyItemResponse WHERE SurveyResponseId={0} AND SurveyItemId={1}", surveyResponseId, surveyItemId));

            if (subjectId.HasValue)
            {
                command.Append(String.Format(" AND SurveyItemSubjectId = {0}", subjectId));
            }

            Database.Execute(command.ToString());

            int count = 0;
            // A null list only deletes. The count then stays 0 and the sync flag is left
            // unchanged.
            if (responses != null)
            {
                foreach (var surveyItemResponse in responses)
                {
                    // Each response is stamped with the target SurveyResponseId before the insert,
                    // overwriting whatever it held.
                    surveyItemResponse.SurveyResponseId = surveyResponseId;
                }
                count += responses.Sum(surveyItemResponse => Insert(surveyItemResponse));

                if (passedValidation)
                {
                    var surveyResponse = SurveyResponseData.GetSurveyResponse(surveyResponseId);
                    if (surveyResponse != null)
                    {
                        // Clearing IsSyncedUpToWeb on the parent records that its answers changed
                        // since it was last synced.
                        surveyResponse.IsSyncedUpToWeb = false;
                        SurveyResponseData.Update(surveyResponse);
                    }
                }
            }

            return count;
        }

        public static List<SurveyItemResponse> GetSurveyItemResponsesForSurvey(int surveyId, int callfileVisitId)
        {
            // Skips answers whose parent response is marked deleted. Answers of every subject and
            // validation state come back.
            var query = String.Format("SELECT * FROM SurveyItemResponse WHERE SurveyResponseId IN (SELECT Id FROM SurveyResponse WHERE SurveyId={0} AND CallfileVisitId={1} AND IsDeleted = 0)", surveyId,callfileVisitId);
            return Database.GetByQueryString<SurveyItemResponse>(query);
        }

        public static List<SurveyItemResponse> GetSurveyItemResponsesForSurveyResponse(int surveyResponseId)
        {
            var query = String.Format("SELECT * FROM SurveyItemResponse WHERE SurveyResponseId = {0} AND PassedValidation = 1 AND IsActive = 1 AND IsDeleted = 0", surveyResponseId);
            return Database.GetByQueryString<SurveyItemResponse>(query);
        }

        internal static int Delete(SurveyItemResponse response)
        {
            return Database.Delete(response);
        }
    }
}
