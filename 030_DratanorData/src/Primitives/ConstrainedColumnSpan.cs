using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

/// <summary>
/// A span of column numbers from a first to a last one, less the spans skipped.
/// </summary>
public sealed class ConstrainedColumnSpan : ConstrainedSpan, IColumnDimensionSpan
{
	public ConstrainedColumnSpan( ExcelSpan span, ImmutableArray<ExcelSpan> skip ) : base( span, skip ) { }

	public ConstrainedColumnSpan( int start, int end ) : this( new ExcelSpan( start, end ), ImmutableArray<ExcelSpan>.Empty ) { }

	public new class Serializer : CompositeSerializer<ConstrainedColumnSpan>
	{
		protected override void Configure()
			=> SkipConstructor = true;
	}
}
