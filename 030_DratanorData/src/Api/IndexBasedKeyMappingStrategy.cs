/*
 * Builds dimension definitions for a number of columns or rows, one per zero-based position. Each
 * definition gets a key made from its index and direction and a label from the spreadsheet
 * helper's A1-style naming.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using JetBrains.Annotations;

namespace Dratanor.Data.Api;

[PublicAPI]
public sealed class IndexBasedKeyMappingStrategy : IDataKeyMappingStrategy
{
    /// <summary>
    /// The label helper is given index + 1, so position 0 is named from one-based position 1. A
    /// count of zero gives an empty array. Row definitions below follow the same scheme with the
    /// row direction and row names.
    /// </summary>
    public ImmutableArray<DataDimensionDefinition> CreateColumnDefinitions(int count) => Enumerable.Range(0, count).Select(index => new DataDimensionDefinition(DataDimensionKey.CreateDataDimensionKey(index, DataDirection.Columns, true), ExcelHelper.GetColumnName(index + 1, XlReferenceStyle.A1), true)).ToImmutableArray();
    public ImmutableArray<DataDimensionDefinition> CreateRowDefinitions(int count) => Enumerable.Range(0, count).Select(index => new DataDimensionDefinition(DataDimensionKey.CreateDataDimensionKey(index, DataDirection.Rows, true), ExcelHelper.GetRowName(index + 1, XlReferenceStyle.A1), true)).ToImmutableArray();
}
