/*
 * Inclusive one-based span from First to Last that is validated on construction and compared by
 * both bounds.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

public struct ExcelSpan
{
	public ExcelSpan( int first, int last )
	{
		if( first < 1 )
		{
			throw new ArgumentException( "First must be at least 1", nameof( first ) );
		}

		if( last < first )
		{
			throw new ArgumentException( $"Last '{last}' cannot be smaller than first '{first}'" ); 
		}

		First = first;
		Last = last;
	}

	/// <summary>
	/// Both bounds are inclusive, so First 3 and Last 5 give a Count of 3.
	/// </summary>
	public int Count
		=> Last - First + 1;

	public int First { get; }

	/// <summary>
	/// The constructor rejects a First of 0, so 0..0 only arises from default(ExcelSpan).
	/// </summary>
	public bool IsDefault
		=> First == 0 && Last == 0;

	public int Last { get; }

	public bool Equals( ExcelSpan other )
		=> First == other.First && Last == other.Last;

	public override bool Equals( object? obj )
	{
		if( obj == null )
		{
			return false;
		}

		// Rejects anything that is not an ExcelSpan before the unboxing cast.
		if( obj.GetType() != GetType() )
		{
			return false;
		}

		return Equals( (ExcelSpan)obj );
	}

	public override int GetHashCode()
		=> HashCode.Combine( First, Last );

	public sealed class Serializer : CompositeSerializer<ExcelSpan>
	{
		protected override void Configure()
		{
			this.SkipConstructor = true;
			RegisterMember<int>( 0, nameof( First ) );
			RegisterMember<int>( 1, nameof( Last ) );
		}
	}
}
