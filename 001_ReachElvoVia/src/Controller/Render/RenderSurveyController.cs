using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Controller.Render
{
    /// <summary>
    /// Maps each question type id to a controller and renderer; every controller is built with no
    /// subject.
    /// </summary>
    public class RenderSurveyController
    {
        private readonly ISurveyView _surveyView;

        public RenderSurveyController(ISurveyView surveyView)
        {
            _surveyView = surveyView;
        }

        private int QuestionNumber { get; set; }

        /// <summary>
        /// questionNumber is 1-based. Returns null when no group is loaded.
        /// </summary>
        public ISurveyItemController GetSurveyItemController(int questionNumber, List<SurveyItemResponse> currentResponses)
        {
            QuestionNumber = questionNumber;
            if (SurveyController.CurrentGroupSurveyItemCollection != null)
            {
                return GetController(currentResponses);                
            }
            return null;
        }

        private ISurveyItemController GetController(List<SurveyItemResponse> currentResponses)
        {
            // get survey item, remember to decrement index
            var surveyItem = SurveyController.CurrentGroupSurveyItemCollection[QuestionNumber - 1];
            return GetControllerFromSurveyItem(surveyItem, currentResponses);
        }

        private ISurveyItemController GetControllerFromSurveyItem(SurveyItem surveyItem, List<SurveyItemResponse> currentResponses)
        {
            switch (surveyItem.SurveyItemTypeId)
            {
                // Type ids 1 to 7 map in order: check box list, drop-down, message, multi-line,
                // numeric, radio list, single line.
                case 1:
                    var checkBoxListControl = (ICheckBoxListRenderer)_surveyView.InstantiateCheckBoxListRenderer();
                    var checkBoxListController = new CheckBoxListController(currentResponses, surveyItem, checkBoxListControl, null);
                    return checkBoxListController;

                case 2:
                    var dropDownListControl = (IDropDownListRenderer)_surveyView.InstantiateDropDownListRenderer();
                    var dropDownListController = new DropDownListController(currentResponses, surveyItem, dropDownListControl, null);
                    return dropDownListController;

                case 3:
                    var messageControl = (IMessageRenderer)_surveyView.InstantiateMessageRenderer();
                    var messageController = new MessageController(currentResponses, surveyItem, messageControl, null);
                    return messageController;

                case 4:
                    var multiLineControl = (ITextBoxRenderer)_surveyView.InstantiateMultiLineRenderer();
                    var multiLineController = new MultiLineController(currentResponses, surveyItem, multiLineControl, null);
                    return multiLineController;

                case 5:
                    var numericControl = (ITextBoxRenderer)_surveyView.InstantiateNumericRenderer();
                    var numericController = new NumericController(currentResponses, surveyItem, numericControl, null);
                    return numericController;

                case 6:
                    var radioButtonListControl = (IRadioButtonListRenderer)_surveyView.InstantiateRadioButtonListRenderer();
                    var radioButtonListController = new RadioButtonListController(currentResponses, surveyItem, radioButtonListControl, null);
                    return radioButtonListController;

                case 7:
                    var singleLineControl = (ITextBoxRenderer)_surveyView.InstantiateSingleLineRenderer();
                    var singleLineController = new TextBoxController(currentResponses, surveyItem, singleLineControl, null);
                    return singleLineController;

                case 14:
                    var numericListControl = (INumericListRenderer)_surveyView.InstantiateNumericListRenderer();
                    var numericListController = new NumericListController(currentResponses, surveyItem, numericListControl, null);
                    return numericListController;

                case 21:
                    var dateTimeControl = (IDateTimeRenderer)_surveyView.InstantiateDateTimeRenderer();
                    var dateTimeController = new DateTimeController(currentResponses, surveyItem, dateTimeControl, null);
                    return dateTimeController;

                // Table question: its rows are the items in the group whose parent id is this
                // item's Id, ordered by Position.
                case 8:
                    var tableControl = (ITableRenderer)_surveyView.InstantiateTableRenderer();
                    var id = surveyItem.Id;
                    var tableSurveyItems = SurveyController.CurrentGroupSurveyItemCollection.Where(q => q.ParentSurveyItemId == id).OrderBy(a => a.Position).ToList();
                    // A table with no child items is not rendered, and the caller gets null.
                    if (!tableSurveyItems.Any()) return null;

                    var subjectSetCollection = SurveyController.CurrentSurvey.SurveyItemSubjectSetCollection;
                    // A missing subject set collection throws, but an id that is not found in the
                    // collection only yields a null subjectSet passed to the table.
                    if (subjectSetCollection == null) throw new System.InvalidOperationException(string.Format(
                        "Unable to render survey item (table question) id: {0} because subject set with id: {1} could not be found.", id,
                        surveyItem.SurveyItemSubjectSetId));

                    var subjectSet = subjectSetCollection.FirstOrDefault(s => s.Id == surveyItem.SurveyItemSubjectSetId);
                    var tableController = new TableController(_surveyView, subjectSet, surveyItem, tableSurveyItems, currentResponses, tableControl,
                        SurveyController.CurrentSurvey.SurveyItemRouteCollection);                  
                    return tableController;
            }
            // Any type id not listed above gets no controller.
            return null;
        }        
    }
}
