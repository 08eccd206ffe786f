/*
 * Pairs a workbook with a range inside it and gives that pair value semantics. Equality and
 * hashing use both parts, ordering sorts by range and then by workbook, and the With-methods hand
 * back the same instance when nothing changes. The nested serializer reads the current layout,
 * with the workbook and range in fields 2 and 3. It also upgrades an older layout, where a bare
 * range and a workbook string sat in fields 0 and 1, into a range object for field 3.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers.Excel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives.Excel;

public sealed class ExcelAddress
	: IExcelAddress
	, IEquatable<IExcelAddress>
	, IDataEquatable<IExcelAddress>
	, IComparable<IExcelAddress>
	, IEquatable<ExcelAddress>
{
	public ExcelAddress( Workbook workbook, IExcelRange range )
	{
		Workbook = workbook ?? throw new ArgumentNullException( nameof( workbook ) );
		Range = range ?? throw new ArgumentNullException( nameof( range ) );
	}

	public IExcelRange Range { get; }
	public Workbook Workbook { get; }

	IExcelAddress IExcelAddress.WithWorkbook( Workbook workbook )
		=> WithWorkbook( workbook );

	/// <summary>
	/// Null sorts before any address, and the same instance compares as 0 without looking at its
	/// parts.
	/// </summary>
	public int CompareTo( IExcelAddress? other )
	{
		if( other is null )
		{
			return 1;
		}

		if( this == other )
		{
			return 0;
		}

		var compareRanges = Range.CompareTo( other.Range );

		if( compareRanges != 0 )
		{
			return compareRanges;
		}

		return Workbook.CompareTo( other.Workbook );
	}


	public bool Equals( ExcelAddress? other )
	{
		if( other == null )
		{
			return false;
		}

		if( this == other )
		{
			return true;
		}

		// Ranges are compared with IsDataEqual and workbooks with their own Equals.
		return Range.IsDataEqual( other.Range ) && Equals( Workbook, other.Workbook );
	}

	public bool Equals( IExcelAddress? other )
		=> other is ExcelAddress address && Equals( address );

	public override bool Equals( object? obj )
		=> obj is ExcelAddress address && Equals( address );

	public override int GetHashCode()
		=> HashCode.Combine( Range, Workbook );

	public bool IsDataEqual( IExcelAddress? other )
		=> Equals( other );

	public IExcelAddress WithRange( IExcelRange range )
	{
		// Only the same range instance short-circuits, so an equal but distinct range still yields
		// a new address.
		if( ReferenceEquals( Range, range ) )
		{
			return this;
		}

		return new ExcelAddress( Workbook, range );
	}

	public ExcelAddress WithWorkbook( Workbook workbook )
	{
		if( ReferenceEquals( Workbook, workbook ) )
		{
			return this;
		}

		return new ExcelAddress( workbook, Range );
	}

	public sealed class Serializer : CompositeSerializer<ExcelAddress>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMigration<Range>( 0 );
			RegisterMigration<string>( 1 );
			RegisterMember<Workbook>( 2, nameof( Workbook ) );
			RegisterMember<IExcelRange>( 3, nameof( Range ) );
		}

		protected override void Migrate( Dratanor.Serialization.Composites.IMigrationMessage message )
		{
			base.Migrate( message );

			// If field 3 is absent the data is in the old layout: fields 0 and 1 must both be
			// present, and they are wrapped into a SpecificExcelRange that is written into field
			// 3.
			if( !message.IsExplicitlySet( 3 ) )
			{
				if( !message.IsExplicitlySet( 0 ) || !message.IsExplicitlySet( 1 ) )
				{
					throw new System.InvalidOperationException( $"Migration failed. Neither the old fields [{0}, {1}] nor the new [{3}] serialization field is set." );
				}

				var oldRange = message.GetMemberValue<Range>( 0 );
				var oldWorkbook = message.GetMemberValue<string>( 1 );

				var newRange = new SpecificExcelRange( oldWorkbook, oldRange );
				message.OverwriteValue( 3, newRange );
			}
		}
	}
}
