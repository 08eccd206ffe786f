/*
 * Copies the fill colors of a chart's series and points onto a ChartObject's plot definition.
 * UpdateChartColors first gathers each series that has values into a Series record. It then
 * reduces each record to one brush when the whole series shares a color, and writes that brush as
 * a series-level fill. Series without a shared brush get point-level fills instead. Every color
 * goes through GetColorPointer, which prefers a matching theme color over a literal one, and each
 * apply step returns a ChartObject that Aggregate threads into the next step.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters {
    public class ChartColorConverter {
        /// <summary>
        /// Flattened base-by-variation grid of theme colors, with base index as the outer loop and
        /// variation as the inner one, so a color lookup returns the earliest base index when
        /// several entries share a color.
        /// </summary>
        private readonly ImmutableArray<ThemeColor> _themeColors;
        private readonly ImmutableArray<ThemeBaseIndex> _themeIndices;
        private readonly ImmutableArray<ThemeVariationIndex> _themeVariations;

        public ChartColorConverter(IColorSwatchSource colorSource) {
            _themeIndices = Enum.GetValues(typeof(ThemeBaseIndex)).Cast<ThemeBaseIndex>().ToImmutableArray();
            _themeVariations = Enum.GetValues(typeof(ThemeVariationIndex)).Cast<ThemeVariationIndex>().ToImmutableArray();
            _themeColors = _themeIndices.SelectMany(i => _themeVariations.Select(v => colorSource.PageColors[i, v])).ToImmutableArray();
        }

        /// <summary>
        /// Returns one brush only when the series has a single solid color. Line charts use the
        /// series-level brush. Other types seed with the first point's solid brush, keep it while
        /// each point equals it, and drop to null at the first mismatch; Matches then keeps it
        /// null. Example: points red, red, blue give null, and a series with no points also gives
        /// null.
        /// </summary>
        private SolidColorBrush? GetSeriesBrush(Series points) {
            var chartType = points.ChartType;
            if (IsSeriesColorChart(chartType)) return points.SeriesBrush as SolidColorBrush;
            return points.SeriesPointBrush.Aggregate(
                FirstOrDefaultBrush(points.SeriesPointBrush),
                (SolidColorBrush? seedBrush, IFillBrush pointBrush) => Matches(seedBrush, pointBrush) ? seedBrush : null);
        }

        private static SolidColorBrush? FirstOrDefaultBrush(IEnumerable<IFillBrush> brushes)
            => brushes.FirstOrDefault() as SolidColorBrush;

        private static bool Matches(SolidColorBrush? first, IFillBrush second)
            => first is not null && second is not null && second.Equals(first);

        /// <summary>
        /// Runs the process on the current plot definition, then rebuilds the structure and the
        /// chart object around the result.
        /// </summary>
        private ChartObject SetColorOnPlot(ChartObject chartObject, IProcess<IPlotDefinition, IPlotDefinition> process)
            => process.Resolve(chartObject.Structure.PlotDefinition)
                .Pipe(chartObject.Structure.WithPlotDefinition)
                .Pipe(chartObject.WithStructure);

        public ChartObject ApplyColorToPoint(ChartObject chartObject, IColorPointer pointer, SeriesKey seriesKey, StructureDimensionKey categoryKey) {
            var dataPointId = new DataPointCustomizationTarget(seriesKey, categoryKey);
            var action = new SetStaticFillColorProcess(pointer, dataPointId);
            return SetColorOnPlot(chartObject, action);
        }

        public ChartObject ApplyColorToSeries(ChartObject chartObject, IColorPointer pointer, SeriesKey seriesKey) {
            var seriesId = new SeriesCustomizationTarget(seriesKey);
            var action = new SetStaticFillColorProcess(pointer, seriesId);
            return SetColorOnPlot(chartObject, action);
        }

        public IColorPointer GetColorPointer(Color color) {
            // The cast to the nullable type makes "no match" come out as null rather than a
            // default ThemeColor, so the switch sends it to a literal color pointer.
            var pageColor = _themeColors.Where(c => c.Color.Equals(color)).Cast<ThemeColor?>().FirstOrDefault();
            return pageColor switch {
                not null => new PageColorPointer(pageColor.Value.BaseIndex, pageColor.Value.VariationIndex),
                _ => ColorPointer.FromColor(color),
            };
        }

        /// <summary>
        /// Line and line-with-markers charts are colored by their line, so their color comes from
        /// the line format, with a missing transparency read as 0. Other types return the fill
        /// brush, which may be null.
        /// </summary>
        public IFillBrush? GetSeriesColor(ISeries series, ChartType chartType) {
            if (IsSeriesColorChart(chartType)) {
                var color = series.Format.Line.Color;
                if (color is null) return null;
                var transparency = series.Format.Line.Transparency ?? 0.0f;
                return SolidColorBrush.FromRGBT(color.Value, transparency);
            }

            return series.Format.Fill.FillBrush;
        }

        public bool IsSeriesColorChart(ChartType chartType)
            => chartType is ChartType.xlLine or ChartType.xlLineMarkers;

        public bool ShouldSetPointBrush(Series points)
            => !IsSeriesColorChart(points.ChartType);

        public ChartObject UpdateChartColors(IChart chart, ChartObject chartObject, ChartStructure.Snapshot snapshot) {
            // Memoize keeps the series enumeration from running twice when both passes walk it.
            // Series without values have no series in the converted data, so they are skipped.
            var charts = chart.SeriesCollection.Where(series => series.Values.HasValue).Select((series, seriesIndex) => GetSeriesInformation(series, seriesIndex)).Memoize()
                .Select(x => (x.SeriesIndex, x, GetSeriesBrush(x)));

            // A series with a uniform brush gets one series-level fill. Its SeriesIndex is counted
            // after the HasValue filter and indexes the snapshot's series list.
            var firstLevel = charts
                .Where(x => x.Item3 is not null)
                .Select(x => (OfficeRGBExtensions.ToColor(x.Item3!.Color), Key: snapshot.PlotDefinition.Series.Items[x.Item1].Key))
                .Select(x => (GetColorPointer(x.Item1), x.Key))
                .Aggregate(chartObject, (current, x) => ApplyColorToSeries(current, x.Item1, x.Key));

            // The remaining series, except line charts, are colored point by point, with each
            // point's position used as its category index. Non-solid point brushes are skipped.
            // This pass starts from firstLevel, so both passes build on one object.
            var secondLevel = charts
                .Where(x => x.Item3 is null && ShouldSetPointBrush(x.Item2))
                .SelectMany(x => x.Item2.SeriesPointBrush.Select((point, CategoryIndex) => (point as SolidColorBrush, SeriesIndex: x.Item1, CategoryIndex)))
                .Where(x => x.Item1 is not null)
                .Select(x => (GetColorPointer(OfficeRGBExtensions.ToColor(x.Item1!.Color)), x.Item2, x.Item3))
                .Aggregate(firstLevel, (current, x) =>
                    ApplyColorToPoint(current, x.Item1, snapshot.PlotDefinition.Series.Items[x.Item2].Key, snapshot.Categories.Categories[x.Item3].StructureKey));

            return secondLevel;
        }

        /// <summary>
        /// Spreads the first series' point colors across series: point i colors series i at the
        /// first category. It needs at least one series and one category, because First throws on
        /// an empty sequence.
        /// </summary>
        public ChartObject UpdateTastyColors(IChart chart, ChartObject chartObject, ChartStructure.Snapshot snapshot) {
            var points = chart.SeriesCollection.First().Points.Select(point => point.Format.Fill.FillBrush);
            var key = snapshot.Categories.Categories.First().StructureKey;

            return points.Cast<SolidColorBrush>().Select((b, i) => (b, i))
                .Aggregate(
                    chartObject,
                    (a, b) => ApplyColorToPoint(a, GetColorPointer(b.b.Color.ToColor()), snapshot.PlotDefinition.Series.Items[b.i].Key, key));
        }

        /// <summary>
        /// Packs the chart type, the series-level color and the per-point fills that GetSeriesBrush
        /// and the point pass read. The index is the series' position among the series that have
        /// values.
        /// </summary>
        private Series GetSeriesInformation(ISeries series, int index) {
            var chartType = series.ChartType;
            var seriesPointBrush = series.Points.Select(point => point.Format.Fill.FillBrush);
            var seriesBrush = GetSeriesColor(series, chartType);
            return new Series(index, chartType, seriesBrush, seriesPointBrush);
        }

        public sealed record Series(int SeriesIndex, ChartType ChartType, IFillBrush? SeriesBrush, IEnumerable<IFillBrush> SeriesPointBrush);
    }
}
