/*
 * Builds its control from a survey item controller only.
 */
namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface IMessageRenderer : IRenderedSurveyItem
    {
        void CreateControl(ISurveyItemController surveyItemController);
    }
}
