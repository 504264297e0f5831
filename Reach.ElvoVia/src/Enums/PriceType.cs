/*
 * Price kinds with explicit values: Regular is 0, Special is 1.
 */
namespace Reach.ElvoVia.Enums {
	public enum PriceType {
		Regular = 0,
		Special = 1
	}
}
