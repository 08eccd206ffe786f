/*
 * Base for spans that cover a whole dimension, from 1 up to the MaxSpan that each subclass fixes.
 * Nothing is stored, because count, end, indexing and enumeration are all computed from MaxSpan.
 * Two spans are equal exactly when they have the same runtime type.
 */
using System.Collections;
using System.Collections.Generic;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

public abstract class FullSpan : IDimensionSpan
{
	public int Count => MaxSpan;

	public int End => MaxSpan;

	public int Start => 1;

	public int this[int index]
	{
		get
		{
			// Takes a zero-based position and returns the one-based value, so index 0 gives 1 and
			// index MaxSpan - 1 gives MaxSpan.
			if( index < 0 || index >= MaxSpan )
			{
				throw new System.IndexOutOfRangeException();
			}

			return index + 1;
		}
	}

	protected abstract int MaxSpan { get; }

	IEnumerator IEnumerable.GetEnumerator()
		=> GetEnumerator();

	public bool Equals( FullSpan? other )
	{
		if( other == null )
		{
			return false;
		}

		if( this == other )
		{
			return true;
		}

		return other.GetType() == this.GetType();
	}

	public override bool Equals( object? obj )
	{
		if( obj == null )
		{
			return false;
		}

		if( this == obj )
		{
			return true;
		}

		if( obj.GetType() != GetType() )
		{
			return false;
		}

		return Equals( (FullSpan)obj );
	}

	public IEnumerator<int> GetEnumerator()
	{
		for( int i = 1; i <= MaxSpan; ++i )
		{
			yield return i;
		}
	}

	/// <summary>
	/// Equal spans share a type and so share MaxSpan, which keeps the hash consistent with
	/// equality.
	/// </summary>
	public override int GetHashCode()
		=> MaxSpan;

	public class Serializer : CompositeSerializer<FullSpan>
	{
		protected override void Configure()
			=> SkipConstructor = true;
	}
}
