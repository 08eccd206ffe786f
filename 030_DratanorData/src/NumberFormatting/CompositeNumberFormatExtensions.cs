/*
 * Forces one decimal count onto every section of a composite format and keeps its localization. A
 * null format is replaced by CompositeNumberFormat.Default, and a negative count is clamped to
 * zero, so -2 becomes 0.
 */
using System;
using Dratanor.Foundation;


namespace Dratanor.Data.NumberFormatting
{
	public static class CompositeNumberFormatExtensions
	{
		/// <summary>
		///     Essentially does an <see cref="NumberFormatSectionExtensions.DictateDecimalCount"/> call
		/// </summary>
		public static CompositeNumberFormat DictateDecimals( this CompositeNumberFormat compositeNumberFormat, int decimals )
		{
			compositeNumberFormat = compositeNumberFormat ?? CompositeNumberFormat.Default;

			decimals = Math.Max( decimals, 0 );

			var format = new CompositeNumberFormat(
				compositeNumberFormat.PositiveFormat.DictateDecimalCount( decimals ),
				compositeNumberFormat.NegativeFormat.DictateDecimalCount( decimals ),
				compositeNumberFormat.ZeroFormat,
				compositeNumberFormat.LocalizationInfo );

			// The zero section is optional, so it is rewritten only when present, by piping the
			// adjusted section into WithZeroFormat.
			if ( format.ZeroFormat != null )
			{
				format = ( format.ZeroFormat.DictateDecimalCount( decimals ) ).Pipe(format.WithZeroFormat);
			}

			return format;
		}
	}
}
