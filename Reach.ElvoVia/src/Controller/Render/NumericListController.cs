/*
 * Numeric list question. One NumericController is made per option in the item's option set, each
 * sharing this item, subject and CurrentResponses list, and their controls are added as children
 * of the list renderer. Validation and saving fan out to those child controllers, so RenderControl
 * must run first or there are no children to check or save. After the children save, one failed
 * entry marks every entry for the item and subject as failed.
 */
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Controller.Render
{
    public class NumericListController : BaseRenderSurveyItemController
    {
        public INumericListRenderer NumericListControlRenderer { get; set; }

        private readonly IList<RenderItem> _dataSource;
        /// <summary>
        /// Filled by RenderControl in option order; empty until then.
        /// </summary>
        private readonly IList<NumericController> _numericControllers = new List<NumericController>();

        public NumericListController(List<SurveyItemResponse> currentResponses,
            SurveyItem surveyItem,
            INumericListRenderer numericListControl,
            SurveyItemSubject subject) : base(subject)
        {
            CurrentResponses = currentResponses;
            SurveyItem = surveyItem;
            NumericListControlRenderer = numericListControl;
            _dataSource = SurveyController.GetItemOptionSetOptions(SurveyItem);
        }

        public override IRenderedSurveyItem SurveyItemControl { get { return NumericListControlRenderer; } }

        public override void RenderControl()
        {
            // create control
            NumericListControlRenderer.CreateControl(this);

            // now draw all options
            foreach (var option in _dataSource)
            {
                var numericRenderer = NumericListControlRenderer.InstantiateNumericRenderer(option);
                // The renderer made for each option must implement ITextBoxRenderer, or this cast
                // throws InvalidCastException.
                var numericController = new NumericController(CurrentResponses, SurveyItem, (ITextBoxRenderer)numericRenderer, Subject);

                int optionId;
                // An option whose Value is not an integer is not given an option id here.
                if (int.TryParse(option.Value, out optionId)) numericController.SurveyItemOptionId = optionId;
                numericController.RenderControl();

                if (numericController.SurveyItemControl != null)
                    NumericListControlRenderer.AddChildContentToControl(numericController.SurveyItemControl);

                _numericControllers.Add(numericController);
            }
            //draw photos
            RenderPhotoIcons();
        }

        public override bool IsValidInput()
        {            
            var isValid = base.IsValidInput();
            // If the base checks fail, the children are not checked. Otherwise &= runs every
            // child, so each invalid box shows its own message instead of stopping at the first.
            if (isValid)
            {
                foreach (var numericController in _numericControllers)
                {
                    isValid &= numericController.IsValidInput();
                }
            }

            return isValid;
        }

        public override void UpdateResponses(bool passedValidation)
        {
            // clear all previous responses
            CurrentResponses.RemoveAll(r =>
                r.SurveyItemId == SurveyItem.SurveyItemId &&
                r.SurveyItemSubjectId == SubjectId);

            // add new responses from individual controllers
            foreach (var numericController in _numericControllers)
            {
                numericController.UpdateResponses(passedValidation);
            }

            // check if the list as a whole has validated; all invalid if any item is bad
            var responses = CurrentResponses.Where(r =>
                r.SurveyItemId == SurveyItem.SurveyItemId &&
                r.SurveyItemSubjectId == SubjectId);
            // For example, with three options where the second fails, all three saved entries end
            // up with PassedValidation false. The query is deferred, so each use reads
            // CurrentResponses afresh.
            if (responses.Any(r => !r.PassedValidation))
            {
                foreach (var resp in responses)
                {
                    resp.PassedValidation = false;
                }
            }
        }

        protected override void UpdateControlWithResponseText(string responseText)
        {
        }
    }
}
