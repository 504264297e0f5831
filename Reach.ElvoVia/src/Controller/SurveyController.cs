/*
 * Keeps the survey being filled in during a visit in static members, and drives loading, saving
 * answers, routing, validation and photo storage for it. Setting CallfileVisitId loads the visit.
 * Whichever of it and CurrentSurvey is set last loads that survey's responses and photos for the
 * visit and recomputes the active top-level questions from routing, hiding and date rules.
 * UpdateDbResponse saves one question's answers and recomputes that list. ValidateSurveyItemGroups
 * checks mandatory answers and photos per group over the list and marks the survey complete when
 * nothing is missing. Photos are held in memory by survey item id until StorePhotos writes them
 * out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Repos;
using Reach.ElvoVia.Enums;
using Cirrious.CrossCore;

namespace Reach.ElvoVia.Controller
{
    /// <summary>
    /// Instance members talk to the views. Most state and logic is static and shared by every
    /// caller, so only one survey and one visit are current at a time.
    /// </summary>
    public class SurveyController : BaseViewController
    {
        /// <summary>
        /// Stores the injected REST API in the inherited field. Current builds the shared instance
        /// through the IoC container, which supplies this argument.
        /// </summary>
        public SurveyController(IRestApi restApi)
        {
            _RestApi = restApi;
        }

        protected override IView View
        {
            // Returns the survey view when one is set, otherwise the question group view.
            get { return SurveyView == null ? (IView)SurveyQuestionGroupView : SurveyView; }
        }

        private static SurveyController _current;
        public static SurveyController Current
        {
            get
            {
                // Created on first access through the IoC container and reused afterwards.
                if (_current == null)
                    _current = Mvx.IocConstruct<SurveyController>();
                return _current;
            }
        }

        private static Survey _survey;
        public static Survey CurrentSurvey
        {
            get { return _survey; }
            // Responses and photos need both a survey and a visit. They are only initialised here
            // when a visit is already loaded; otherwise LoadVisit does it when the visit arrives.
            set
            {
                _survey = value;
                if (CurrentVisit != null)
                {
                    InitialiseResponses();
                    InitialisePhotos();
                }
            }
        }
        public static CallfileVisit CurrentVisit { get; set; }

        private static int _currentRenderedQuestionPosition;
        public static int CurrentRenderedQuestionPosition
        {
            get { return _currentRenderedQuestionPosition; }
            // Moving to another question resets the table question and subject positions to 0, so
            // table navigation starts over for the new question.
            set
            {
                _currentRenderedQuestionPosition = value;
                CurrentTableQuestionPosition = 0;
                CurrentTableQuestionSubjectPosition = 0;
            }
        }

        public static Campaign CurrentCampaign { get; set; }

        public static int CurrentTableQuestionPosition { get; set; }

        public static int CurrentTableQuestionSubjectPosition { get; set; }
        public static bool AddedPhoto { get; set; }

        /// <summary>
        /// Photos for the current survey and visit, keyed by survey item id. One list may mix
        /// photos of several subjects, told apart by their SubjectId.
        /// </summary>
        private static Dictionary<int, List<PhotoInfo>> _surveyPhotos;
        private static Dictionary<int, List<PhotoInfo>> SurveyPhotos
        {
            // Created empty on first read, so lookups before InitialisePhotos runs see an empty
            // map.
            get { return _surveyPhotos ?? (_surveyPhotos = new Dictionary<int, List<PhotoInfo>>()); }
            set { _surveyPhotos = value; }
        }

        private static int _callfileVisitId;

        public static int CallfileVisitId
        {
            get
            {
                return _callfileVisitId;
            }
            set
            {
                // The id is stored before LoadVisit runs, because LoadVisit reads the visit
                // through this property and not through its parameter.
                _callfileVisitId = value;
                LoadVisit(_callfileVisitId);
            }
        }

        private static void LoadVisit(int visitId)
        {
            // The CurrentVisit setter is a plain auto-property, so assigning it here does not
            // trigger initialisation. The check below does that step.
            CurrentVisit = CallfileVisitData.GetCallfileVisit(CallfileVisitId);
            if (CurrentSurvey != null)
            {
                InitialiseResponses();
                InitialisePhotos();
            }
        }

        public ISurveyView SurveyView { get; set; }

        public ISurveyQuestionGroupView SurveyQuestionGroupView { get; set; }

        public static string ErrorMessageGeneric { get; set; }
        public static string ErrorMessageSpecific { get; set; }
        public static List<SurveyItem> CurrentGroupSurveyItemCollection { get; set; }
        /// <summary>
        /// Counts only top-level questions in the current group, because child rows of table
        /// questions carry a parent id. Example: one table with three child items plus two plain
        /// questions counts 3.
        /// </summary>
        public static int TotalNumberOfSurveyQuestionsInGroup()
        {
            return CurrentGroupSurveyItemCollection
                .Where(a => !a.ParentSurveyItemId.HasValue)
                .Count();
        }

        public static List<SurveyItemResponse> CurrentResponses { get; set; }

        public static List<SurveyItemResponse> VisibleResponses
        {
            // Computed afresh on each read. It drops responses whose question is routed out or
            // hidden, but keeps table answers that are still active for their own subject.
            get
            {
                var routedOrHiddenResponses = GetRoutedOrHiddenResponses(CurrentSurvey, CurrentResponses);
                if (routedOrHiddenResponses == null || routedOrHiddenResponses.Count == 0)
                {
                    // When nothing is routed or hidden, the CurrentResponses list itself is
                    // returned rather than a copy.
                    return CurrentResponses;
                }

                return CurrentResponses.Where(r => !routedOrHiddenResponses.Contains(r)).ToList();
            }
        }

        /// <summary>
        /// Result of checking one question. The combined value lets a single question count toward
        /// both missing answers and missing photos.
        /// </summary>
        public enum ValidationResult
        {
            Ok,
            MandatoryResponseMissing,
            MandatoryPhotosMissing,
            MandatoryResponseAndPhotosMissing
        }

        /// <summary>
        /// SurveyView must be set first. The view is prepared before the current survey is rendered
        /// into it.
        /// </summary>
        public void Load()
        {
            SurveyView.LoadView();
            SurveyView.RenderSurvey(CurrentSurvey);
        }

        public void DisplayRoutingOrHidingDisabledMessage()
        {
            SurveyQuestionGroupView.DisplayRouteOrHidingPreventingGroupEnabledMessage();
        }

        /// <summary>
        /// Builds one display item per option of the question's option set, pairing the option text
        /// with the option id as a string, in stored order. It returns an empty list when the
        /// question has no option set id, the id is not positive, the survey has no option sets, or
        /// no set matches.
        /// </summary>
        public static List<RenderItem> GetItemOptionSetOptions(SurveyItem surveyItem)
        {
            var items = new List<RenderItem>();
            if (surveyItem.SurveyItemOptionSetId.HasValue)
            {
                if (surveyItem.SurveyItemOptionSetId > 0 && CurrentSurvey.SurveyItemOptionSetCollection != null && CurrentSurvey.SurveyItemOptionSetCollection.Count > 0)
                {
                    var choices = CurrentSurvey.SurveyItemOptionSetCollection.Find(os => surveyItem.SurveyItemOptionSetId == os.SurveyItemOptionSetId);
                    if (choices != null)
                    {
                        for (var i = 0; i < choices.SurveyItemOptionCollection.Count; i++)
                        {
                            var option = choices.SurveyItemOptionCollection[i];
                            items.Add(new RenderItem(option.VariantText, option.SurveyItemOptionId.ToString()));
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Needs both CurrentSurvey and CurrentVisit. Stored responses for this survey and visit
        /// replace the in-memory ones. The active question list is then rebuilt from them and the
        /// visit's date.
        /// </summary>
        public static void InitialiseResponses()
        {
            CurrentResponses = SurveyItemResponseData.GetSurveyItemResponsesForSurvey(CurrentSurvey.SurveyId, CurrentVisit.CallfileVisitId);
            CurrentSurvey.SurveyItemExcludingChildItemsAfterValidationCollection = GetActiveSurveyItemsAfterRoutingAndOtherValidations(CurrentSurvey, CurrentResponses, CurrentVisit.VisitDate);
        }

        public static void InitialisePhotos()
        {
            // Replaces the whole in-memory photo map with the stored photos for this survey and
            // visit, so unsaved photo changes are dropped.
            SurveyPhotos = PhotoData.GetSurveyPhotos(CurrentSurvey, CallfileVisitId);
        }

        /// <summary>
        /// Returns the visit date of the stored survey response for this survey and visit. When
        /// none exists, it creates an in-progress response dated today, with the current time as
        /// time-in, the in-progress placeholder as time-out, and the current responses attached.
        /// </summary>
        public DateTime InitDbResponse()
        {
            var surveyResponseVisitDate = SurveyResponseData.GetSurveyResponseVisitDate(CurrentSurvey.SurveyId, CurrentVisit.CallfileVisitId);
            if (!surveyResponseVisitDate.HasValue)
            {
                surveyResponseVisitDate = DateTime.Today;
                SurveyResponseData.Insert(new SurveyResponse
                {
                    SurveyId = CurrentSurvey.SurveyId,
                    CallfileVisitId = CurrentVisit.CallfileVisitId,
                    CreatedByUserId = CurrentVisit.UserId,
                    CreatedDateTime = DateTime.Now,
                    UpdatedDateTime = DateTime.Now,
                    SurveySplitType = (int)SurveySplitType.None,
                    VisitDate = surveyResponseVisitDate.Value,
                    VisitTimeIn = DateTime.Now,
                    VisitTimeOut = SurveyResponseData.DateForInProgressSurvey,
                    ExitStatusId = (int)ExitStatusCodes.InProgress,
                    LoginAuditId = 0,
                    IsDeleted = false,
                    UserHostName = string.Empty,
                    UserLogonIdentity = string.Empty,
                    SurveyItemResponseCollection = CurrentResponses,
                });
            }
            return surveyResponseVisitDate.Value;
        }

        /// <summary>
        /// The subject id must match exactly, so null matches only responses without a subject.
        /// </summary>
        public void UpdateDbResponse(int surveyItemId, int? subjectId, bool passedValidation)
        {
            IEnumerable<SurveyItemResponse> surveyItemResponsesForSurveyItem = CurrentResponses.Where(r => (r.SurveyItemId == surveyItemId && r.SurveyItemSubjectId == subjectId));
            // Nothing is written when there is no in-memory response for this question and
            // subject, or no stored survey response yet; InitDbResponse is the method that creates
            // that record.
            if (surveyItemResponsesForSurveyItem.Any())
            {
                var surveyResponse = SurveyResponseData.GetSurveyResponseBySurveyAndVisit(CurrentSurvey.SurveyId, CurrentVisit.CallfileVisitId);
                if (surveyResponse != null)
                {
                    SurveyItemResponseData.UpdateResponses(surveyItemResponsesForSurveyItem, surveyResponse.SurveyResponseId, surveyItemId, passedValidation, subjectId);
                }
            }

            // The active list is recomputed even when nothing was saved, so routing and hiding
            // always reflect the in-memory answers.
            CurrentSurvey.SurveyItemExcludingChildItemsAfterValidationCollection = GetActiveSurveyItemsAfterRoutingAndOtherValidations(CurrentSurvey, CurrentResponses, CurrentVisit.VisitDate);
        }

        /// <summary>
        /// Checks each active top-level question of each group and counts missing answers and
        /// missing photos per group description. Questions with child items are checked as tables,
        /// the others one by one. Returns true only when no question in any group fails.
        /// </summary>
        public static bool ValidateSurveyItemGroups(IList<SurveyQuestionGroupsViewModel> groups, 
            out Dictionary<string, int> invalidResponses, 
            out Dictionary<string, int> missingPhotos)
        {
            var pass = true;
            invalidResponses = new Dictionary<string, int>();
            missingPhotos = new Dictionary<string, int>();

            foreach (var group in groups)
            {
                // Each group gets an entry, so groups without problems report 0.
                invalidResponses[group.Description] = 0;
                missingPhotos[group.Description] = 0;
                var groupId = group.SurveyItemGroupId;
                // Group id -1 gathers the questions that belong to no group.
                foreach(var surveyItem in CurrentSurvey
                    .SurveyItemExcludingChildItemsAfterValidationCollection
                    .Where(si => si.SurveyItemGroupId == groupId || si.SurveyItemGroupId == null && groupId == -1))
                {
                    var childQuestions = CurrentSurvey.SurveyItemCollection
                        .Where(a => a.ParentSurveyItemId == surveyItem.Id)
                        .OrderBy(a => a.Position)
                        .ToList();

                    ValidationResult validResponse = childQuestions.Any() 
                        ? ValidateTableQuestion(surveyItem, SurveyController.CurrentResponses, childQuestions)
                        : ValidateSurveyItem(surveyItem, SurveyController.CurrentResponses);

                    // Ok needs no action. Every other result marks both the group and the whole
                    // check as failed. FailedValidation is only set to true here and is never
                    // reset.
                    switch(validResponse)
                    {
                        case ValidationResult.MandatoryPhotosMissing:
                            missingPhotos[group.Description] += 1;
                            pass = false;
                            group.FailedValidation = true;
                            break;
                        case ValidationResult.MandatoryResponseMissing:
                            invalidResponses[group.Description] += 1;
                            pass = false;
                            group.FailedValidation = true;
                            break;
                        case ValidationResult.MandatoryResponseAndPhotosMissing:
                            invalidResponses[group.Description] += 1;
                            missingPhotos[group.Description] += 1;
                            pass = false;
                            group.FailedValidation = true;
                            break;
                    }
                }
            }

            if (pass)
            {
                // Only a fully passing check marks the survey complete, turns on the completed
                // visits prompt for the current user and saves that user.
                SurveyController.SetSurveyComplete(CurrentSurvey.SurveyId, CurrentVisit.CallfileVisitId, SurveyController.CurrentResponses);
                SurveyController.Current.Application.CurrentUser.DisplayCompletedVisitsPrompt = true;
                SurveyController.Current.UserData.Update(SurveyController.Current.Application.CurrentUser);
            }
            return pass;
        }


        /// <summary>
        /// Checks a table question one subject at a time. For each subject in the question's
        /// subject set, routes are applied to the child questions and answers, and the first
        /// subject with an unanswered mandatory question fails the table. Returns Ok when there are
        /// no child questions, no subject sets, or no matching set, and never reports missing
        /// photos.
        /// </summary>
        public static SurveyController.ValidationResult ValidateTableQuestion(SurveyItem surveyItem, List<SurveyItemResponse> answers, List<SurveyItem> questions)
        {
            if(!questions.Any())
            {
                return SurveyController.ValidationResult.Ok;
            }


            var surveyItemSubjectSetCollection = CurrentSurvey.SurveyItemSubjectSetCollection;
            
            if (surveyItemSubjectSetCollection == null)
            {
                
                return SurveyController.ValidationResult.Ok;
            }
            // Subject sets are matched by Id against the question's subject set id.
            var subjectSet = surveyItemSubjectSetCollection.FirstOrDefault(s => s.Id == surveyItem.SurveyItemSubjectSetId);
            if (subjectSet != null && subjectSet.SurveyItemSubjectCollection != null)
            {
                foreach (var surveyItemSubject in subjectSet.SurveyItemSubjectCollection)
                {
                    var subjectSummaryItem = new SubjectSummaryItem(questions, answers) { Subject = surveyItemSubject };
                    subjectSummaryItem.ReapplyRoutes(CurrentSurvey.SurveyItemRouteCollection);
                    if (subjectSummaryItem.HasUnansweredMandatoryQuestions())
                    {
                        return ValidationResult.MandatoryResponseMissing;
                    }
                }
            }
            return ValidationResult.Ok;
        }

        /// <summary>
        /// Mandatory questions other than checkboxes need at least one response for the item that
        /// passed validation. Photos are counted over every subject of the item. Example: a
        /// mandatory question with no valid answer that needs 2 photos but has 1 yields
        /// MandatoryResponseAndPhotosMissing.
        /// </summary>
        public static ValidationResult ValidateSurveyItem(SurveyItem surveyItem, List<SurveyItemResponse> responses)
        {
            var returnVal = ValidationResult.Ok;
            if (surveyItem.IsMandatory && surveyItem.SurveyItemTypeId != (int)SurveyItemType.CheckBox)
            {
                var response = responses.FirstOrDefault(r => r.SurveyItemId == surveyItem.SurveyItemId && r.PassedValidation);
                if (response == null)
                {
                    returnVal = ValidationResult.MandatoryResponseMissing;
                }
            }
            if (surveyItem.NumberOfPhotosMandatory > 0)
            {
                var photosCount = 0;
                if (SurveyPhotos.ContainsKey(surveyItem.SurveyItemId))
                {
                    photosCount = SurveyPhotos[surveyItem.SurveyItemId].Count;
                }

                if (photosCount < surveyItem.NumberOfPhotosMandatory)
                {
                    returnVal = returnVal == ValidationResult.Ok
                        ? ValidationResult.MandatoryPhotosMissing
                        : ValidationResult.MandatoryResponseAndPhotosMissing;
                }
            }
            return returnVal;
        }

        public static void SetSurveyComplete(int surveyId, int callfileVisitId, List<SurveyItemResponse> responses)
        {
            // Only the ids and responses are passed; the data layer marks the stored response for
            // this survey and visit as complete.
            var surveyResponse = new SurveyResponse
            {
                SurveyId = surveyId,
                CallfileVisitId = callfileVisitId,
                SurveyItemResponseCollection = responses
            };
            SurveyResponseData.SetSurveyAsComplete(surveyResponse);
        }

        protected IFileSystem GetFileSystem()
        {
            // Resolved from the container on each call.
            return Mvx.Resolve<IFileSystem>();
        }

        #region Routing

        /// <summary>
        /// questionNumber is 1-based within the current group's items. A question counts as hidden
        /// when it is absent from the active list, whether routed out, hidden by an answer or
        /// outside its dates. Child items of tables are never in that list, so they always count as
        /// hidden.
        /// </summary>
        public bool IsQuestionHidden(Survey survey, int questionNumber)
        {
            var thisSurveyItem = CurrentGroupSurveyItemCollection[questionNumber - 1];
            if (survey.SurveyItemExcludingChildItemsAfterValidationCollection.All(si => si.SurveyItemId != thisSurveyItem.SurveyItemId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts from every response whose question is not in the active top-level list, which
        /// includes every table answer. It then takes back those table answers that stay active
        /// once routing is run for their own subject inside an active table.
        /// </summary>
        public static List<SurveyItemResponse> GetRoutedOrHiddenResponses(Survey survey, List<SurveyItemResponse> responses)
        {
            var routedOrHiddenResponses = new List<SurveyItemResponse>();
            routedOrHiddenResponses.AddRange(responses.Where(r => survey.SurveyItemExcludingChildItemsAfterValidationCollection.All(si => si.SurveyItemId != r.SurveyItemId)));
            var visibleSubjectResponses = new List<SurveyItemResponse>();  
            foreach(var response in routedOrHiddenResponses)
            {
                // A response without a subject belongs to a top-level question, so it stays
                // hidden.
                if (response.SurveyItemSubjectId == null || response.SurveyItemSubjectId == 0)
                {
                    continue;
                }

                SurveyItem surveyItemForResponse = survey.SurveyItemCollection.FirstOrDefault(si => si.SurveyItemId == response.SurveyItemId);
                if(surveyItemForResponse == null)
                {
                    continue;
                }
            
                SurveyItem parentSurveyItem = survey.SurveyItemExcludingChildItemsAfterValidationCollection
                    .FirstOrDefault(si => si.SurveyItemId == surveyItemForResponse.ParentSurveyItemId);
                
                // An answer whose parent table is itself inactive stays hidden.
                if(parentSurveyItem == null)
                {
                    continue;
                }

                if(parentSurveyItem.SurveyItemSubjectSetId == null || survey.SurveyItemSubjectSetCollection == null)
                {
                    continue;
                }

                SurveyItemSubjectSet subjectSetForParentSurveyItem = survey.SurveyItemSubjectSetCollection.FirstOrDefault(s => s.Id == parentSurveyItem.SurveyItemSubjectSetId); 
                if(subjectSetForParentSurveyItem == null)
                {
                    continue;
                }

                //get the subject for this response
                SurveyItemSubject surveyItemSubjectForResponse = subjectSetForParentSurveyItem.SurveyItemSubjectCollection
                    .FirstOrDefault(sis => sis.SurveyItemSubjectId == response.SurveyItemSubjectId);
                if(surveyItemSubjectForResponse == null)
                {
                    continue;
                }

                // Routes are re-run over the table's child items using only this subject's
                // responses, so one subject's answers cannot route another subject's questions.
                SubjectSummaryItem subjectSummaryItem = new SubjectSummaryItem(survey.SurveyItemCollection.Where(i => i.ParentSurveyItemId == parentSurveyItem.Id).ToList(), responses.Where(r => r.SurveyItemSubjectId == response.SurveyItemSubjectId).ToList()){ Subject = surveyItemSubjectForResponse};
                subjectSummaryItem.ReapplyRoutes(survey.SurveyItemRouteCollection);
                      
                var activeQuestions = subjectSummaryItem.GetActiveQuestions();
                if(activeQuestions!= null && activeQuestions.Any(aq => aq.SurveyItemId == response.SurveyItemId))
                {
                    visibleSubjectResponses.Add(response);
                }                
            }
            // Except yields each remaining response once. Taken-back answers are removed and the
            // rest are returned as routed or hidden.
            return routedOrHiddenResponses.Except(visibleSubjectResponses).Distinct().ToList();
        }

        /// <summary>
        /// Route target id that stands for routing to the end of the script.
        /// </summary>
        private static int RouteToEndOfScriptValue = -10;
        /// <summary>
        /// Walks the top-level questions in position order. A question is kept when it is within
        /// its date range, not hidden by an answer to a question already kept, and not skipped by a
        /// route. A valid answer on a kept question can set a route that skips every question
        /// before the target's position. Example: an answer at position 2 routed to the item at
        /// position 5 skips 3 and 4 and keeps 5.
        /// </summary>
        public static List<SurveyItem> GetActiveSurveyItemsAfterRoutingAndOtherValidations(Survey survey, List<SurveyItemResponse> responses, DateTime? surveyVisitDate)
        {
            var validSurveyItemCollection = new List<SurveyItem>();
            var routeToPositionAfterThis = -1m; //-1 means no routing target is active
            foreach (var item in survey.SurveyItemCollection.Where(i => !i.ParentSurveyItemId.HasValue).OrderBy(i => i.Position))
            {
                var valid = true;

                // Skipped questions neither end the route nor start new ones, so their answers
                // have no effect.
                if (item.Position < routeToPositionAfterThis)
                {
                    valid = false;
                }
                else
                {
                    // Reaching the target exactly ends the skip. If no question sits at that
                    // position, later questions still pass, because only positions below the
                    // target are skipped.
                    if(item.Position == routeToPositionAfterThis)
                    {
                        routeToPositionAfterThis = -1;
                    }

                    if (!SurveyItemData.IsSurveyItemDateValid(item, surveyVisitDate))
                    {
                        valid = false;
                    }

                    if (valid) //check custom validation
                    {
                        // Hidden when a valid response to a question already kept chose the option
                        // that a hide rule links to this item. Hide rules only look back to kept
                        // questions, so a later answer cannot hide an earlier question.
                        if (responses.FirstOrDefault(r => r.PassedValidation && survey.SurveyItemHiddenCollection.Any(sih => sih.HideSurveyItemId == item.SurveyItemId && sih.SurveyItemId == r.SurveyItemId && sih.SurveyItemOptionId == r.SurveyItemOptionId && validSurveyItemCollection.Any(vsi => vsi.SurveyItemId == sih.SurveyItemId))) != null)
                        {
                            valid = false;
                        }
                    }

                    if(valid) //check routing
                    {
                        // Uses the option of the first valid response for this question. With no
                        // such response this is 0, which never routes.
                        int surveyItemOption = responses.Where(r => r.SurveyItemId == item.SurveyItemId && r.PassedValidation).Select(r => r.SurveyItemOptionId).FirstOrDefault();
                        if (surveyItemOption > 0)
                        {
                            var routingDetails = survey.SurveyItemRouteCollection.FirstOrDefault(rc => rc.SurveyItemId == item.SurveyItemId && rc.SurveyItemOptionId == surveyItemOption);
                            if (routingDetails != null)
                            {
                                // The end-of-script target is one past the highest position of any
                                // item, child items included, so no later question can reach it.
                                if (routingDetails.NextSurveyItemId == RouteToEndOfScriptValue)
                                {
                                    //routing to the end of the script skips all remaining items
                                    routeToPositionAfterThis = survey.SurveyItemCollection.Max(si => si.Position) + 1;
                                }
                                else
                                {
                                    var nextSurveyItemPosition = survey.SurveyItemCollection
                                       .Where(si => si.SurveyItemId == routingDetails.NextSurveyItemId)
                                       .Select(si => si.Position)
                                       .FirstOrDefault();
                                    // A target that is not found gives position 0, and the route
                                    // is ignored. A target at or before the current position skips
                                    // nothing further.
                                    if (nextSurveyItemPosition > 0)
                                    {
                                        routeToPositionAfterThis = nextSurveyItemPosition;
                                    }
                                }
                            }
                        }
                    }
                }

                if(valid)
                {
                    validSurveyItemCollection.Add(item);
                }
            }
            return validSurveyItemCollection;
        }

        #endregion

        #region Photos

        /// <summary>
        /// Returns a new list. With a subject id other than null or 0 it holds only that subject's
        /// photos, otherwise all photos of the question. The photo objects are the same as in the
        /// map, so changes to them are seen there.
        /// </summary>
        public static List<PhotoInfo> GetQuestionPhotos(int surveyItemId, int? subjectid)
        {
            var photos = SurveyPhotos.ContainsKey(surveyItemId) ? SurveyPhotos[surveyItemId] : new List<PhotoInfo>();
            if (subjectid.GetValueOrDefault() != 0)
                return photos.Where(a => a.SubjectId == subjectid).ToList();
            return photos.ToList();
        }

        /// <summary>
        /// Replaces one subject's photos for the question with the given list and keeps the photos
        /// of other subjects. The question's entry is created when missing.
        /// </summary>
        public static void UpdateQuestionPhotos(int surveyItemId, int? subjectid, List<PhotoInfo> thisQuestionsPhotos)
        {
            List<PhotoInfo> photos;
            if (SurveyPhotos.ContainsKey(surveyItemId))
                photos = SurveyPhotos[surveyItemId];
            else
            {
                photos = new List<PhotoInfo>();
                SurveyPhotos.Add(surveyItemId, photos);
            }

            // Only this subject's photos are removed; when subjectid is null, only photos whose
            // SubjectId is null are removed.
            photos.RemoveAll(a => a.SubjectId == subjectid);
            photos.AddRange(thisQuestionsPhotos);
        }

        /// <summary>
        /// Takes the question's photos under the same subject rules as GetQuestionPhotos. For each
        /// one whose file still exists, it stores a photo record holding the file's bytes. Photos
        /// whose file is gone are skipped.
        /// </summary>
        public void StorePhotos(int surveyItemId, int? subjectid)
        {
            var photosToSave = GetQuestionPhotos(surveyItemId, subjectid);
            var fileSystem = GetFileSystem();
            foreach (var photoInfo in photosToSave)
            {
                if (fileSystem.FileExists(photoInfo.Path))
                {
                    var fileName = Path.GetFileName(photoInfo.Path);
                    var newPhoto = PhotoHelper.CreateNewPhoto(fileName);
                    newPhoto.ImageId = photoInfo.ImageId;
                    newPhoto.NameOfFile = fileName;
                    newPhoto.CallfileVisitId = CallfileVisitId;
                    newPhoto.RefId = surveyItemId;
                    newPhoto.LocalPath = photoInfo.Path;
                    newPhoto.ProductControlMapId = 0;
                    newPhoto.SurveyItemSubjectId = photoInfo.SubjectId;
                    newPhoto.IsSignature = false;
                    using (var stream = fileSystem.OpenRead(photoInfo.Path))
                    {
                        newPhoto.Content = PhotoHelper.StreamToByteArray(stream);
                    }

                    // An Id of -1 marks a photo not yet stored, so it is inserted. The new id is
                    // written back to the same photo object held in the map, so a later call
                    // updates it instead of inserting again.
                    if (photoInfo.Id == -1)
                    {
                        PhotoData.Insert(newPhoto);
                        photoInfo.Id = newPhoto.Id;
                    }
                    else
                    {
                        newPhoto.Id = photoInfo.Id;
                        PhotoData.Update(newPhoto);
                    }
                }
            }
        }

        #endregion
    }
}
