using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

/// <summary>
/// Stores a span as sorted inflection points: kept runs are [ips[0], ips[1]), [ips[2], ips[3]) and
/// so on, each end exclusive.
/// </summary>
public abstract class ConstrainedSpan : IDimensionSpan
{
	public ConstrainedSpan( ExcelSpan span, ImmutableArray<ExcelSpan> skip )
	{
		( var ips, var count ) = TallyAndValidate( span, skip );

		_inflectionPoints = ips;
		_count = count;
	}

	private readonly int _count;
	private readonly int[] _inflectionPoints;

	public int Count => _count;

	public int End
		=> _inflectionPoints[^1] - 1;

	public int Start
		=> _inflectionPoints[0];

	IEnumerator IEnumerable.GetEnumerator()
		=> GetEnumerator();

	/// <summary>
	/// Skips must be sorted, non-overlapping and inside the span. Example: span 1..10, skip 3..4
	/// gives points [1,3,5,11] and count 8.
	/// </summary>
	private static ( int[] InflectionPoints, int Count ) TallyAndValidate( ExcelSpan span, ImmutableArray<ExcelSpan> skip )
	{
		if( skip.IsEmpty )
		{
			return ( [ span.First, span.Last + 1 ], span.Count );
		}

		var ips = new List<int>( ( 1 + skip.Length ) * 2 );
		ips.Add( span.First );

		var cursor = span.First;
		var count = span.Count;

		// Fails when the first skip starts before the span.
		if( skip[0].First < cursor )
		{
			throw new System.InvalidOperationException( "Skipped regions cannot exist before the start of the bounds." );
		}

		foreach( var s in skip )
		{
			// Because the cursor sits just past the previous skip, an unsorted or overlapping skip
			// fails here.
			if( s.First < cursor )
			{
				throw new System.InvalidOperationException( "Skipped regions cannot overlap." );
			}

			// A skip that starts right where the last kept run was due to begin leaves that run
			// empty, so its start point is dropped instead of adding a zero-length pair.
			if( s.First == cursor )
			{
				ips.RemoveAt( ips.Count - 1 );
			}
			else
			{
				ips.Add( s.First );
			}

			ips.Add( s.Last + 1 );
			cursor = s.Last + 1;
			// Count drops by the skip's own length and only stays correct because overlaps were
			// rejected above.
			count -= s.Last - s.First + 1;
		}

		if( cursor > ( span.Last + 1 ) )
		{
			throw new System.InvalidOperationException( "Skipped regions cannot exist after the end of the bounds." );
		}

		// A skip reaching the span's last index ends the final run. Example: span 1..10, skip
		// 8..10 gives [1,8].
		if( cursor == ( span.Last + 1 ) )
		{
			ips.RemoveAt( ips.Count - 1 ); // there was a final ip that would just close off the final array, which is a wasted element
		}
		else
		{
			ips.Add( span.Last + 1 );
		}

		return ( ips.ToArray(), count );
	}

	public bool Equals( ConstrainedSpan? other )
	{
		if( other == null )
		{
			return false;
		}

		// This is a reference check, since the == operator is not overloaded here.
		if( this == other )
		{
			return true;
		}

		return _count == other._count && _inflectionPoints.SequenceEqual( other._inflectionPoints );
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

		return Equals( (ConstrainedSpan)obj );
	}

	/// <summary>
	/// Walks the points in pairs. A skip covering the whole span leaves an empty array and this
	/// enumerator would then index past its end.
	/// </summary>
	public IEnumerator<int> GetEnumerator()
	{
		int index = 0;

		do
		{
			var current = _inflectionPoints[index++];
			var next = _inflectionPoints[index++];

			for( int i = current; i < next; ++i )
			{
				yield return i;
			}
		} while( ( index + 1 ) < _inflectionPoints.Length );
	}

	/// <summary>
	/// The hash uses only the count and the outer points. Equal spans still hash equally because
	/// equality also compares every point.
	/// </summary>
	public override int GetHashCode()
	{
		return System.HashCode.Combine( _count, _inflectionPoints[0], _inflectionPoints[^1] );
	}

	public class Serializer : CompositeSerializer<ConstrainedSpan>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<int[]>( 0, nameof( _inflectionPoints ) );
			// The count is not stored. It is rebuilt on load by enumerating the restored points.
			RegisterInitialization<int>( nameof( _count ), i => i.Count() );
		}
	}
}
