/*
 * Drives a drop-down survey question. It loads the item's option set, puts a placeholder entry at
 * index 0, has the renderer build the list, and reselects any answer already stored for this item
 * and subject. RenderControl must run before IsValidInput or UpdateResponses, because it inserts
 * the placeholder those methods count on and records the earlier response. Validation and saving
 * both read the renderer's selected index, where 0 always means the placeholder. Saving replaces
 * this item's responses in the shared CurrentResponses list with at most one new entry.
 */
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Reach.ElvoVia.Controller.Render
{
    public class DropDownListController : BaseRenderSurveyItemController
    {
        public IDropDownListRenderer DropDownListControlRenderer { get; set; }
        /// <summary>
        /// Option set entries in display order. After RenderControl, index 0 is the placeholder
        /// with an empty Value, so list indexes line up with the renderer's selected index.
        /// </summary>
        private readonly IList<RenderItem> _dataSource;
        /// <summary>
        /// Response found for this item and subject when the control was drawn. It is kept so that
        /// an unchanged answer can keep its earlier passed state.
        /// </summary>
        private SurveyItemResponse _originalResponse;

        public DropDownListController(List<SurveyItemResponse> currentResponses,
            SurveyItem surveyItem,
            IDropDownListRenderer dropDownListControl,
            SurveyItemSubject subject) : base(subject)
        {
            CurrentResponses = currentResponses;
            SurveyItem = surveyItem;
            DropDownListControlRenderer = dropDownListControl;
            _dataSource = SurveyController.GetItemOptionSetOptions(SurveyItem);
        }

        public override IRenderedSurveyItem SurveyItemControl { get { return DropDownListControlRenderer; } }

        public override void RenderControl()
        {
            // insert dummy selection
            _dataSource.Insert(0, new RenderItem(
                DropDownListControlRenderer.GetDummySelectionText(), string.Empty));

            // create control
            DropDownListControlRenderer.CreateControl(this, _dataSource);

            // find any previous response
            _originalResponse = CurrentResponses.FirstOrDefault(r =>
                r.SurveyItemId == SurveyItem.SurveyItemId &&
                r.SurveyItemSubjectId == SubjectId);

            if (_originalResponse != null)
            {
                // load original response if there is one
                UpdateControlWithResponseText(_originalResponse.SurveyItemOptionId.ToString());
            }

            // draw photos
            RenderPhotoIcons();
        }

        public override bool IsValidInput()
        {
            // Starts valid, so a non-mandatory item passes this check whatever is selected.
            var isValid = true;

            // check for mandatory selection; the list always holds the dummy entry, so an
            // empty option set leaves just that one
            if (SurveyItem.IsMandatory && _dataSource.Count > 1)
            {
                // selected index must be greater than zero as the zero index is used for dummy text
                isValid = DropDownListControlRenderer.GetSelectedDropDownListIndex() > 0;

                if (!isValid) DisplayErrorMessage(RenderSurveyItemFailedValidationTypes.DropDownOptionNotSelected);
            }

            // base perform
            isValid &= base.IsValidInput();

            return isValid;
        }

        public override void UpdateResponses(bool passedValidation)
        {
            // clear all previous responses
            CurrentResponses.RemoveAll(r =>
                r.SurveyItemId == SurveyItem.SurveyItemId &&
                r.SurveyItemSubjectId == SubjectId);

            // get selected index
            var selectedIndex = DropDownListControlRenderer.GetSelectedDropDownListIndex();
            // Index 0 is the placeholder, so only a real option yields a response. With nothing
            // chosen, the item is left with no response at all after the removal above.
            if (selectedIndex > 0)
            {
                if (selectedIndex < _dataSource.Count)
                {
                    var selectedOption = _dataSource[selectedIndex];
                    int optionId;
                    // The option Value must parse as an integer. For example, with entries
                    // placeholder, "7" and "9" and index 2 selected, the option id is 9. A
                    // non-numeric Value saves nothing.
                    if (int.TryParse(selectedOption.Value, out optionId))
                    {
                        // if the list is validated by nature
                        if (_originalResponse != null &&
                            _originalResponse.SurveyItemOptionId == optionId &&
                            _originalResponse.PassedValidation)
                            passedValidation = true;

                        // add new response
                        CurrentResponses.Add(new SurveyItemResponse
                        {
                            SurveyItemId = SurveyItem.SurveyItemId,
                            SurveyItemOptionId = (SurveyItem.SurveyItemOptionSetId.HasValue &&
                                                  SurveyItem.SurveyItemOptionSetId != 0)
                                ? optionId
                                : 0, // no option set for this control, store 0
                            SurveyItemOptionSetMapId = 0, // not available yet (no functionality for this)
                            ResponseValue = optionId,
                            ResponseText = selectedOption.Name,
                            AttributeId = 0,
                            IsActive = true,
                            ProductControlMapId = 0,
                            ProductId = 0,
                            IsDeleted = false,
                            SurveyItemTypeId = SurveyItem.SurveyItemTypeId,
                            PassedValidation = passedValidation,
                            SurveyItemSubjectId = SubjectId
                        });
                    }
                }                
            }
        }

        protected override void UpdateControlWithResponseText(string responseText)
        {
            // Matches by Value text, so a stored option id of 9 finds the entry whose Value is
            // "9". Index 0 is skipped because it is the placeholder, and no match leaves the
            // selection unchanged.
            var selectedOption = _dataSource.FirstOrDefault(i => i.Value == responseText);
            if (selectedOption != null)
            {
                var index = _dataSource.IndexOf(selectedOption);
                if (index > 0)
                {
                    DropDownListControlRenderer.UpdateSelectedOption(index);
                }
            }
        }
    }
}
