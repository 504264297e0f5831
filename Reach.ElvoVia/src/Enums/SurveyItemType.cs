/*
 * Survey question kinds, each with an explicit value and a Display description. The values are not
 * contiguous, so members must be matched by value, never by position; casting 10, 23 or 27 gives a
 * value with no named member.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Reach.ElvoVia.Enums {
	/// <summary>
	/// Id 10 removed from Gc
	/// </summary>
	public enum SurveyItemType {
		/// <summary>
		/// The Display description is the readable label; read it through DisplayAttribute rather
		/// than the member name.
		/// </summary>
		[Display(Description = "Tick Boxes")]
		CheckBox = 1,
		[Display(Description = "Drop Down List")]
		DropDownList = 2,
		[Display(Description = "Message")]
		Message = 3,
		[Display(Description = "Multi Line")]
		MultiLine = 4,
		[Display(Description = "Number Range")]
		Numeric = 5,
		[Display(Description = "Multiple Choice")]
		RadioButton = 6,
		[Display(Description = "Single Line")]
		SingleLine = 7,
		[Display(Description = "Table")]
		Table = 8,
		[Display(Description = "Transfer Order")]
		TransferOrder = 9,
		/// <summary>
		/// NumericList jumps to 14 because 11 to 13 belong to the obsolete members further down.
		/// </summary>
		[Display(Description = "Number Range List")]
		NumericList = 14,
        [Display(Description = "Attribute List")]
        AttributeList = 15,
		[Display(Description = "Recommendation")]
		Recommendation = 16,
		[Display(Description = "SKU List")]
		SKUList = 17,
		[Display(Description = "Outlet Map")]
		OutletMap = 19,
		[Display(Description = "DateTime")]
		DateTime = 21,
        [Display(Description = "Audit")]
        Audit = 22,
        [Display(Description = "Grid")]
        Grid = 24,

        /// <summary>
        /// Obsolete members keep their numbers so existing values still map to a member, while the
        /// Obsolete attribute flags any new use in code.
        /// </summary>
        [Obsolete]
        [Display(Description = "**OBSOLETE**")]
        Deal = 18,
        [Obsolete]
        [Display(Description = "**OBSOLETE**")]
        Intelligent = 13,
        [Obsolete]
        [Display(Description = "**OBSOLETE**")]
        YesNo = 11,
        [Obsolete]
        [Display(Description = "**OBSOLETE**")]
        RecursiveTable = 12,
        [Obsolete]
        [Display(Description = "**OBSOLETE**")]
        TransferOrderStillStocking = 20,

        [Display(Description = "SocialMediaFacebook")]
        SmFacebook = 25,

        [Display(Description = "SocialMediaTwitter")]
        SmTwitter = 26,
        [Display(Description = "Share of Space")]
        ShareOfSpace = 28,

        [Display(Description = "Signature")]
        Signature = 29
    }
}
