using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

/// <summary>
/// A span of row numbers from a first to a last one, less the spans skipped.
/// </summary>
public sealed class ConstrainedRowSpan : ConstrainedSpan, IRowDimensionSpan
{
	public ConstrainedRowSpan( ExcelSpan span, ImmutableArray<ExcelSpan> skip ) : base( span, skip ) { }

	public ConstrainedRowSpan( int start, int end ) : this( new ExcelSpan( start, end ), ImmutableArray<ExcelSpan>.Empty ) { }

	public new class Serializer : CompositeSerializer<ConstrainedRowSpan>
	{
		protected override void Configure()
			=> SkipConstructor = true;
	}
}
