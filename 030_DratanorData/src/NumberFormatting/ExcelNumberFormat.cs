using System;
using System.Collections.Immutable;

namespace Dratanor.Data.NumberFormatting
{
	/// <summary>
	///     Specifies one complete Excel Number Format, possibly containing one <see cref="ExcelNumberFormatSection" /> per
	///     <see cref="ValueType" />.
	/// </summary>
	public sealed class ExcelNumberFormat
	{
		public ExcelNumberFormat( ImmutableArray< IExcelFormatSection > sections )
		{
			// Excel allows one to four sections split by semicolons; anything outside 1 to 4 is
			// rejected here.
			if ( sections.Length == 0 )
			{
				throw new ArgumentException( "There have to be atleast 1 section", nameof( sections ) );
			}

			if ( sections.Length > 4 )
			{
				throw new ArgumentException( "There cannot be more than 4 sections", nameof( sections ) );
			}

			Sections = sections;
		}

		/// <summary>
		///     Gets a list of the sections in sequential order
		/// </summary>
		public ImmutableArray< IExcelFormatSection > Sections { get; }
	}
}
