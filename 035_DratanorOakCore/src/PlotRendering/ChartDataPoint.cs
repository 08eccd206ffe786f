/*
 * Holds one chart value together with its category and series indexes, style and label. It also
 * resolves the series key from the annotation on the syntax node that the series path currently
 * points at.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ChartDataPoint
{
    public ChartDataPoint(
        ISyntaxNodePath seriesSyntaxNodePath,
        int categoryIndex,
        int seriesIndex,
        double? dataPoint,
        IChartElementStyle style,
        ChartLabel label)
    {
        // A null value is allowed, while NaN is rejected, so a present value is always a real
        // number or an infinity.
        if (dataPoint.HasValue && double.IsNaN(dataPoint.Value))
        {
            throw new ArgumentException("Cannot be NaN", nameof(dataPoint));
        }

        SeriesSyntaxNodePath = seriesSyntaxNodePath;
        CategoryIndex = categoryIndex;
        SeriesIndex = seriesIndex;
        DataPoint = dataPoint;
        Label = label;
        Style = style;
    }

    public int CategoryIndex { get; }

    public double? DataPoint { get; }

    public ChartLabel Label { get; }

    public int SeriesIndex { get; }

    public ISyntaxNodePath SeriesSyntaxNodePath { get; }

    public IChartElementStyle Style { get; }

    /// <summary>
    /// Falls back to SeriesKey.Empty when the current node's annotation is not a plot series
    /// annotation.
    /// </summary>
    public SeriesKey TryGetSeriesKey()
        => SeriesSyntaxNodePath.Current.Annotation is IPlotSeriesAnnotation annotation ? annotation.Key : SeriesKey.Empty;
}
