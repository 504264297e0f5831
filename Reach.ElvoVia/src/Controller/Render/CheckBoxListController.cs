/*
 * Drives a check-box list question. The option set is loaded into _dataSource at construction, and
 * RenderControl hands it to the renderer and ticks a box for each stored response to this item and
 * subject. UpdateResponses turns the ticked boxes into response records in the shared
 * CurrentResponses list: one record per ticked option, or a single not-applicable record with
 * value -1. The previous answer stays available through _originalResponses, which lets a selection
 * that matches it, and that passed validation before, keep its passed status.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Controller.Render
{
	public class CheckBoxListController: BaseRenderSurveyItemController
	{
		private readonly IList<RenderItem> _dataSource;
		private IEnumerable<SurveyItemResponse> _originalResponses;

		public ICheckBoxListRenderer CheckBoxListControlRenderer { get; set; }

		public CheckBoxListController(
			List<SurveyItemResponse> currentResponses, 
			SurveyItem surveyItem, 
			ICheckBoxListRenderer checkBoxListControl,
			SurveyItemSubject subject) : base(subject)
		{
			CurrentResponses = currentResponses;
			SurveyItem = surveyItem;
			CheckBoxListControlRenderer = checkBoxListControl;
			// Toggling the not-applicable box does nothing at once; it is read only in
			// UpdateResponses.
			CheckBoxListControlRenderer.OnNotApplicableCheckedChanged = isChecked => { };
			_dataSource = SurveyController.GetItemOptionSetOptions(SurveyItem);
		}

		public override IRenderedSurveyItem SurveyItemControl { get { return CheckBoxListControlRenderer; } }

		public override void RenderControl()
		{
			//Populate things with initial values
			CheckBoxListControlRenderer.CreateControl(this, _dataSource);
			
			//Set the option values of the check boxes
			_originalResponses = CurrentResponses.Where(r => r.SurveyItemId == SurveyItem.SurveyItemId
			                                                 && r.SurveyItemSubjectId == SubjectId);

			foreach (var originalResponse in _originalResponses)
			{
				UpdateControlWithResponseText(originalResponse.SurveyItemOptionId.ToString());
			}

			RenderPhotoIcons();
		}

		public override bool IsValidInput()
		{
			bool valid = true;
			if (SurveyItem.IsMandatory && !CheckBoxListControlRenderer.GetCheckedOptionItems().Any())
			{
				valid = false;
			}
			// The base photo check always runs, even when the mandatory check has already failed,
			// so its error message can still be shown.
			valid &= base.IsValidInput();
			return valid;
		}

		public override void UpdateResponses(bool passedValidation)
		{
			const int notApplicableValue = -1;
			var selectedResponses = CheckBoxListControlRenderer.GetCheckedOptionItems();

			// The not-applicable entry is removed from the selection so it is neither compared nor
			// saved as an option, but it is kept in checkedNotApplicable to choose the branch
			// below.
			var checkedNotApplicable = selectedResponses.FirstOrDefault(r => r.Value == "-1");
			if (checkedNotApplicable != null)
			{
				selectedResponses.Remove(checkedNotApplicable);
			}
			
			// This comparison must come before RemoveAll: _originalResponses is a lazy query over
			// the same list and would be empty afterwards. When the selection matches, the new
			// records are marked passed even though this call's validation failed.
			if (ResponsesSameAsPreviousResponsesThatPassedValidation(selectedResponses))
			{
				passedValidation = true;
			}

			CurrentResponses.RemoveAll(r => r.SurveyItemId == SurveyItem.SurveyItemId
			                                && r.SurveyItemSubjectId == SubjectId);

			
                //Add in the new / updated responses
			if ((!SurveyItem.IsMandatory && !selectedResponses.Any()) ||
				(SurveyItem.IsMandatory && checkedNotApplicable != null))
			{
				// Covers an optional item with nothing ticked, or a mandatory item with
				// not-applicable ticked, in which case any other ticks are discarded. IsActive
				// false marks this record, and the comparison method relies on that mark.
				CurrentResponses.Add(new SurveyItemResponse
				{
					SurveyItemId = SurveyItem.SurveyItemId,
					SurveyItemOptionId = notApplicableValue, 
					SurveyItemOptionSetMapId = 0, 
					ResponseValue = notApplicableValue, 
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
			else
			{
				foreach (var item in selectedResponses)
				{
					int value;


					// Items whose value is not an integer are skipped and no record is made for
					// them.
					if (int.TryParse(item.Value, out value))
					{
						if (SurveyItem.IsMandatory && value == notApplicableValue)
						{
							CurrentResponses.Add(new SurveyItemResponse
							{
								SurveyItemId = SurveyItem.SurveyItemId,
								SurveyItemOptionId = notApplicableValue, 
								SurveyItemOptionSetMapId = 0, 
								ResponseValue = notApplicableValue, 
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
							continue;
						}

						// The option id is stored only when the item has a nonzero option set;
						// otherwise it is 0 and the value stays only in ResponseValue.
						CurrentResponses.Add(new SurveyItemResponse
						{
							SurveyItemId = SurveyItem.SurveyItemId,
							SurveyItemOptionId = SurveyItem.SurveyItemOptionSetId != null && SurveyItem.SurveyItemOptionSetId != 0 ? value : 0,
							SurveyItemOptionSetMapId = 0,
							ResponseValue = value,
							ResponseText = item.Name,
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
			int result;
			// Non-numeric text is ignored and leaves the boxes unchanged.
			if (int.TryParse(responseText, out result))
			{
				CheckBoxListControlRenderer.UpdateSelectedOption(result);
			}
		}


		/// <summary>
		/// Returns true in two cases. The first is a single stored inactive not-applicable record
		/// that passed, with nothing ticked now. The second is equal counts where every stored
		/// record passed and its option id is among the ticked values. Example: stored 4 and 7,
		/// both passed, with 7 and 4 ticked gives true; only 4 ticked gives false, because the
		/// counts differ.
		/// </summary>
		private bool ResponsesSameAsPreviousResponsesThatPassedValidation(IList<RenderItem> selectedResponses)
		{
			if(_originalResponses == null || !_originalResponses.Any())
				return false;

			if (selectedResponses.Count == 0 && _originalResponses.Count() == 1)
			{
				if (_originalResponses.Count(r => !r.IsActive && r.PassedValidation) == 1)
				{
					return true;
				}
			}
			if (selectedResponses == null && _originalResponses != null ||
				selectedResponses != null && _originalResponses == null ||
					selectedResponses.Count != _originalResponses.Count())
			{
				return false;
			}
			foreach (var originalResponse in _originalResponses)
			{
				if(!originalResponse.PassedValidation)
					return false;

				if (!selectedResponses.Any(r => r.Value == originalResponse.SurveyItemOptionId.ToString()))
				{
					return false;
				}
			}

			return true;
		}
	}
}
