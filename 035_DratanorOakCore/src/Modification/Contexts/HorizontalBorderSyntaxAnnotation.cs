/*
 * Annotates a horizontal border segment by the gap between rows it lies in and the column it
 * spans, with no filter domain.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class HorizontalBorderSyntaxAnnotation : IBorderAnnotation
	{
		public HorizontalBorderSyntaxAnnotation(ISyntaxNodeProducer producer, int rowGapIndex, int columnIndex)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			// Both indices are stored as given, with no range check; negative values are accepted.
			RowGapIndex = rowGapIndex;
			ColumnIndex = columnIndex;
		}

		public int ColumnIndex { get; }
		public FilterDomain Domain => FilterDomain.None;
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
		public int RowGapIndex { get; }
	}
}
