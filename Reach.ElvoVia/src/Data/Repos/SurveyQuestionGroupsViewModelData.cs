using System.Collections.Generic;
using System.Linq;

namespace Reach.ElvoVia.Data.Repos
{
	public class SurveyQuestionGroupsViewModelData : BaseData
	{
		private const string UncategorisedDescription = "Uncategorised";

		/// <summary>
		/// Builds one summary row per distinct group of top-level questions, in the order the group
		/// first appears by position.
		/// </summary>
		public static IList<SurveyQuestionGroupsViewModel> GetSurveyGroupsViewModel(Survey survey, List<SurveyItemResponse> responses)
		{
			var result = new List<SurveyQuestionGroupsViewModel>();

			// Get the null or unique group IDs of the top level questions.
			var groupIds = survey.SurveyItemExcludingChildItemsAfterValidationCollection
				.Where(si => si.ParentSurveyItemId == null)  // Top level questions only for creating groups.
				.OrderBy(si => si.Position)
				.Select(si => si.SurveyItemGroupId)
				.Distinct()
				.ToList();

			foreach (var groupId in groupIds)
			{
				// Named groups take their description from the stored group row.
				if (groupId.HasValue)
				{
					// Named group i.e. it has an ID in the database and so it has a description that comes from the database.
					var modelItem = new SurveyQuestionGroupsViewModel { SurveyItemGroupId = groupId.Value };

					var surveyItemGroup = SurveyItemGroupData.Get(modelItem.SurveyItemGroupId);
					modelItem.Description = surveyItemGroup.Description;

					PopulateModelItem(modelItem, survey, responses, modelItem.SurveyItemGroupId);

					result.Add(modelItem);
				}
				else
				{
					// No specified group, thus an uncategorised question (the -1 ID is because every group needs an ID for viewing page to edit
					// the question in the group and the question may not be in a specified group).
					var modelItem = new SurveyQuestionGroupsViewModel { SurveyItemGroupId = -1, Description = UncategorisedDescription };

					PopulateModelItem(modelItem, survey, responses, null);

					result.Add(modelItem);
				}
			}

			return result;
		}

		/// <summary>
		/// A null group id picks out exactly the ungrouped questions.
		/// </summary>
		private static void PopulateModelItem(SurveyQuestionGroupsViewModel modelItem, Survey survey, List<SurveyItemResponse> responses, int? groupId)
		{
			// Get questions that are in a group with the given group id (which can be 'null').
			foreach (var surveyItem in survey.SurveyItemExcludingChildItemsAfterValidationCollection.Where(si => si.SurveyItemGroupId == groupId))
			{
				UpdateModelItem(modelItem, survey, surveyItem, responses);
			}
		}

