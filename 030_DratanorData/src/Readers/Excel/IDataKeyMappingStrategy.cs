/*
 * Builds column and row definitions for a span of a sheet, given one visibility flag per position.
 * Each axis has two overloads, one taking a reference style and one taking explicit names. Unlike
 * the count-based strategy that the API converter uses, this one works on spans and supports data
 * equality.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Data.Readers.Excel;

public interface IDataKeyMappingStrategy : IDataEquatable<IDataKeyMappingStrategy> {
  ImmutableArray<DataDimensionDefinition> CreateColumnDefinitions(IColumnDimensionSpan columns, ImmutableArray<bool> visibility, XlReferenceStyle referenceStyle);
  ImmutableArray<DataDimensionDefinition> CreateColumnDefinitions(IColumnDimensionSpan columns, ImmutableArray<bool> visibility, ImmutableArray<string> columnNames);
  ImmutableArray<DataDimensionDefinition> CreateRowDefinitions(IRowDimensionSpan rows, ImmutableArray<bool> visibility, XlReferenceStyle referenceStyle);
  ImmutableArray<DataDimensionDefinition> CreateRowDefinitions(IRowDimensionSpan rows, ImmutableArray<bool> visibility, ImmutableArray<string> rowNames);
}
