/*
 * Base for survey item controllers, each tying one survey item and an optional subject to a
 * rendered control. Subclasses set SurveyItem and supply SurveyItemControl before RenderControl or
 * IsValidInput runs, because both read them. The shared photo routine draws an edit icon for each
 * stored photo and camera icons for the remaining slots. Validation compares the stored photo
 * count with the mandatory count and passes the control's failure text to
 * SurveyController.ErrorMessageSpecific.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Controller.Render
{
	public abstract class BaseRenderSurveyItemController: ISurveyItemController
	{
		protected List<SurveyItemResponse> CurrentResponses { get; set; }

		public SurveyItemSubject Subject { get; set; }

		public Action RefreshDisplay { get; set; }

		protected BaseRenderSurveyItemController(SurveyItemSubject subject)
		{
			Subject = subject;
		}
		public SurveyItem SurveyItem { get; protected set; }

		public virtual IRenderedSurveyItem SurveyItemControl { get; protected set; }

		/// <summary>
		/// Example: NumberOfPhotos 3, NumberOfPhotosMandatory 2 and one stored photo give one edit
		/// icon (index 0) and camera icons for slots 1 and 2. Slot 1 is mandatory (1 &lt; 2) and
		/// slot 2 is not, because slots are counted from the first photo, including photos already
		/// taken.
		/// </summary>
		protected virtual void RenderPhotoIcons()
		{
			//First render any edit-photo icons previously taken. Will only have been taken for visit list items
			if (SurveyItem.NumberOfPhotos > 0)
			{
				var previousPhotos = SurveyController.GetQuestionPhotos(SurveyItem.SurveyItemId, SubjectId);

				if (previousPhotos != null && previousPhotos.Count > 0)
				{
					for (int i = 0; i < previousPhotos.Count; i++)
					{
						SurveyItemControl.RenderEditPhotoIcon(i);
					}
				}

				if (previousPhotos == null || previousPhotos.Count < SurveyItem.NumberOfPhotos)
				{
					// Camera icons start after the stored photos, so the edit and camera icons
					// together never exceed NumberOfPhotos.
					var startRenderingFromPhotoCount = 0;
					if (previousPhotos != null) startRenderingFromPhotoCount = previousPhotos.Count;

					//then render camera icons for new photos that the user can take
					for (int i = startRenderingFromPhotoCount; i < SurveyItem.NumberOfPhotos; i++)
					{
						bool mandatory = SurveyItem.NumberOfPhotosMandatory > 0 && i < SurveyItem.NumberOfPhotosMandatory;
						SurveyItemControl.RenderAttachPhotoIcon(mandatory);
					}
				}
			}
		}

		public virtual bool IsValidInput()
		{
			// Fails whenever fewer photos are stored for this item and subject than the mandatory
			// count, and shows the error as a side effect.
			var photos = SurveyController.GetQuestionPhotos(SurveyItem.SurveyItemId, SubjectId);
			if (photos.Count < SurveyItem.NumberOfPhotosMandatory)
			{
				DisplayErrorMessage(RenderSurveyItemFailedValidationTypes.MandatoryPhotosNotProvided);
				return false;
			}
			return true;
		}

		protected void DisplayErrorMessage(RenderSurveyItemFailedValidationTypes failedValidationType)
		{
			SurveyController.ErrorMessageSpecific = SurveyItemControl.DisplaySurveyItemValidationFailure(failedValidationType);
		}

		public abstract void RenderControl();

		public abstract void UpdateResponses(bool passedValidation);

		protected abstract void UpdateControlWithResponseText(string responseText);

		/// <summary>
		/// Null when there is no subject, so lookups then match only records whose subject id is
		/// also null.
		/// </summary>
		public int? SubjectId
		{
			get
			{
				return Subject == null ? (int?)null : Subject.Id;
			}
		}

		
	}
}
