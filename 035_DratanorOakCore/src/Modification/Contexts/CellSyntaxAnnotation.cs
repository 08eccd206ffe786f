/*
 * Immutable Cells-domain annotation describing one table cell: its column and row index, structure
 * key, column and row span, and column and row dimension type, plus its producer and data pointer.
 * Spans default to 1 and both types to Content. The With methods return new instances copying
 * every other value, so the constructor's null checks on producer and data pointer run again.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class CellSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
	{
		public bool IsFilled { get; } = true;

		/// <summary>
		/// Indexes and spans are stored with no range check, so zero or negative values pass
		/// through unchanged.
		/// </summary>
		public CellSyntaxAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, int columnIndex,
									int rowIndex, CellStructureKey structureKey, int columnSpan = 1, int rowSpan = 1,
									DimensionType columnType = DimensionType.Content,
									DimensionType rowType = DimensionType.Content)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
			ColumnIndex = columnIndex;
			RowIndex = rowIndex;
			StructureKey = structureKey;
			ColumnSpan = columnSpan;
			RowSpan = rowSpan;
			ColumnType = columnType;
			RowType = rowType;
		}

		public int ColumnIndex { get; }
		public int ColumnSpan { get; }
		public DimensionType ColumnType { get; }
		public IDataPointer DataPointer { get; }

		public FilterDomain Domain => FilterDomain.Cells;

		public ISyntaxNodeProducer Producer { get; }
		public int RowIndex { get; }
		public int RowSpan { get; }
		public DimensionType RowType { get; }
		public CellStructureKey StructureKey { get; }

		public CellSyntaxAnnotation WithColumnSpan(int columnSpan)
		{
			// Only the column span changes; e.g. a cell at column 2, row 3 with spans 1 and 1
			// becomes two columns wide and still starts at column 2.
			return new CellSyntaxAnnotation(Producer, DataPointer, ColumnIndex, RowIndex, StructureKey, columnSpan, RowSpan, ColumnType, RowType);
		}

		public CellSyntaxAnnotation WithRowSpan(int rowSpan)
		{
			return new CellSyntaxAnnotation(Producer, DataPointer, ColumnIndex, RowIndex, StructureKey, ColumnSpan, rowSpan, ColumnType, RowType);
		}

		public CellSyntaxAnnotation WithSpan(int columnSpan, int rowSpan)
		{
			// Same result as WithColumnSpan followed by WithRowSpan, but built with a single
			// constructor call.
			return new CellSyntaxAnnotation(Producer, DataPointer, ColumnIndex, RowIndex, StructureKey, columnSpan, rowSpan, ColumnType, RowType);
		}
	}
}
