/*
 * Names of validation rules; Required is the only member, value 0.
 */
namespace Reach.ElvoVia.ViewModels.Validation {

	public enum ValidationRuleNames {
		Required
	}
}
