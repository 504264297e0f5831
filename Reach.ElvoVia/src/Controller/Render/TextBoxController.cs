/*
 * Loads a stored answer into a text-box renderer and writes the edited text back as a survey
 * response. RenderControl looks up the stored response for this item and subject, also matching
 * the option id when SurveyItemOptionId is non-zero, and prefills the box with it. UpdateResponses
 * removes the matching responses from the shared CurrentResponses list and adds a new one built
 * from the box text. The text is read from the renderer on every access, and RenderControl should
 * run first because UpdateResponses compares the text against the response it found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Controller.Render
{
    public class TextBoxController : BaseRenderSurveyItemController
    {
        /// <summary>
        /// Holds the response found at render time; it is used to keep an earlier pass when the
        /// text has not changed.
        /// </summary>
        private SurveyItemResponse _originalResponse;

		/// <summary>
		/// Zero means a question-level box; a non-zero value ties lookups and removals to that
		/// option as well.
		/// </summary>
		public int SurveyItemOptionId { get; set; }

		public ITextBoxRenderer TextBoxControlRenderer { get; set; }

        /// <summary>
        /// Sets the line count passed to the renderer; it is 1 unless a subclass sets another
        /// value.
        /// </summary>
        protected int TextBoxLines { get; set; }

		protected string TextBoxResponse 
		{
			get 
			{
				return TextBoxControlRenderer.GetTextResponse();
			}
		}

        public TextBoxController(List<SurveyItemResponse> currentResponses, SurveyItem surveyItem, ITextBoxRenderer textBoxControl, SurveyItemSubject subject)
            : base(subject)
		{
            CurrentResponses = currentResponses;
            SurveyItem = surveyItem;
            TextBoxControlRenderer = textBoxControl;
            TextBoxLines = 1;
        }

        public override IRenderedSurveyItem SurveyItemControl
        {
            get { return TextBoxControlRenderer; }
        }

        public override void RenderControl()
        {
			TextBoxControlRenderer.CreateControl(this, TextBoxLines);
            if (SurveyItemOptionId == 0) // For Question Text Boxes
            {
                _originalResponse = CurrentResponses.FirstOrDefault(r => r.SurveyItemId == SurveyItem.SurveyItemId && r.SurveyItemSubjectId == SubjectId);
            }
            else // For Option Text Boxes
            {
                _originalResponse = CurrentResponses.FirstOrDefault(r => r.SurveyItemId == SurveyItem.SurveyItemId && r.SurveyItemOptionId == SurveyItemOptionId && r.SurveyItemSubjectId == SubjectId);
            }

            // Missing or empty stored text leaves the box as the renderer created it.
            if (_originalResponse != null && !string.IsNullOrEmpty(_originalResponse.ResponseText))
            {
                UpdateControlWithResponseText(_originalResponse.ResponseText);
            }

            RenderPhotoIcons();
        }

        /// <summary>
        /// Returns true if the response on the serveryitem is valid. Returns false if its not valid.
        /// </summary>
        /// <returns>True if the survey is valid. False if it isnt valid.</returns>
        public override bool IsValidInput()
        {
            // if the question is mandatory
            var isInputValid = true;

            if (SurveyItem.IsMandatory)
            {
                // check its not null
                isInputValid = !string.IsNullOrEmpty(TextBoxResponse);

                if (!isInputValid)
                {
                    TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.ResponseEmpty);
                }
            }

            // The base checks still run after a failed mandatory check, and the result is true
            // only if both checks pass.
            isInputValid &= base.IsValidInput();

            return isInputValid;
        }

        /// <summary>
        /// Update the responses.
        /// </summary>
        /// <param name="passedValidation">True if the response passed validation. False if it didnt.</param>
        public override void UpdateResponses(bool passedValidation)
        {
            // For a question box, every response for the item and subject is removed, whatever its
            // option id.
            if (SurveyItemOptionId == 0) // For Question Text Boxes
            {
                CurrentResponses.RemoveAll(r => r.SurveyItemId == SurveyItem.SurveyItemId && r.SurveyItemSubjectId == SubjectId);
            }
            else // For Option Text Boxes
            {
                CurrentResponses.RemoveAll(r => r.SurveyItemId == SurveyItem.SurveyItemId && r.SurveyItemOptionId == SurveyItemOptionId && r.SurveyItemSubjectId == SubjectId);
            }

			// Unchanged text keeps an earlier pass: if "abc" was stored as passed and the box
			// still reads "abc", a call with false still stores true.
			if (_originalResponse != null && StringComparerHelper.DefaultStringComparer.Equals(TextBoxResponse, _originalResponse.ResponseText) && _originalResponse.PassedValidation)
            {
                passedValidation = true;
            }

            // then add the currently selected option.
            CurrentResponses.Add(
                new SurveyItemResponse
                    {
                        SurveyItemId = SurveyItem.SurveyItemId,
                        SurveyItemOptionId = SurveyItemOptionId,
                        ResponseValue = GetResponseValue(),
                        ResponseText = TextBoxResponse,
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

        protected override void UpdateControlWithResponseText(string responseText)
        {
			TextBoxControlRenderer.UpdateControlText(responseText);
        }

        /// <summary>
        /// Gives the numeric value stored with the response; it is zero here and virtual, so
        /// subclasses can supply another.
        /// </summary>
        protected virtual decimal GetResponseValue()
		{
			return 0;
		}
    }
}
