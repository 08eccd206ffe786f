using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.Services;

public sealed class ChartExampleDataFactory
{
    /// <summary>
    /// Column 0 holds each row's series name and row 0 the column headers; the values of a series
    /// fill one row from column 1. The counts given are those of the values and the series, so
    /// the data is one column and one row larger.
    /// </summary>
    public sealed class ChartDataBuilder
    {
        private readonly int _columnCount;
        private readonly int _rowCount;
        private readonly RawData<ContentCell>.Builder _builder;
        private int _nextRow = 1;

        public ChartDataBuilder(int columnCount, int rowCount)
        {
            _columnCount = columnCount + 1;
            _rowCount = rowCount + 1;
            _builder = RawData<ContentCell>.CreateBuilder(_columnCount, _rowCount);
        }

        private static ContentCell ContentCellFrom(object? value) => new(ContentFrom(value), InteriorStyle.Empty, null);

        /// <summary>
        /// Numbers become number runs with the default format, text stays as it is and strings
        /// become plain text. Null and any other type become empty text.
        /// </summary>
        private static Text ContentFrom(object? value) => value switch
        {
            Text text => text,
            double d => Text.FromInline(new NumberRun(new Number(d, CompositeNumberFormat.Default), TextStyle.Empty)),
            int i => Text.FromInline(new NumberRun(new Number(i, CompositeNumberFormat.Default), TextStyle.Empty)),
            string s => Text.FromString(s),
            _ => Text.Empty
        };

        public void AddSeries(string name, object?[] values)
        {
            _builder[0, _nextRow] = ContentCellFrom(name);
            for (var c = 0; c < values.Length && c + 1 < _columnCount; c++)
            {
                _builder[c + 1, _nextRow] = ContentCellFrom(values[c]);
            }

            _nextRow++;
        }

        public void SetHeaders(params object?[] headers)
        {
            for (var c = 0; c < headers.Length && c < _columnCount; c++)
            {
                _builder[c, 0] = ContentCellFrom(headers[c]);
            }
        }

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
    /// The roles a scatter plot reads by column: the point's label, then X, Y, Size and Group.
    /// </summary>
    public static void BuildScatterDefinitionHeader(ChartDataBuilder builder)
    {
        builder.SetHeaders("Label", "X", "Y", "Size", "Group");
    }
}
