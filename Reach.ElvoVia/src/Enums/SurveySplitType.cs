/*
 * Combinable flags: FirstCall | SubsequentCall yields 3; None (0) sets neither.
 */
using System;

namespace Reach.ElvoVia.Enums {
	[Flags]
	public enum SurveySplitType {
		None = 0,
		FirstCall = 1,
		SubsequentCall = 2
	}
}
