/*
 * Survey controller that steps forward or back through questions and jumps to a subject by
 * position, exposing current positions and the question and subject counts.
 */
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface ITableController : ISurveyItemController
    {
        int CurrentPosition { get; }
        int CurrentSubjectPosition { get; }
        int NumberOfQuestions { get; }
        int NumberOfSubjects { get; }
        QuestionNavigation NavigateNextQuestion();
        QuestionNavigation NavigatePreviousQuestion();
        SurveyItem CurrentQuestion();
        SubjectSummaryItem[] GetSubjects();
        void NavigateToSubject(int position);
    }
}
