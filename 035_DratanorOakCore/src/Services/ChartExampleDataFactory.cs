using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// The example data a new chart starts with: for scatter and bubble charts, points with their X, Y, size and group; for
/// pie and donut charts, one series over four categories; for every other plot type, three series over four categories.
/// </summary>
public sealed class ChartExampleDataFactory : IChartExampleDataFactory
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

    private static RawData<ContentCell> CreateRawData(PlotType plotType)
    {
        switch (plotType)
        {
            case PlotType.Scatter:
            case PlotType.Bubble:
                var points = new ChartDataBuilder(4, 4);
                BuildScatterDefinitionHeader(points);
                points.AddSeries("Point 1", new object?[] { 1.0, 2.0, 3.0, "Group 1" });
                points.AddSeries("Point 2", new object?[] { 2.0, 4.0, 1.0, "Group 1" });
                points.AddSeries("Point 3", new object?[] { 3.0, 1.0, 2.0, "Group 2" });
                points.AddSeries("Point 4", new object?[] { 4.0, 3.0, 4.0, "Group 2" });
                return points.ToRawData();
            case PlotType.Pie:
            case PlotType.Donut:
                var slices = new ChartDataBuilder(4, 1);
                slices.SetHeaders(null, "Category 1", "Category 2", "Category 3", "Category 4");
                slices.AddSeries("Series 1", new object?[] { 40.0, 30.0, 20.0, 10.0 });
                return slices.ToRawData();
            default:
                var series = new ChartDataBuilder(4, 3);
                series.SetHeaders(null, "Category 1", "Category 2", "Category 3", "Category 4");
                series.AddSeries("Series 1", new object?[] { 10.0, 12.0, 14.0, 16.0 });
                series.AddSeries("Series 2", new object?[] { 8.0, 9.0, 11.0, 10.0 });
                series.AddSeries("Series 3", new object?[] { 5.0, 7.0, 6.0, 8.0 });
                return series.ToRawData();
        }
    }

    public EmbeddedOverridableData CreateData(PlotType plotType)
    {
        var data = CreateRawData(plotType);
        return new EmbeddedOverridableData(new EmbeddedData(data.ToDenseDataStorage()));
    }

    /// <summary>
    /// Each call builds new data under a new unique service key.
    /// </summary>
    public IDataService CreateDataService(PlotType plotType)
    {
        var data = CreateRawData(plotType);
        return EmbeddedDataService.Create(DataServiceKey.CreateUnique(), new EmbeddedData(data.ToDenseDataStorage()));
    }
}
