/*
 * Factory that turns a question number in the current group into a controller. It picks the survey
 * item, then uses its type id to ask the survey view for the matching renderer and wraps that
 * renderer in the matching controller. Every controller made here gets a null subject, and a table
 * item also collects its child items and subject set. The result is null when there is no current
 * group, when the type id matches no case, or when a table has no child items.
 */
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Controller.Render
{
    public class RenderSurveyController
    {
        private readonly ISurveyView _surveyView;

        public RenderSurveyController(ISurveyView surveyView)
        {
            _surveyView = surveyView;
        }

        /// <summary>
        /// Set on each GetSurveyItemController call and read by GetController; it is 1-based.
        /// </summary>
        private int QuestionNumber { get; set; }

        public ISurveyItemController GetSurveyItemController(int questionNumber, List<SurveyItemResponse> currentResponses)
        {
            QuestionNumber = questionNumber;
            // Without a current group there is nothing to index, so null is returned before
            // QuestionNumber is used.
            if (SurveyController.CurrentGroupSurveyItemCollection != null)
            {
                return GetController(currentResponses);                
            }
            return null;
        }

        /// <summary>
        /// Question numbers start at 1, so question 1 reads entry 0 of
        /// CurrentGroupSurveyItemCollection.
        /// </summary>
        private ISurveyItemController GetController(List<SurveyItemResponse> currentResponses)
        {
            // get survey item, remember to decrement index
            var surveyItem = SurveyController.CurrentGroupSurveyItemCollection[QuestionNumber - 1];
            return GetControllerFromSurveyItem(surveyItem, currentResponses);
        }

        private ISurveyItemController GetControllerFromSurveyItem(SurveyItem surveyItem, List<SurveyItemResponse> currentResponses)
        {
            // Each view factory result is cast to the renderer interface its controller needs; a
            // result of another type throws InvalidCastException.
            switch (surveyItem.SurveyItemTypeId)
            {
                case (int)SurveyItemType.CheckBox:
                    var checkBoxListControl = (ICheckBoxListRenderer)_surveyView.InstantiateCheckBoxListRenderer();
                    return new CheckBoxListController(currentResponses, surveyItem, checkBoxListControl, null);

                case (int)SurveyItemType.DropDownList:
                    var dropDownListControl = (IDropDownListRenderer)_surveyView.InstantiateDropDownListRenderer();
                    return new DropDownListController(currentResponses, surveyItem, dropDownListControl, null);

                case (int)SurveyItemType.Message:
                    var messageControl = (IMessageRenderer)_surveyView.InstantiateMessageRenderer();
                    return new MessageController(currentResponses, surveyItem, messageControl, null);

                case (int)SurveyItemType.MultiLine:
                    var multiLineControl = (ITextBoxRenderer)_surveyView.InstantiateMultiLineRenderer();
                    return new MultiLineController(currentResponses, surveyItem, multiLineControl, null);

                case (int)SurveyItemType.Numeric:
                    var numericControl = (ITextBoxRenderer)_surveyView.InstantiateNumericRenderer();
                    return new NumericController(currentResponses, surveyItem, numericControl, null);

                case (int)SurveyItemType.RadioButton:
                    var radioButtonListControl = (IRadioButtonListRenderer)_surveyView.InstantiateRadioButtonListRenderer();
                    return new RadioButtonListController(currentResponses, surveyItem, radioButtonListControl, null);

                case (int)SurveyItemType.SingleLine:
                    var singleLineControl = (ITextBoxRenderer)_surveyView.InstantiateSingleLineRenderer();
                    return new TextBoxController(currentResponses, surveyItem, singleLineControl, null);

                case (int)SurveyItemType.NumericList:
                    var numericListControl = (INumericListRenderer)_surveyView.InstantiateNumericListRenderer();
                    return new NumericListController(currentResponses, surveyItem, numericListControl, null);

                case (int)SurveyItemType.DateTime:
                    var dateTimeControl = (IDateTimeRenderer)_surveyView.InstantiateDateTimeRenderer();
                    return new DateTimeController(currentResponses, surveyItem, dateTimeControl, null);

                case (int)SurveyItemType.Table:
                    var tableControl = (ITableRenderer)_surveyView.InstantiateTableRenderer();
                    var id = surveyItem.Id;
                    // Child rows are the items in the current group whose ParentSurveyItemId
                    // equals this table's Id, ordered by Position. For example, children at
                    // positions 3, 1 and 2 come out as 1, 2, 3.
                    var tableSurveyItems = SurveyController.CurrentGroupSurveyItemCollection.Where(q => q.ParentSurveyItemId == id).OrderBy(a => a.Position).ToList();
                    if (!tableSurveyItems.Any()) return null;

                    var subjectSetCollection = SurveyController.CurrentSurvey.SurveyItemSubjectSetCollection;
                    // A null subject set collection throws InvalidOperationException naming the
                    // table and subject set ids, unlike the other cases here, which return null.
                    if (subjectSetCollection == null) throw new System.InvalidOperationException(string.Format(
                        "Unable to render survey item (table question) id: {0} because subject set with id: {1} could not be found.", id,
                        surveyItem.SurveyItemSubjectSetId));

                    // FirstOrDefault gives null when no set has the item's SurveyItemSubjectSetId,
                    // and that null is passed on to TableController as is.
                    var subjectSet = subjectSetCollection.FirstOrDefault(s => s.Id == surveyItem.SurveyItemSubjectSetId);
                    // The table controller also gets the view and the survey's route collection.
                    return new TableController(_surveyView, subjectSet, surveyItem, tableSurveyItems, currentResponses, tableControl,
                        SurveyController.CurrentSurvey.SurveyItemRouteCollection);
            }
            return null;
        }        
    }
}
