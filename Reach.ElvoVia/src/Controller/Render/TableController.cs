/*
 * Drives a table-style survey item in which the same list of child questions is asked once for
 * each subject, tracking both a question position and a subject position. Each RenderControl
 * builds the table control, then picks a renderer and a type-specific child controller for the
 * current question and nests the child's control inside it. Forward navigation validates and saves
 * the child's answer, then follows per-subject routes or steps by one, moving to the next subject
 * after a subject's last question. Backward navigation undoes routes or steps back, moving to the
 * previous subject's last active question. Both positions are mirrored into static
 * SurveyController state, so a new instance resumes where the last one stopped. RenderControl must
 * run before validation or saving, because those use the child controller it creates.
 */
using System;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Reach.ElvoVia.Controller.Render
{
    public class TableController : ITableController, ISurveyItemController
    {
        private readonly SurveyItem _surveyItem;
        private readonly ITableRenderer _renderer;
        private readonly IList<SurveyItem> _tableQuestions;
        /// <summary>
        /// Zero-based index into _tableQuestions; it is mirrored in SurveyController through the
        /// CurrentPosition setter.
        /// </summary>
        private int _currentPosition;
        /// <summary>
        /// Zero-based index into _subjectSummaryItems; it is mirrored in SurveyController through
        /// the CurrentSubjectPosition setter.
        /// </summary>
        private int _currentSubjectPosition;
        /// <summary>
        /// Set only by RenderControl, so IsValidInput, UpdateResponses and saving all depend on an
        /// earlier render.
        /// </summary>
        private ISurveyItemController _currentQuestionController;
        private IRenderedSurveyItem _currentRenderedSurveyItem;
        private readonly ISurveyView _surveyView;
        private readonly IList<SurveyItemResponse> _responses;
        private readonly IList<SurveyItemRoute> _routes;
        /// <summary>
        /// Holds one summary per subject, in the order the subject set lists them.
        /// </summary>
        private IList<SubjectSummaryItem> _subjectSummaryItems;

        public TableController(ISurveyView surveyView, SurveyItemSubjectSet subjectSet, SurveyItem surveyItem, IList<SurveyItem> tableQuestions, IList<SurveyItemResponse> responses, ITableRenderer tableRenderer, IList<SurveyItemRoute> routes)
        {
            _surveyItem = surveyItem;
            _renderer = tableRenderer;
            _tableQuestions = tableQuestions;
            // Starts from the positions held in static SurveyController state, so a rebuilt
            // controller reopens the same question and subject.
            _currentPosition = SurveyController.CurrentTableQuestionPosition;
            _currentSubjectPosition = SurveyController.CurrentTableQuestionSubjectPosition;
            _surveyView = surveyView;
            _responses = responses;
            _routes = routes;

            LoadSubjects(subjectSet);
        }

        /// <summary>
        /// Creates one SubjectSummaryItem per subject, each sharing the question list and the
        /// responses, and replays the stored routes onto it so routing taken earlier is restored. A
        /// null set or a null collection leaves the list empty, and NumberOfSubjects is then 0.
        /// </summary>
        private void LoadSubjects(SurveyItemSubjectSet subjectSet)
        {
            _subjectSummaryItems = new List<SubjectSummaryItem>();
            if (subjectSet != null && subjectSet.SurveyItemSubjectCollection != null)
            {
                foreach (var subject in subjectSet.SurveyItemSubjectCollection)
                {
                    var item = new SubjectSummaryItem(_tableQuestions, _responses);
                    item.Subject = subject;

                    _subjectSummaryItems.Add(item);
                    item.ReapplyRoutes(_routes);
                }
            }
        }
        
        public int NumberOfQuestions
        {
            get {
                return _tableQuestions.Count;
            }
        }
        public int NumberOfSubjects
        {
            get
            {
                return _subjectSummaryItems.Count;
            }
        }
        public int CurrentPosition
        {
            get
            {
                return _currentPosition;
            }
            // Setting the position also writes the static copy, so later instances start from the
            // same place.
            set {
                _currentPosition = value;
                SurveyController.CurrentTableQuestionPosition = value;
            } 
        }

        public int CurrentSubjectPosition
        {
            get 
            {
                return _currentSubjectPosition;
            }
            set
            {
                _currentSubjectPosition = value;
                SurveyController.CurrentTableQuestionSubjectPosition = value;
            }
        }

        public SubjectSummaryItem CurrentSubject
        {
            // Throws if the subject position is outside the list, which includes the case where
            // there are no subjects.
            get { return _subjectSummaryItems[CurrentSubjectPosition]; }
        }

        /// <summary>
        /// Returns null when the table has no questions; otherwise it returns the question at
        /// CurrentPosition.
        /// </summary>
        public SurveyItem CurrentQuestion()
        {
            if (_tableQuestions.Any()) 
            {
                // With 3 questions, position 3 gives 3 < 4 and throws, while position 2 returns
                // the last question.
                if (_tableQuestions.Count < CurrentPosition+1)
                    throw new InvalidOperationException(string.Format("Current question position: {0} is greater than number of questions: {1}", CurrentPosition, _tableQuestions.Count));

                return _tableQuestions [CurrentPosition];
			}
            return null;
        }

        public SubjectSummaryItem[] GetSubjects()
        {
            return _subjectSummaryItems.ToArray();
        }

        public Action RefreshDisplay { get; set; }

        public SurveyItem SurveyItem
        {
            get { return _surveyItem; }
        }

        /// <summary>
        /// Returns the same renderer as TableRenderer, exposed through the general survey-item
        /// interface.
        /// </summary>
        public IRenderedSurveyItem SurveyItemControl
        {
            get { return _renderer; }
        }

        public ITableRenderer TableRenderer
        {
            get { return _renderer; }
        }

        public IRenderedSurveyItem CurrentQuestionControl
        {
            get { return _currentRenderedSurveyItem; }
        }

        public ISurveyItemController CurrentQuestionController()
        {
            return _currentQuestionController;
        }

        /// <summary>
        /// Rebuilds the table control and the child question shown inside it, replacing the
        /// previous child controller.
        /// </summary>
        public void RenderControl()
        {
            // Records this position on the subject so that NavigateToSubject can return to it
            // later.
            CurrentSubject.LastQuestionPosition = CurrentPosition;

            TableRenderer.CreateControl(this);

            var currentQuestion = CurrentQuestion();
            if (currentQuestion != null)
            {
                _currentRenderedSurveyItem = GetRendererForSurveyItem(currentQuestion);
                // The child works on SurveyController.CurrentResponses and is tied to the current
                // subject, so its answers are keyed to that subject.
                _currentQuestionController = GetSurveyItemController(currentQuestion, SurveyController.CurrentResponses, _currentRenderedSurveyItem, CurrentSubject.Subject);
                _currentQuestionController.RenderControl();
                // Nests the child's control inside the table control created above.
                SurveyItemControl.AddChildContentToControl(CurrentQuestionControl);
            }
        }
        /// <summary>
        /// Delegates to the child controller for the question currently on screen.
        /// </summary>
        public bool IsValidInput()
        {
            return _currentQuestionController.IsValidInput();
        }
        public void UpdateResponses(bool passedValidation)
        {
            _currentQuestionController.UpdateResponses(passedValidation);
        }

        /// <summary>
        /// Returns the child's verdict unchanged, after the view has been told about a rejection.
        /// </summary>
        private bool Validate() 
        {
            // validate question response - display error if required
            var validatedQuestion = IsValidInput();
            if (!validatedQuestion)
            {
                _surveyView.DisplayInvalidResponse();
            }
            return validatedQuestion;
        }

        /// <summary>
        /// Steps back within the subject while the question position is above zero; from the first
        /// question it moves to the previous subject.
        /// </summary>
        public QuestionNavigation NavigatePreviousQuestion()
        {
            if (CurrentPosition > 0)
            {
                return GoToPreviousQuestionPosition();
            }
            else
            {
                return NavigatePreviousSubject();
            }
        }
        private QuestionNavigation NavigatePreviousSubject()
        {
            if (CurrentSubjectPosition > 0)
            {
                SurveyItemRoute endOfContextRoute;
                SetSubjectPosition(CurrentSubjectPosition - 1);
                
                // If the previous subject's routing ended its run early, it reopens at the
                // question the end route starts from; if that route comes back null, the question
                // position is left as it was.
                if (CurrentSubject.IsRoutedToEndOfContext(out endOfContextRoute))
                {
                    if (endOfContextRoute != null)
                    {
                        var surveyItem = _tableQuestions.FirstOrDefault(a => a.Id == endOfContextRoute.SurveyItemId);
                        var index = _tableQuestions.IndexOf(surveyItem);
                        SetQuestionPosition(index);
                    }
                }
                else
                {
                    // Otherwise it reopens at the subject's last active question, so questions
                    // skipped by routing are not shown again.
                    var question = CurrentSubject.GetActiveQuestions().Last();
                    var index = _tableQuestions.IndexOf(question);
                    SetQuestionPosition(index);
                }

                RenderControl();
                return QuestionNavigation.Ok;
            }
            else
            {
                // On the first subject nothing is rendered, and the result tells the caller it is
                // before the table's first question.
                return QuestionNavigation.BeforeFirstQuestion;
            }
        }

        /// <summary>
        /// Returns FailedValidation without moving if the child rejects the input; otherwise it
        /// saves the answer and moves forward.
        /// </summary>
        public QuestionNavigation NavigateNextQuestion() 
        {
            try
            {
                var validation = Validate();
                if (validation == false)
                {
                    return QuestionNavigation.FailedValidation;
                }
                else
                {
                    // Saves the answer as passed, since validation succeeded just above.
                    SaveResponseForQuestion(true);
                }

                //clear route after validation as session data is required
                var question = CurrentQuestion();
                CurrentSubject.ClearRoutingFromQuestion(question);

                // if beyond last question of survey
                // - go to next extra or end section
                if (CurrentSubject.IsLastQuestion(question))
                {
                    return NavigateNextSubject();
                }
                return GoToNextQuestionPosition();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Every position change goes through these helpers and the property setters, which keeps
        /// the static SurveyController copies in step.
        /// </summary>
        private void SetQuestionPosition(int index)
        {
            CurrentPosition = index;
        }
        private void SetSubjectPosition(int index)
        {
            CurrentSubjectPosition = index;
        }
        private void IncrementQuestionPosition()
        {
            SetQuestionPosition(CurrentPosition + 1);
        }
        private void DecrementQuestionPosition()
        {
            SetQuestionPosition(CurrentPosition - 1);
        }
        private void IncrementSubjectPosition()
        {
            SetSubjectPosition(CurrentSubjectPosition + 1);
        }
        private void ResetQuestionPosition()
        {
            SetQuestionPosition(0);
        }

        /// <summary>
        /// Moves to the next subject's first question; on or past the last subject it stays put and
        /// reports the end of the table instead.
        /// </summary>
        private QuestionNavigation NavigateNextSubject()
        {
            if (CurrentSubjectPosition >= NumberOfSubjects - 1)
            {
                // Separates the exact last subject from a position beyond it; all subjects are
                // checked only on the last subject's last question.
                var isLastSubject = (CurrentSubjectPosition == NumberOfSubjects - 1);
                var isLastQuestion = CurrentSubject.IsLastQuestion(CurrentQuestion());

                if (isLastSubject && isLastQuestion)
                {
                    // Subjects are checked in order, and the first one with unanswered mandatory
                    // questions stops the table with an error message.
                    foreach (var item in _subjectSummaryItems)
                    {
                        //subject has unanswered mandatory questions
                        if (item.HasUnansweredMandatoryQuestions())
                        {
                            DisplayErrorMessage(RenderSurveyItemFailedValidationTypes.UnansweredMandatoryQuestions);
                            return QuestionNavigation.FailedValidation;
                        }
                    }
                }

                // Returned both when every subject is complete and when the check is skipped,
                // telling the caller to move past the table.
                return QuestionNavigation.AboveMaxQuestions;
            }

            // The next subject always starts at its first question.
            IncrementSubjectPosition();
            ResetQuestionPosition();
            RenderControl();

            return QuestionNavigation.Ok;
        }

        /// <summary>
        /// Switches to another subject at the question it was last rendered on; choosing the
        /// current subject does nothing.
        /// </summary>
        public void NavigateToSubject(int position)
        {
            if (CurrentSubjectPosition == position) return;

            SetSubjectPosition(position);
            SetQuestionPosition(CurrentSubject.LastQuestionPosition);

            // Redrawing is left to the callback, and nothing is redrawn if no callback is set.
            if (RefreshDisplay != null)
                RefreshDisplay();
        }

        /// <summary>
        /// Follows the current subject's onward route from this question if there is one; otherwise
        /// it steps to the next question in list order.
        /// </summary>
        private QuestionNavigation GoToNextQuestionPosition() 
        {
            var forwardRoute = CurrentSubject.GetOnwardRoute(_routes, CurrentQuestion());
            if (forwardRoute != null)
            {
                // The route is applied to the subject before the target is checked, so it is
                // recorded even when it leads out of the subject.
                CurrentSubject.ApplyRoute(forwardRoute);

                // A NextSurveyItemId of -10 leaves this subject's questions and goes to the next
                // subject.
                if (forwardRoute.NextSurveyItemId == -10)
                    return NavigateNextSubject();

                // Otherwise it jumps to the table question whose Id matches the route's target.
                var surveyItem = _tableQuestions.FirstOrDefault(a => a.Id == forwardRoute.NextSurveyItemId);
                SetQuestionPosition(_tableQuestions.IndexOf(surveyItem));
            }
            else
            {
                // Without an onward route, any routing from this question is cleared before
                // stepping forward by one.
                CurrentSubject.ClearRoutingFromQuestion(CurrentQuestion());
                IncrementQuestionPosition();
            }

            RenderControl();

            return QuestionNavigation.Ok;
        }

        private QuestionNavigation GoToPreviousQuestionPosition()
        {
            // A backward route leads back to the question it was taken from; going there and
            // removing the route lets the forward path be chosen again.
            var backwardRoute = CurrentSubject.GetBackwardRoute(CurrentQuestion());
            if (backwardRoute != null)
            {
                var surveyItem = _tableQuestions.FirstOrDefault(a => a.Id == backwardRoute.SurveyItemId);
                SetQuestionPosition(_tableQuestions.IndexOf(surveyItem));
                CurrentSubject.RemoveRoute(backwardRoute);
            }
            else
            {
                // Without a route it steps back by one in list order.
                DecrementQuestionPosition();
            }

            RenderControl();

            return QuestionNavigation.Ok;            
        }

        /// <summary>
        /// Asks the view for a renderer that matches the question's type id; any type not listed
        /// gives null.
        /// </summary>
        private IRenderedSurveyItem GetRendererForSurveyItem(SurveyItem surveyItem)
        {
            switch (surveyItem.SurveyItemTypeId) {
                case (int)SurveyItemType.CheckBox:
                    return _surveyView.InstantiateCheckBoxListRenderer();               
			    case (int)SurveyItemType.DropDownList:
				    return _surveyView.InstantiateDropDownListRenderer();
		        case (int)SurveyItemType.Message:
                    return _surveyView.InstantiateMessageRenderer();
                case (int)SurveyItemType.MultiLine:
                    return _surveyView.InstantiateMultiLineRenderer();
                case (int)SurveyItemType.Numeric:
                    return _surveyView.InstantiateNumericRenderer();
                case (int)SurveyItemType.RadioButton:
                    return _surveyView.InstantiateRadioButtonListRenderer();
                case (int)SurveyItemType.SingleLine:
                    return _surveyView.InstantiateSingleLineRenderer();
				case (int)SurveyItemType.NumericList:
					return _surveyView.InstantiateNumericListRenderer();
                case (int)SurveyItemType.DateTime:
                    return _surveyView.InstantiateDateTimeRenderer();
            }

            return null;
        }

        /// <summary>
        /// Builds the controller that matches the type, casting the renderer to the interface that
        /// type needs, so this switch and the renderer switch must list the same types. For
        /// example, a SingleLine item gets a TextBoxController, while MultiLine and Numeric items
        /// also take an ITextBoxRenderer.
        /// </summary>
        private ISurveyItemController GetSurveyItemController(Data.SurveyItem surveyItem, List<SurveyItemResponse> currentResponses, IRenderedSurveyItem renderedItem, SurveyItemSubject subject)
        {
            switch (surveyItem.SurveyItemTypeId) {
                case (int)SurveyItemType.CheckBox:
                        return new CheckBoxListController(currentResponses, surveyItem, (ICheckBoxListRenderer)renderedItem, subject);
				case (int)SurveyItemType.DropDownList:
					return new DropDownListController(currentResponses, surveyItem, (IDropDownListRenderer)renderedItem, subject);
                case (int)SurveyItemType.Message:
                    return new MessageController(currentResponses, surveyItem, (IMessageRenderer)renderedItem, subject);
                case (int)SurveyItemType.MultiLine:
                    return new MultiLineController(currentResponses, surveyItem, (ITextBoxRenderer)renderedItem, subject);
                case (int)SurveyItemType.Numeric:
                    return new NumericController(currentResponses, surveyItem, (ITextBoxRenderer)renderedItem, subject);
                case (int)SurveyItemType.RadioButton:
                    return new RadioButtonListController(currentResponses, surveyItem, (IRadioButtonListRenderer)renderedItem, subject);
                case (int)SurveyItemType.SingleLine:
                    return new TextBoxController(currentResponses, surveyItem, (ITextBoxRenderer)renderedItem, subject);
				case (int)SurveyItemType.NumericList:
					return new NumericListController(currentResponses, surveyItem, (INumericListRenderer)renderedItem, subject);
                case (int)SurveyItemType.DateTime:
                    return new DateTimeController(currentResponses, surveyItem, (IDateTimeRenderer)renderedItem, subject);
            }

            return null;
        }

        /// <summary>
        /// Gives null only when CurrentSubject is null; otherwise it gives the current subject's
        /// Id.
        /// </summary>
        public int? SubjectId {
            get {
                return CurrentSubject != null ? CurrentSubject.Subject.Id : (int?)null;
            }
        }

        public SurveyItemSubject Subject
        {
            get
            {
                return CurrentSubject.Subject;
            }
        }

        /// <summary>
        /// Updates the in-memory responses through the child, then stores photos and the database
        /// response for the question's SurveyItemId and the subject's Id.
        /// </summary>
        private void SaveResponseForQuestion(bool passedValidation)
        {
            _currentQuestionController.UpdateResponses(passedValidation);
            var surveyItemId = CurrentQuestion().SurveyItemId;
            var subjectId = CurrentSubject.Subject.Id;
            SurveyController.Current.StorePhotos(surveyItemId, subjectId);
            SurveyController.Current.UpdateDbResponse(surveyItemId, subjectId, passedValidation);
        }

        /// <summary>
        /// Takes the error text from the table renderer and stores it in static SurveyController
        /// state.
        /// </summary>
        protected void DisplayErrorMessage(RenderSurveyItemFailedValidationTypes failedValidationType)
        {
            SurveyController.ErrorMessageSpecific = SurveyItemControl.DisplaySurveyItemValidationFailure(failedValidationType);
        }
    }
}
