/*
 * Links a survey item and optional subject to its rendered control; it renders the control,
 * validates input, and updates responses (passedValidation defaults to false), with a replaceable
 * refresh callback.
 */
using System;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface ISurveyItemController
    {
        SurveyItem SurveyItem { get; }
        int? SubjectId { get; }
        SurveyItemSubject Subject { get; }
        IRenderedSurveyItem SurveyItemControl { get; }
        Action RefreshDisplay { get; set; }

        void RenderControl();
        bool IsValidInput();
        void UpdateResponses(bool passedValidation = false);
    }
}
