/*
 * Drives a message item, which shows content and takes no input. RenderControl builds the control
 * and records any stored response for this item and subject. Validation always succeeds.
 * UpdateResponses replaces that item's responses with a single empty, inactive entry whose passed
 * flag stays true once an earlier entry had passed.
 */
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using System.Collections.Generic;
using System.Linq;

namespace Reach.ElvoVia.Controller.Render
{
    public class MessageController : BaseRenderSurveyItemController
    {
        public IMessageRenderer MessageControlRenderer { get; set; }
        /// <summary>
        /// Set by RenderControl; it is null until then, or when nothing was stored.
        /// </summary>
        private SurveyItemResponse _originalResponse;

        public MessageController(List<SurveyItemResponse> currentResponses, SurveyItem surveyItem, IMessageRenderer messageControl, SurveyItemSubject subject) :
            base(subject)
        {
            CurrentResponses = currentResponses;
            SurveyItem = surveyItem;
            MessageControlRenderer = messageControl;
        }

        public override IRenderedSurveyItem SurveyItemControl { get { return MessageControlRenderer; } }

        public override void RenderControl()
        {
            MessageControlRenderer.CreateControl(this);

            // find any previous response
            _originalResponse = CurrentResponses.FirstOrDefault(r =>
                r.SurveyItemId == SurveyItem.SurveyItemId &&
                r.SurveyItemSubjectId == SubjectId);

            // draw photos
            RenderPhotoIcons();
        }

        public override bool IsValidInput()
        {
            // messages are not validated, they are deemed validated when they load 
            // as there is no need for the sales rep to input anything
            return true;
        }

        public override void UpdateResponses(bool passedValidation)
        {
            //clear all previous responses
            CurrentResponses.RemoveAll(r =>
                r.SurveyItemId == SurveyItem.SurveyItemId &&
                r.SurveyItemSubjectId == SubjectId);

            // An earlier passed entry keeps the message marked as passed even when the caller
            // passes false. If RenderControl has not run, this field is null and the argument is
            // used as given.
            if (_originalResponse != null && _originalResponse.PassedValidation)
                passedValidation = true;

            // add new response       
            CurrentResponses.Add(new SurveyItemResponse
            {
                SurveyItemId = SurveyItem.SurveyItemId,
                SurveyItemOptionId = 0,
                ResponseValue = 0,
                ResponseText = string.Empty,
                AttributeId = 0,
                IsActive = false,
                ProductControlMapId = 0,
                ProductId = 0,
                IsDeleted = false,
                SurveyItemTypeId = SurveyItem.SurveyItemTypeId,
                PassedValidation = passedValidation,
                SurveyItemSubjectId = SubjectId
            });
        }

        /// <summary>
        /// Left empty because a message has no selection or text to restore.
        /// </summary>
        protected override void UpdateControlWithResponseText(string responseText)
        {

        }

        /// <summary>
        /// Always 0 here; it is virtual so a subclass can supply its own value.
        /// </summary>
        protected virtual decimal GetResponseValue()
        {
            return 0;
        }
    }
}
