/*
 * Drives a radio-button survey question. The renderer builds the buttons from the item's option
 * set, and a stored response for this item and subject is rechecked by option id. Validation and
 * saving read the checked option id from the renderer, where a negative id means nothing is
 * checked. RenderControl must run before UpdateResponses so the earlier response is known. Unlike
 * the drop-down, there is no placeholder entry, and selection works by option id instead of list
 * index.
 */
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Controller.Render
{
    public class RadioButtonListController : BaseRenderSurveyItemController
    {
        public IRadioButtonListRenderer RadioButtonListControlRenderer { get; set; }

        private readonly IList<RenderItem> _dataSource;
        /// <summary>
        /// Stored response found by RenderControl; it lets an unchanged answer keep its earlier
        /// passed state.
        /// </summary>
        private SurveyItemResponse _originalResponse;

        public RadioButtonListController(List<SurveyItemResponse> currentResponses,
            SurveyItem surveyItem,
            IRadioButtonListRenderer radioButtonListControl,
            SurveyItemSubject subject) : base(subject)
        {
            CurrentResponses = currentResponses;
            SurveyItem = surveyItem;
            RadioButtonListControlRenderer = radioButtonListControl;
            _dataSource = SurveyController.GetItemOptionSetOptions(SurveyItem);
        }

        public override IRenderedSurveyItem SurveyItemControl { get { return RadioButtonListControlRenderer; } }

        public override void RenderControl()
        {
            // create control
            RadioButtonListControlRenderer.CreateControl(this, _dataSource);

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
            // Starts valid, so a non-mandatory item passes this check whatever is checked.
            var isValid = true;

            // check for mandatory selection
            if (SurveyItem.IsMandatory && _dataSource.Any())
            {
               // an option must be checked
                isValid = RadioButtonListControlRenderer.GetCheckedRadioButtonOptionId() >= 0;

                if (!isValid) DisplayErrorMessage(RenderSurveyItemFailedValidationTypes.RadioButtonOptionNotSelected);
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

            // get selected option id
            var optionId = RadioButtonListControlRenderer.GetCheckedRadioButtonOptionId();
            // Any id of 0 or more counts as a choice; with none checked, the item has no response
            // after the removal above. For example, if stored option 5 had passed and 5 is still
            // checked, the entry is saved as passed even when passedValidation is false.
            if (optionId >= 0)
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
                    ResponseText = RadioButtonListControlRenderer.GetCheckedRadioButtonOptionText(),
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

        protected override void UpdateControlWithResponseText(string responseText)
        {
            int optionId;
            // The text is the stored option id, such as "5", and it reaches the renderer as the id
            // 5 itself instead of a position. Text that is not an integer is ignored.
            if (int.TryParse(responseText, out optionId))
            {
                RadioButtonListControlRenderer.UpdateSelectedOption(optionId);
            }
        }
    }
}
