/*
 * Builds a table survey control from a table controller.
 */
namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface ITableRenderer : IRenderedSurveyItem
    {
        void CreateControl(ITableController tableController);
    }
}
