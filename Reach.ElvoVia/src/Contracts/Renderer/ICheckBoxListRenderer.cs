/*
 * Renders a checkbox list from RenderItems under a controller, returns checked items, selects an
 * option by id, and reports not-applicable toggles through a bool callback.
 */
using System;
using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface ICheckBoxListRenderer : IRenderedSurveyItem
    {
        void CreateControl(ISurveyItemController checkBoxListController, IList<RenderItem> dataSource);
        Action<bool> OnNotApplicableCheckedChanged { get; set; }
        IList<RenderItem> GetCheckedOptionItems();
        void UpdateSelectedOption(int optionId);
    }
}
