/*
 * Reasons a survey item fails validation; numbering starts at 1.
 */
namespace Reach.ElvoVia.Enums {
	public enum RenderSurveyItemFailedValidationTypes {
		MandatoryPhotosNotProvided = 1,
		DropDownOptionNotSelected,
		RadioButtonOptionNotSelected,
		UnansweredMandatoryQuestions
	}
}
