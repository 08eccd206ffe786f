/*
 * Converts the series of a PowerPoint chart into a grid of text cells and wraps that grid in an
 * embedded data service. GetChartDataPack reads each series' values, name, axis group, label flags
 * and chart type. It takes the category names from the first series whose X values are not all
 * empty. GetDataService lays the pack out with an empty corner cell, one header cell per series
 * and per category, and the values in between, then attaches dimension definitions. InvertDataPack
 * swaps series and categories, and GenerateRawDataScatter flattens scatter points into a
 * four-column table.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Oak.Core.Services;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint;
using Dratanor.PowerPoint.Augmentation;
using ChartType = Dratanor.Office.Augmentation.ChartType;
using IDataLabelCollection = Dratanor.PowerPoint.Augmentation.IDataLabelCollection;
using ISeriesCollection = Dratanor.PowerPoint.Augmentation.ISeriesCollection;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters
{
    public class ChartDataConverter
    {
        public record BubbleData(Text Label, Text X, Text Y, Text Size, Text Group);        
        
        /// <summary>
        /// SeriesCount and CategoryCount are stored separately, so they need not match Series.Count
        /// or CategoryNames.Length. ReadSeriesData skips series without values while SeriesCount
        /// stays the collection count, and category names come straight from X values.
        /// </summary>
        public class ChartDataPack
        {
            public ChartDataPack(ImmutableList<Series> series, Text[] categoryNames, int seriesCount, int categoryCount)
            {
                Series = series;
                CategoryNames = categoryNames;
                CategoryCount = categoryCount;
                SeriesCount = seriesCount;
            }

            public int CategoryCount { get; }
            public Text[] CategoryNames { get; }
            public int SeriesCount { get; }
            public ImmutableList<Series> Series { get; }
        }

        public class Series
        {
            /// <summary>
            /// Data holds one text per category, and LabelVisible holds one ShowValue flag per data
            /// label of the source series.
            /// </summary>
            public Series(Text[] data, Text name, AxisGroup axisAffinity, bool[] labelVisible, ChartType chartType)
            {
                Data = data;
                Name = name;
                AxisAffinity = axisAffinity;
                LabelVisible = labelVisible;
                SeriesChartType = chartType;
            }

            public AxisGroup AxisAffinity { get; }
            public Text[] Data { get; set; }
            public bool[] LabelVisible { get; set; }
            public Text Name { get; set; }
            public ChartType SeriesChartType { get; set; }
        }

        /// <summary>
        /// A single static parser is shared by every conversion, with Excel number-format parsing
        /// for formatted values.
        /// </summary>
        static readonly ExcelDataParser Parser = new(new ExcelNumberFormatParser());

        /// <summary>
        /// Turns a raw chart value into Text with an empty style, applying numberFormat when one is
        /// given.
        /// </summary>
        public static Text CreateContent(object value, string? numberFormat = null) =>
            Parser.ParseObject(value, numberFormat, TextStyle.Empty, null);

        public static RawData<ContentCell> GenerateRawDataScatter(ISeriesCollection seriesCollection,
            string? categoryNumberFormat = null)
        {
            // Each value is paired with the X value at the same index, if there is one. Points
            // missing either X or Y are dropped.
            var seriesInfo = seriesCollection
                    .SelectMany(
                        serie =>
                            serie.Values.Value.Select(
                                (v, i) => (serie.Name, v, serie.XValues.HasValue ? serie.XValues.Value.ElementAtOrDefault(i) : default)
                            )
                    )
                    .Where(s => s.Item3 != null && s.Item2 != null)
                ;

            // The table has four columns and one row per kept point, with the header written
            // before any rows. seriesInfo is lazy, so Count and ForEach each walk the series
            // collection again.
            var builder = new ChartExampleDataFactory.ChartDataBuilder(4, seriesInfo.Count());
            ChartExampleDataFactory.BuildScatterDefinitionHeader(builder);
            // Each point row is X value, Y value, an empty third cell, then the series name.
            seriesInfo.ForEach(s =>
                builder.AddSeries(s.Name!, new object?[] { s.Item3, s.v, null, s.Name }));
            
            return builder.ToRawData();
        }

        public static ChartDataPack GetChartDataPack(ISeriesCollection seriesCollection,
            string? categoryNumberFormat = null)
        {
            // This counts every series in the collection, including ones ReadSeriesData drops
            // because they have no values.
            var seriesCount = seriesCollection.Count;
            var series = ReadSeriesData(seriesCollection, seriesCount);
            // The longest series sets the category count. PopulateSeries fills the cells past the
            // end of a shorter series with empty text.
            var categoryCount = series.Count > 0 ? series.Max(x => x.Data.Length) : 0;
            // The returned array may be longer or shorter than categoryCount when it comes from X
            // values. GetDataService trims it with Take.
            var categoryNames = ReadCategoryValues(seriesCollection, seriesCount, categoryCount, categoryNumberFormat);

            return new ChartDataPack(series, categoryNames, seriesCount, categoryCount);
        }

        public static IDataService GetDataService(ChartDataPack chartData, DataServiceKey dataServiceKey)
        {
            var categoryCount = chartData.CategoryCount;
            var seriesCount = chartData.SeriesCount;

            // Each dimension gets one extra slot for headers. Cell [0,0] is the empty corner, [0,
            // s+1] holds series names and [c+1, 0] holds category names.
            var rawDataBuilder = new RawData<ContentCell>.Builder(categoryCount + 1, seriesCount + 1)
                { [0, 0] = new(Text.Empty, InteriorStyle.Empty) };

            PopulateSeries(rawDataBuilder, chartData.Series, categoryCount);
            // Take drops names past categoryCount. If there are fewer names, the remaining header
            // cells are not written here.
            PopulateCategoryNames(rawDataBuilder, chartData.CategoryNames.Take(categoryCount).ToArray());
            // The sizes passed include the header slot, so the spans cover headers and data.
            var embeddedData = CreateEmbeddedData(rawDataBuilder, categoryCount + 1, seriesCount + 1);

            return EmbeddedDataService.Create(dataServiceKey, embeddedData);
        }

        public static IDataService GetDataService(RawData<ContentCell> rawData, DataServiceKey dataServiceKey)
        {
            var embeddedData = new EmbeddedData(rawData.ToDenseDataStorage(), rawData.Columns.Length + 1, rawData.Rows.Length + 1);
            return EmbeddedDataService.Create(dataServiceKey, embeddedData);
        }

        /// <summary>
        /// Swaps the two axes. For example, 2 series of 3 values become 3 series of 2 values, where
        /// new series i holds value i of every old series. Missing values are padded with empty
        /// text, and the old category name i, or empty text, becomes its name.
        /// </summary>
        public static ChartDataPack InvertDataPack(ChartDataPack dataPack)
        {
            var categoryCount = dataPack.CategoryCount;
            var seriesCount = dataPack.Series.Count;
            var invertedCategoryNames = dataPack.Series.Select(x => x.Name).ToArray();
            var invertedSeries = ImmutableList.CreateBuilder<Series>();
            
            // With no series the result has no series and no category names, while the counts are
            // still swapped.
            if (seriesCount > 0)
            {
                for (var i = 0; i < categoryCount; i++)
                {
                    // Every inverted series copies the axis group, label flags and chart type of
                    // the first original series.
                    var serie = dataPack.Series[0];
                    var dataValue = dataPack.Series.Select(x => i < x.Data.Length ? x.Data[i] : Text.Empty).ToArray();
                    invertedSeries.Add(new Series(dataValue, i < dataPack.CategoryNames.Length ? dataPack.CategoryNames[i] : Text.Empty, serie.AxisAffinity, serie.LabelVisible, serie.SeriesChartType));
                }
            }
            
            // The counts are swapped: the old category count becomes the new series count and the
            // other way around.
            return new ChartDataPack(invertedSeries.ToImmutable(), invertedCategoryNames, categoryCount, seriesCount);
        }
        
        /// <summary>
        /// Both spans start at 1 and run over the full given counts, with every position visible
        /// and R1C1 references. The data is stamped with the current UTC time before conversion.
        /// </summary>
        private static EmbeddedData CreateEmbeddedData(RawData<ContentCell>.Builder builder, int categoryCount,
            int seriesCount)
        {
            var columnSpan = new ConstrainedColumnSpan(new ExcelSpan(1, categoryCount),
                ImmutableArray<ExcelSpan>.Empty);
            var rowSpan = new ConstrainedRowSpan(new ExcelSpan(1, seriesCount), ImmutableArray<ExcelSpan>.Empty);

            var keyMappingStrategy = new RelativeDataKeyMappingStrategy();
            var columnDimensionDefinitions =
                keyMappingStrategy.CreateColumnDefinitions(columnSpan, AllVisible(categoryCount), XlReferenceStyle.R1C1);
            var rowDimensionDefinitions =
                keyMappingStrategy.CreateRowDefinitions(rowSpan, AllVisible(seriesCount), XlReferenceStyle.R1C1);

            return new ExternalData(
                    builder.ToImmutable(columnDimensionDefinitions, rowDimensionDefinitions).ToDenseDataStorage(),
                    DateTime.UtcNow)
                .ToEmbeddedData();
        }

        private static ImmutableArray<bool> AllVisible(int count) => Enumerable.Repeat(true, count).ToImmutableArray();

        /// <summary>
        /// Yields each data label's ShowValue flag in label order.
        /// </summary>
        private static IEnumerable<bool> GetLabelVisibility(IDataLabelCollection dataLabelCollection)
        {
            for (var i = 0; i < dataLabelCollection.Count; i++)
            {
                yield return dataLabelCollection[i].ShowValue;
            }
        }

        /// <summary>
        /// With no data or no labels, every flag is false, one per value. Otherwise the length
        /// follows the label count rather than the value count.
        /// </summary>
        private static IEnumerable<bool> GetLabelVisibility(Text[] data, IDataLabelCollection dataLabelCollection)
            => data.Any() && dataLabelCollection.Count > 0
                ? GetLabelVisibility(dataLabelCollection)
                : Enumerable.Repeat(false, data.Length);

        private static void PopulateCategoryNames(RawData<ContentCell>.Builder builder, Text[] categoryNames)
        {
            for (var i = 0; i < categoryNames.Length; i++)
            {
                builder[i + 1, 0] = new(categoryNames[i], InteriorStyle.Empty);
            }
        }

        private static void PopulateSeries(RawData<ContentCell>.Builder builder, ImmutableList<Series> series,
            int categoryCount)
        {
            for (var s = 0; s < series.Count; s++)
            {
                var sery = series[s];
                builder[0, s + 1] = new(sery.Name, InteriorStyle.Empty);
                for (var c = 0; c < categoryCount; c++)
                {
                    builder[c + 1, s + 1] = new(c < sery.Data.Length ? sery.Data[c] : Text.Empty, InteriorStyle.Empty);
                }
            }
        }

        private static bool Empty(Text x)
            => x == Text.Empty;

        /// <summary>
        /// Returns the X values of the first series that has any non-empty X value. For example, if
        /// series 0 has only empty X values and series 1 has Q1 and Q2, it returns Q1 and Q2. If no
        /// series qualifies, it returns categoryCount empty names.
        /// </summary>
        private static Text[] ReadCategoryValues(ISeriesCollection seriesCollection, int seriesCount,
            int categoryCount, string? categoryNumberFormat)
        {
            for (var s = 0; s < seriesCount; s++)
            {
                var categories = seriesCollection[s].XValues;
                if (categories.HasValue)
                {
                    // The query is lazy, so values are parsed once by All and again by ToArray.
                    var categoryValues = categories.Value.Select(x => CreateContent(x, categoryNumberFormat));

                    if (!categoryValues.All(Empty))
                    {
                        return categoryValues.ToArray();
                    }
                }
            }

            return Enumerable.Repeat(Text.Empty, categoryCount).ToArray();
        }

        /// <summary>
        /// Series whose Values are absent are skipped, so a position in the result can differ from
        /// the same series' index in the collection.
        /// </summary>
        private static ImmutableList<Series> ReadSeriesData(ISeriesCollection seriesCollection, int seriesCount)
        {
            var series = ImmutableList.CreateBuilder<Series>();
            for (var s = 0; s < seriesCount; s++)
            {
                var serie = seriesCollection[s];
                var values = serie.Values;
                if (values.HasValue)
                {
                    // Values are parsed without a number format, unlike category values.
                    var seriesValues = values.Value.Select(x => CreateContent(x)).ToArray();
                    var newSeries = new Series(
                        seriesValues,
                        Parser.ParseString(serie.Name, null, TextStyle.Empty),
                        serie.AxisGroup,
                        GetLabelVisibility(seriesValues, serie.DataLabels).ToArray(),
                        serie.ChartType
                    );
                    series.Add(newSeries);
                }
            }

            return series.ToImmutable();
        }
    }
}
