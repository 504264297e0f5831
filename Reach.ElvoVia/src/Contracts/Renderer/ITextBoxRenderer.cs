/*
 * Renders a text box with a given number of lines, reads and replaces its text, and shows a
 * failed-validation reason.
 */
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface ITextBoxRenderer : IRenderedSurveyItem
    {
        void CreateControl(ISurveyItemController surveyItemController, int textBoxLines);
        string GetTextResponse();
        void DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes failedValidationReason);
        void UpdateControlText(string responseText);
    }
}
