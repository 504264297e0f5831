/*
 * Turns a bound ValidationIndicator into its Message text for display, and shows null as an empty
 * string.
 */
using System;
using Cirrious.CrossCore.Converters;
using Reach.ElvoVia.ViewModels.Validation;

namespace Reach.ElvoVia.Converters
{
	public class ValidationTextConverter : MvxValueConverter
	{
		public override object Convert(
		  object value,
		  Type targetType, object parameter,
		  System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return string.Empty;

			// A value of any other type throws InvalidCastException.
			var indicator = (ValidationIndicator)value;

			return indicator.Message;
		}
	}
}