		/// <summary>
		/// Adds one question's counts to its group and locks the group when a question it depends
		/// on lies elsewhere and is still unanswered.
		/// </summary>
		private static void UpdateModelItem(SurveyQuestionGroupsViewModel modelItem, Survey survey, SurveyItem surveyItem, List<SurveyItemResponse> responses)
		{
			// Only routes whose source question is still in the validated list can lock a group.
			foreach (var triggerRoute in survey.SurveyItemRouteCollection
														.Where(sir => sir.NextSurveyItemId == surveyItem.SurveyItemId && 
														survey.SurveyItemExcludingChildItemsAfterValidationCollection.Any(si => si.SurveyItemId == sir.SurveyItemId)))
			{
				// Disable entry if the triggering question has not been answered and is in a different group.
				if (responses.Where(r => r.PassedValidation).All(r => r.SurveyItemId != triggerRoute.SurveyItemId) && 
				    SurveyItemData.Get(triggerRoute.SurveyItemId).SurveyItemGroupId != surveyItem.SurveyItemGroupId)
				{
					modelItem.DisableEntryInGroup = true;
				}
			}

			// Hiding rules lock the group under the same conditions as routes.
			foreach (var triggerHidden in survey.SurveyItemHiddenCollection
														.Where(sih => sih.HideSurveyItemId == surveyItem.SurveyItemId && 
														survey.SurveyItemExcludingChildItemsAfterValidationCollection.Any(si => si.SurveyItemId == sih.SurveyItemId)))
			{
				// Disable entry if the hiding question has not been answered and is in a different group.
				if (responses.Where(r => r.PassedValidation).All(r => r.SurveyItemId != triggerHidden.SurveyItemId) && 
				    SurveyItemData.Get(triggerHidden.SurveyItemId).SurveyItemGroupId != surveyItem.SurveyItemGroupId)
				{
					modelItem.DisableEntryInGroup = true;
				}
			}

			// Don't include child questions in the total.
			if (surveyItem.ParentSurveyItemId == null)
			{
				modelItem.TotalQuestionsInGroup++;
				// Increment mandatory counters.
				if (surveyItem.IsMandatory)
				{
					modelItem.TotalMandatoryQuestionsInGroup++;
				}
			}

			if (surveyItem.ParentSurveyItemId == null)
			{
				// Only responses that passed validation count as answered.
				var surveyItemResponse = responses.FirstOrDefault(r => r.SurveyItemId == surveyItem.SurveyItemId && r.PassedValidation);
				modelItem.AnsweredQuestionsInGroup += surveyItemResponse != null ? 1 : 0;
				// Increment answered mandatory counters.
				if (surveyItem.IsMandatory)
				{
					modelItem.AnsweredMandatoryQuestionsInGroup += surveyItemResponse != null ? 1 : 0;
				}

				// Count unanswered child questions of subject questions that are both valid and mandatory. Only count parent subject if at least
				// one of it's child subjects has a mandatory and valid child question (after triggering of course).
				var childQuestions = survey.SurveyItemCollection.Where(i => i.ParentSurveyItemId == surveyItem.Id).ToList();
				// A parent with no answer of its own may still count through its children.
				if (surveyItemResponse == null && childQuestions.Any())
				{
					// Having any valid children counts as a valid parent.
					var hasAnyValidChildren = childQuestions.Any(child => responses.Any(r => r.SurveyItemId == child.Id && r.PassedValidation));

					var hasAnyMandatoryValidChildren = false;
					// Only look at subject questions.
					if (survey.SurveyItemSubjectSetCollection != null)
					{
						var subjectSet = survey.SurveyItemSubjectSetCollection.FirstOrDefault(s => s.Id == surveyItem.SurveyItemSubjectSetId);
						if (subjectSet != null)
						{
							// Stays true unless some subject has an unanswered mandatory question
							// after its routes are reapplied.
							var allMandatoryChildrenHaveResponseWithValidation = true;
							foreach (var subject in subjectSet.SurveyItemSubjectCollection)
							{
								var subjectSummaryItem = new SubjectSummaryItem(childQuestions, responses);
								subjectSummaryItem.Subject = subject;
								subjectSummaryItem.ReapplyRoutes(survey.SurveyItemRouteCollection);

								// Once one subject is found with active mandatory questions the
								// check stops, but unanswered mandatory questions are still
								// checked for every subject.
								if (!hasAnyMandatoryValidChildren)
								{
									hasAnyMandatoryValidChildren = subjectSummaryItem.HasActiveMandatoryQuestions();
								}

								// If only one of the children in a subject are not answered and are mandatory, then not all children have a response.
								if (subjectSummaryItem.HasUnansweredMandatoryQuestions())
								{
									allMandatoryChildrenHaveResponseWithValidation = false;
								}
							}

							// The mandatory counter is only incremented if the parent is mandatory (normally won't be) and at least one child is valid and mandatory.
							if (hasAnyMandatoryValidChildren)
							{
								// A parent already mandatory was counted above, so it is not
								// counted twice.
								if (!surveyItem.IsMandatory)
								{
									modelItem.TotalMandatoryQuestionsInGroup++;
								}
								if (allMandatoryChildrenHaveResponseWithValidation)
								{
									modelItem.AnsweredMandatoryQuestionsInGroup++;
								}
							}

							// Always increment answered counter if at least one child was answered, irrespective of whether the parent subject is mandatory. This way answered can reach total even if
							// there are no mandatory questions and thus correct coloring of group etc.
							if (hasAnyValidChildren) // Only if children are valid.
							{
								// With mandatory children present, the parent is answered only
								// when all of them are; e.g. 2 of 3 done leaves it unanswered.
								if (!hasAnyMandatoryValidChildren || allMandatoryChildrenHaveResponseWithValidation)
								{
									modelItem.AnsweredQuestionsInGroup++;
								}
							}
						}
					}
				}
			}
		}
	}
}
