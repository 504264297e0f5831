/*
 * Reasons a text box response fails validation; ResponseEmpty is 0, later members counting up.
 */
namespace Reach.ElvoVia.Enums {
	public enum RenderTextBoxFailedValidationTypes {
		ResponseEmpty = 0,
		NoDecimalPlace,
		WrongNumberOfDecimalPlaces,
		ResponseZero,
		ResponseExceedsMinValue,
		ResponseExceedsMaxValue,
		InvalidNumeric,
		InvalidInteger
	}
}
