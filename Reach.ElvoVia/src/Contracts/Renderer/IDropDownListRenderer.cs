/*
 * Renders a drop-down list from RenderItems, reads and sets selection by position index, and
 * exposes its dummy selection text.
 */
using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface IDropDownListRenderer : IRenderedSurveyItem
    {
        void CreateControl(ISurveyItemController dropDownListController, IList<RenderItem> dataSource);
        string GetDummySelectionText();
        int GetSelectedDropDownListIndex();
        void UpdateSelectedOption(int positionIndex);
    }
}
