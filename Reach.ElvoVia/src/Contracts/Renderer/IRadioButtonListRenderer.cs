/*
 * Renders radio buttons from RenderItems; the checked option is read back by id or text and set by
 * option id.
 */
using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface IRadioButtonListRenderer : IRenderedSurveyItem
    {
        void CreateControl(ISurveyItemController radioButtonListController, IList<RenderItem> dataSource);
        int GetCheckedRadioButtonOptionId();
        string GetCheckedRadioButtonOptionText();
        void UpdateSelectedOption(int optionId);
    }
}
