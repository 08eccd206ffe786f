/*
 * Turns an address into display strings and swaps its workbook file path. The range text depends
 * on the range's runtime type. A specific range becomes worksheet, '!' and a reference in the
 * chosen style, a named range becomes its full name, and any other kind throws.
 */
using System;
using Dratanor.Data.Readers.Excel;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Data.Primitives.Excel;

public static class ExcelAddressExtensions
{
	public static string ToRangeRepresentation( this IExcelAddress address, XlReferenceStyle referenceStyle )
	{
		if( address is null )
		{
			throw new ArgumentNullException( nameof( address ) );
		}

		return address.Range switch
		{
			SpecificExcelRange range => ToRangeRepresentation( range, referenceStyle ),
			NamedRange range => ToRangeRepresentation( range ),
			_ => throw new NotSupportedException( $"Did not recognize the address type: {address.GetType()}" )
		};
	}

	public static string ToRangeRepresentation( this NamedRange named )
	{
		if( named is null )
		{
			throw new ArgumentNullException( nameof( named ) );
		}

		return named.FullName;
	}

	public static string ToRangeRepresentation( this SpecificExcelRange range, XlReferenceStyle referenceStyle )
	{
		if( range is null )
		{
			throw new ArgumentNullException( nameof( range ) );
		}

		return range.Worksheet + '!' + range.Range.ToReferenceString( referenceStyle );
	}

	public static string ToWorkbookRepresentation( this IExcelAddress address )
	{
		if( address is null )
		{
			throw new ArgumentNullException( nameof( address ) );
		}

		return address.Workbook.FilePath.GetFileName();
	}

	public static IExcelAddress WithFilepath( this IExcelAddress address, IFilePath filepath )
	{
		if( address is null )
		{
			throw new ArgumentNullException( nameof( address ) );
		}

		// Builds a workbook with the new path first, then lets the address decide whether it needs
		// a new instance.
		var newWorkbook = address.Workbook.WithFilePath( filepath );
		return address.WithWorkbook( newWorkbook );
	}
}
