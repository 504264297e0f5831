/*
 * Validation severities ordered by value: Information 0, Warning 1, Error 2.
 */
namespace Reach.ElvoVia.ViewModels.Validation {
	public enum ValidationLevel {
		Information = 0,
		Warning = 1,
		Error = 2
	}
}
