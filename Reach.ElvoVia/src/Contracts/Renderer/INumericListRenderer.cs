using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Renderer
{
    /// <summary>
    /// Builds a numeric list control, creates numeric child renderers from option sets, and adds
    /// the children into its control.
    /// </summary>
    public interface INumericListRenderer : IRenderedSurveyItem
    {
        void CreateControl(ISurveyItemController surveyItemController);
        IRenderedSurveyItem InstantiateNumericRenderer(RenderItem optionSet);
        void AddChildContentToControl(IRenderedSurveyItem renderedChildControl);
    }
}
