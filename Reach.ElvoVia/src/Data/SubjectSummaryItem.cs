using System.Collections.Generic;
using System.Linq;

namespace Reach.ElvoVia.Data
{
    /// <summary>
    /// Tracks one subject's view of a survey: the full question list, the active list left after
    /// routing, and a stack of applied routes. Routes can only be undone in reverse order of
    /// application.
    /// </summary>
    public class SubjectSummaryItem
    {
        public SurveyItemSubject Subject { get; set; }

        private IList<SurveyItem> _Questions;
        private IList<SurveyItemResponse> _Responses;

        public SubjectSummaryItem(IList<SurveyItem> questions, IList<SurveyItemResponse> responses)
        {
            // The stack must exist before any route call; ApplyRoute, RemoveRoute and the peek
            // helpers read it without a null check.
            ActiveRouting = new Stack<SurveyItemRoute>();
            _Questions = questions;
            _Responses = responses;

            // Order Questions By Position
            _ActiveQuestions = questions.OrderBy(a => a.Position).ToList();
        }

        protected Stack<SurveyItemRoute> ActiveRouting { get; set; }
        public int LastQuestionPosition { get; set; }

        public int TotalQuestions
        {
            get
            {
                return _Questions.Count;
            }
        }

        public SurveyItemResponse GetAnswer(SurveyItem question)
        {
            // Matches on both question and subject, so Subject must be set before this is called
            // or it throws. Returns the first match when a question has several responses.
            return _Responses.FirstOrDefault(a => a.SurveyItemId == question.Id && a.SurveyItemSubjectId == Subject.Id);
        }

        private List<SurveyItem> _ActiveQuestions;

        /// <summary>
        /// Gets the number of active questions.
        /// </summary>
        /// <returns></returns>
        public int GetActiveQuestionCount()
        {
            return _ActiveQuestions.Count;
        }

        /// <summary>
        /// Removes the routed questions from the list (if any)
        /// </summary>
        /// <param name="route">Route.</param>
        public void RemoveRoutedQuestions(List<SurveyItem> questions, SurveyItemRoute route)
        {
            /* The idea of this method is to remove any questions that have been routed 
		     * over from the Active questions collection.
		     * 
		     * This means that those questions will not be rendered and won't count towards the progress bar etc.
		     */

            if (route != null)
            {
                var startQuestionId = route.SurveyItemId;
                // Single throws if the route's start question is not in the active list, for
                // example when it was already routed over.
                var startQuestion = questions.Single(q => q.SurveyItemId == startQuestionId);
                var indexOfStartQuestion = questions.IndexOf(startQuestion);

                var endQuestionId = route.NextSurveyItemId;
                // -10 marks a route to the end of the context: everything after the start question
                // is dropped.
                if (endQuestionId == -10)
                {
                    // Example: 10 active questions, start at index 3, so 10 - 4 = 6 questions at
                    // indexes 4 to 9 are removed.
                    var removeCount = questions.Count - (indexOfStartQuestion + 1);
                    questions.RemoveRange(indexOfStartQuestion + 1, removeCount);
                }
                else
                {   
                    // The end question is looked up in the full list but its index is taken in the
                    // active list, so it must still be active. Otherwise IndexOf gives -1 and the
                    // count goes negative.
                    var endQuestion = _Questions.Single(q => q.SurveyItemId == endQuestionId);
                    var indexOfEndQuestion = questions.IndexOf(endQuestion);

                    // Removes only the questions strictly between start and end. Example: start
                    // index 2 and end index 6 gives 5 - 2 = 3 removed (indexes 3 to 5). Adjacent
                    // questions give 0.
                    var removeCount = (indexOfEndQuestion - 1) - indexOfStartQuestion;
                    questions.RemoveRange(indexOfStartQuestion + 1, removeCount);
                }
            }
        }

        /// <summary>
        /// Undoes the route.
        /// </summary>
        /// <param name="route">Route.</param>
        public void UndoRoute(SurveyItemRoute route)
        {
            UndoRoute(_ActiveQuestions, route);
        }

