/*
 * Builds placeholder table data: a grid whose first row and first column hold headers, whose
 * corner cell holds a label and whose other cells stay empty. TableDataBuilder fills a RawData
 * builder cell by cell, then ToRawData attaches freshly keyed column and row axes. CreateData
 * wraps the result as dense embedded data, and CreateDataService wraps that in an embedded data
 * service.
 */
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.Services;

public sealed class TableExampleDataFactory : ITableExampleDataFactory
{
    public sealed class TableDataBuilder
    {
        private readonly int _columnCount;
        private readonly int _rowCount;
        private readonly RawData<ContentCell>.Builder _builder;

        public TableDataBuilder(int columnCount, int rowCount)
        {
            _columnCount = columnCount;
            _rowCount = rowCount;
            _builder = RawData<ContentCell>.CreateBuilder(columnCount, rowCount);
        }

        private static ContentCell ContentCellFrom(object? value) => new(ContentFrom(value), InteriorStyle.Empty, null);

        /// <summary>
        /// Doubles, floats and ints become a single number run with the default format; strings
        /// become plain text; null and any other type become empty text.
        /// </summary>
        private static Text ContentFrom(object? value) => value switch
        {
            double d => Text.FromInline(
                new NumberRun(
                    new Number(d, CompositeNumberFormat.Default),
                    TextStyle.Empty)),
            float f => Text.FromInline(
                new NumberRun(
                    new Number(f, CompositeNumberFormat.Default),
                    TextStyle.Empty)),
            int i => Text.FromInline(
                new NumberRun(
                    new Number(i, CompositeNumberFormat.Default),
                    TextStyle.Empty)),
            string s => Text.FromString(s),
            _ => Text.Empty
        };

        /// <summary>
        /// Fills row 0 from column 1 onward, because cell (0, 0) belongs to the nugget; with
        /// columnCount 4 the callback sees 1, 2 and 3.
        /// </summary>
        public void SetColumnHeaders(Func<int, object?> value)
        {
            for (var c = 1; c < _columnCount; c++)
            {
                _builder[c, 0] = ContentCellFrom(value(c));
            }
        }

        /// <summary>
        /// Covers only body cells with c and r both at least 1, leaving the header row and header
        /// column untouched.
        /// </summary>
        public void SetContent(Func<int, int, object?> value)
        {
            for(var c = 1; c < _columnCount; c++)
            {
                for(var r = 1; r < _rowCount; r++)
                {
                    _builder[c, r] = ContentCellFrom(value(c, r));
                }
            }
        }

        public void SetNugget(object? value)
        {
            _builder[0, 0] = ContentCellFrom(value);
        }

        public void SetRowHeaders(Func<int, object?> value)
        {
            for (var r = 1; r < _rowCount; r++)
            {
                _builder[0, r] = ContentCellFrom(value(r));
            }
        }

        /// <summary>
        /// Each call makes new GUID-keyed axes, so two calls on one builder give different
        /// dimension keys; axis names are 1-based, C1 to Cn and R1 to Rn.
        /// </summary>
        public RawData<ContentCell> ToRawData()
        {
            ImmutableArray<DataDimensionDefinition>.Builder columnAxes = ImmutableArray.CreateBuilder<DataDimensionDefinition>(_columnCount);
            for (var c = 0; c < _columnCount; c++)
            {
                columnAxes.Add(new DataDimensionDefinition(new DataDimensionKey(Guid.NewGuid()), $"C{c + 1}", true));
            }

            ImmutableArray<DataDimensionDefinition>.Builder rowAxes = ImmutableArray.CreateBuilder<DataDimensionDefinition>(_rowCount);
            for (var r = 0; r < _rowCount; r++)
            {
                rowAxes.Add(new DataDimensionDefinition(new DataDimensionKey(Guid.NewGuid()), $"R{r + 1}", true));
            }

            return _builder.ToImmutable(columnAxes.MoveToImmutable(), rowAxes.MoveToImmutable());
        }
    }

    /// <summary>
    /// For 3 columns and 2 rows: the corner holds "Example Data", the headers are "Column 1",
    /// "Column 2" and "Row 1", and the body cells (1, 1) and (2, 1) get empty text.
    /// </summary>
    private static RawData<ContentCell> GenerateRawDataStandard(int columnCount, int rowCount)
    {
        var builder = new TableDataBuilder(columnCount, rowCount);
        
        builder.SetNugget("Example Data");
        builder.SetColumnHeaders(i => $"Column {i}");
        builder.SetRowHeaders(i => $"Row {i}");
        builder.SetContent((c, r) => null);

        return builder.ToRawData();
    }

    public EmbeddedData CreateData(int columnCount, int rowCount)
    {
        var data = GenerateRawDataStandard(columnCount, rowCount);

        return new EmbeddedData(data.ToDenseDataStorage(), data.Columns.Length + 1, data.Rows.Length + 1);
    }

    /// <summary>
    /// Each call builds new data and asks DataServiceKey.CreateUnique for a fresh key.
    /// </summary>
    public IDataService CreateDataService(int columnCount, int rowCount)
    {
        var data = CreateData(columnCount, rowCount);

        return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), data);
    }
}
