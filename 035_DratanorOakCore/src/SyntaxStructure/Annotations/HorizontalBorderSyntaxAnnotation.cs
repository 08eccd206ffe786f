/*
 * Border annotation for one horizontal segment of a table: it records the row gap and the column
 * it sits in, by index and by key, together with the row keys north and south of it.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class HorizontalBorderSyntaxAnnotation : IBorderAnnotation
{
	public HorizontalBorderSyntaxAnnotation(
		ISyntaxNodeProducer producer,
		int rowGapIndex,
		int columnIndex,
		StructureDimensionKey columnKey,
		StructureDimensionKey? northRowKey,
		StructureDimensionKey? southRowKey)
	{
		Producer = producer;
		RowGapIndex = rowGapIndex;
		ColumnIndex = columnIndex;
		ColumnKey = columnKey;
		NorthRowKey = northRowKey;
		SouthRowKey = southRowKey;
	}

	public int ColumnIndex { get; }
	public StructureDimensionKey ColumnKey { get; }
	public FilterDomain Domain => FilterDomain.None;
	public bool IsFilled { get; }
	/// <summary>
	/// Either row key may be null, and the producer is stored without a null check.
	/// </summary>
	public StructureDimensionKey? NorthRowKey { get; }
	public ISyntaxNodeProducer Producer { get; }
	public int RowGapIndex { get; }
	public StructureDimensionKey? SouthRowKey { get; }
}