        /// <summary>
        /// As this may be called multiple times we need to make sure the question is only put back in once.
        /// </summary>
        /// <param name="route"></param>
        public void UndoRoute(List<SurveyItem> questions, SurveyItemRoute route)
        {
            if (route != null)
            {
                try
                {
                    // Undo by route
                    var startQuestionId = route.SurveyItemId;
                    var startQuestion = questions.Single(q => q.SurveyItemId == startQuestionId);
                    // The start index comes from the full list; the insert position is taken from
                    // the active list, where an earlier route may have removed questions before
                    // the start question.
                    var indexOfStartQuestion = _Questions.IndexOf(startQuestion); // <-- indexed off main questions

                    var endQuestionId = route.NextSurveyItemId;
                    if (endQuestionId == -10)
                    {
                        // Puts back every question after the start. This assumes the active list
                        // ends at the start question, which holds when the to-end route was the
                        // last one applied.
                        var questionsToPutBack = _Questions.Skip(indexOfStartQuestion + 1).ToArray();
                        questions.AddRange(questionsToPutBack);
                    }
                    else
                    {
                        // Questions that were routed over during the UndoRoute need to be put back in
                        // Idea is to find the indexes (on _Questions) of the question marked as the FromQuestion and ToQuestion
                        // get the difference ie the number of questions routed over
                        // take that from _Questions and insert them into _ActiveQuestions collection at the FromQuestion's index + 1
                        var endQuestion = questions.Single(q => q.SurveyItemId == endQuestionId);
                        var indexOfEndQuestion = _Questions.IndexOf(endQuestion);

                        // Mirror of the removal count. Example: full-list indexes start 2 and end
                        // 6 restore the 3 questions at indexes 3 to 5.
                        var putbackCount = (indexOfEndQuestion - 1) - indexOfStartQuestion;
                        var questionsToPutBack = _Questions.Skip(indexOfStartQuestion + 1).Take(putbackCount).ToArray();

                        questions.InsertRange(questions.IndexOf(startQuestion) + 1, questionsToPutBack);
                    }
                }
                catch (System.Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a copy of the active survey item collection.
        /// </summary>
        /// <returns></returns>
        public List<SurveyItem> GetActiveQuestions()
        {
            // Returns a copy, so callers can enumerate or change it without affecting the routing
            // state.
            return _ActiveQuestions.ToList();
        }

        /// <summary>
        /// Gets the number of answered questions.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfAnsweredQuestions()
        {
            return GetAnsweredQuestions().Count;
        }

        // Code was duplicated in a few places
        public List<IGrouping<SurveyItem, KeyValuePair<SurveyItem, SurveyItemResponse>>> GetAnsweredQuestions()
        {
            // The inner join keeps only active questions, so answers to routed-over questions are
            // not counted. Only valid, undeleted responses for this subject are kept.
            return GetActiveQuestions().Join(
                _Responses,
                q => q.SurveyItemId,
                r => r.SurveyItemId,
                (q, r) => new {
                    q = q,
                    r = r
                })
                .Where(x => x.r.SurveyItemSubjectId == Subject.Id && x.r.PassedValidation && !x.r.IsDeleted)
                .Select(a => new System.Collections.Generic.KeyValuePair<SurveyItem, SurveyItemResponse>(a.q, a.r))
                .GroupBy(a => a.Key)
                .ToList();
        }

        /// <summary>
        /// Gets the unanswered mandatory questions.
        /// </summary>
        public List<SurveyItem> GetUnansweredMandatoryQuestions()
        {
            var answeredQuestions = GetAnsweredQuestions();

            // Except compares SurveyItem references, which works because both sides come from the
            // same active list instances.
            return GetActiveQuestions()
                .Where(x => x.IsMandatory).Except(answeredQuestions
                    .Select(x => x.Key))
                    .ToList();
        }

        /// <summary>
        /// Reapplies the routes.
        /// </summary>
        /// <param name="routes">Routes.</param>
        public void ReapplyRoutes(IList<SurveyItemRoute> routes)
        {
            // Rebuilds routing from scratch by walking answered questions in active order. It
            // assumes the active list was not already trimmed by earlier routes, since the stack
            // is cleared but questions are not put back.
            try
            {
                ActiveRouting.Clear();  // Remove all the old routes.

                var answers = GetAnsweredQuestions();

                SurveyItem nextQuestion = null;
                SurveyItemResponse surveyItemResponse = null;

                // The walk starts at the first answered active question, not the first question.
                // With no answers, nothing is routed.
                var firstQuestionGrouping = answers.FirstOrDefault();
                if (firstQuestionGrouping != null)
                {
                    nextQuestion = firstQuestionGrouping.Key;
                    surveyItemResponse = firstQuestionGrouping.FirstOrDefault().Value;
                }

                bool keepGoing = nextQuestion != null;
                while (keepGoing && !IsLastQuestion(nextQuestion))
                {
                    var onwardRoute = this.GetOnwardRouteForAnswer(routes, nextQuestion, surveyItemResponse);
                    if (onwardRoute != null)
                    {
                        // We have a route, so presumably there is an answer which needs to be used as to what the next question should be.
                        ApplyRoute(onwardRoute);

                        // nextQuestion has not moved yet, so this re-tests the question just
                        // routed from. After a to-end route, that question is now last, which ends
                        // the loop.
                        if (IsLastQuestion(nextQuestion)) // <-- We may have rotuted to the end of the survey, so check.
                        {
                            keepGoing = false;
                            continue;
                        }

                        var index = _ActiveQuestions.IndexOf(nextQuestion);
                        // After a route, index + 1 is the route's target because the skipped
                        // questions were removed.
                        nextQuestion = _ActiveQuestions[index + 1];

                        var nextQuestionGrouping = answers.FirstOrDefault(a => a.Key.Id == nextQuestion.Id);
                        if (nextQuestionGrouping != null)
                        {
                            surveyItemResponse = nextQuestionGrouping.FirstOrDefault().Value;
                        }
                        else
                        {
                            surveyItemResponse = null;
                        }
                        continue;  // <-- Go around again to look for the next unanswered question, whio cold well be after a route
                    }

                    // No route for this answer, or the question is unanswered, so step to the next
                    // active question in order. The loop guard keeps index + 1 in range.
                    var unansweredNextIndex = _ActiveQuestions.IndexOf(nextQuestion);
                    nextQuestion = _ActiveQuestions[unansweredNextIndex + 1];

                    var unansweredNextQuestionGrouping = answers.FirstOrDefault(a => a.Key.Id == nextQuestion.Id);
                    if (unansweredNextQuestionGrouping != null)
                    {
                        surveyItemResponse = unansweredNextQuestionGrouping.FirstOrDefault().Value;
                    }
                    else
                    {
                        surveyItemResponse = null;
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public bool IsRoutedToEndOfContext(out SurveyItemRoute route)
        {
            if (ActiveRouting.Any()) // Are there any active routes to end of context
            {
                var peek = ActiveRouting.Peek();
                // Only the top of the stack is checked, so an earlier to-end route under a later
                // one is not reported.
                if (peek.NextSurveyItemId == -10)
                {
                    route = peek;
                    return true;
                }
            }

            route = null;
            return false;
        }

        /// <summary>
        /// Get an onward route if there is one for giving an answer.
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public SurveyItemRoute GetOnwardRoute(IList<SurveyItemRoute> routes, SurveyItem question)
        {
            var answer = GetAnswer(question);
            if (answer != null)
            {
                // Routes are matched on question and chosen option, so a response without an
                // option only matches a route with no option.
                return routes.FirstOrDefault(r => r.SurveyItemId == question.Id && r.SurveyItemOptionId == answer.SurveyItemOptionId);
            }

            return null;
        }

        public SurveyItemRoute GetOnwardRouteForAnswer (IList<SurveyItemRoute> routes, SurveyItem question, SurveyItemResponse answer)
        {
            if (answer == null)
            {
                return null;
            }

            return routes.FirstOrDefault(r => r.SurveyItemId == question.Id && r.SurveyItemOptionId == answer.SurveyItemOptionId);
        }

        /// <summary>
        /// Get a backward route if there is one back to the question specified
        /// </summary>
        public SurveyItemRoute GetBackwardRoute(SurveyItem question)
        {
            if (ActiveRouting.Any())
            {
                var peek = ActiveRouting.Peek();
                // A route counts as backward only when it is the most recent one and it landed on
                // this question.
                if (peek.NextSurveyItemId == question.Id)
                {
                    return peek;
                }
            }

            return null;
        }

        public void ClearRoutingFromQuestion(SurveyItem question)
        {
            if (ActiveRouting.Count > 0)
            {
                var peek = ActiveRouting.Peek();
                // Only the most recent route can be cleared. A route further down the stack from
                // this question is left in place.
                if (peek != null && peek.SurveyItemId == question.SurveyItemId)
                {
                    ActiveRouting.Pop();        // Remove from the stack
                    UndoRoute(_ActiveQuestions, peek);     // Put back the questions that were routed over
                }
            }
        }

        public bool HasActiveMandatoryQuestions()
        {
            return _ActiveQuestions.Any(a => a.IsMandatory);
        }

        public bool HasUnansweredMandatoryQuestions()
        {
            return GetUnansweredMandatoryQuestions().Any();
        }

        public override string ToString()
        {
            return Subject.VariantText;
        }

        public void ApplyRoute(SurveyItemRoute forwardRoute)
        {
            if (ActiveRouting.Count > 0)
            {
                var peek = ActiveRouting.Peek();
                // Re-applying the top route is skipped so that its questions are not removed
                // twice. The same route below the top would still be pushed again.
                if (peek != null && peek.Id == forwardRoute.Id)
                {
                    return; // This route is already applied and is the top of the stack, so don't apply it again.
                }
            }

            ActiveRouting.Push(forwardRoute);
            RemoveRoutedQuestions(_ActiveQuestions, forwardRoute);
        }

        public void RemoveRoute(SurveyItemRoute backwardRoute)
        {
            if (ActiveRouting.Count > 0)
            {
                var peek = ActiveRouting.Peek();
                if (peek != null && peek.Id == backwardRoute.Id)
                {
                    ActiveRouting.Pop();
                    UndoRoute(backwardRoute);
                    return;
                }
            }

            // Removal is strictly last-in-first-out. Undoing a lower route would misplace
            // questions, because the insert indexes assume later routes are gone.
            throw new System.InvalidOperationException("Can only remove a route that is at the top of the active routing stack. Removing a route that isn't would require the complete tree to be reavaluated whioch isn't supported.");
        }

        public bool IsLastQuestion(SurveyItem question)
        {
            // Compares by reference against the current last active question, so a copy of the
            // item never matches. Throws if no questions are active.
            var lastQuestion = GetActiveQuestions().Last();
            if (question == lastQuestion)
            {
                return true;
            }

            return false;
        }
    }
}
