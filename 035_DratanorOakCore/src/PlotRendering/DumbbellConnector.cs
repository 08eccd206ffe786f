/*
 * Holds an immutable connector segment for one dumbbell category, running from the min point to
 * the max point. Create validates both point locations, keeps each end's series index as
 * MinSeriesIndex and MaxSeriesIndex, and sets SeriesIndex to 0. Because the constructor is
 * private, Create is the only way to build one.
 */
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class DumbbellConnector : IValuePoint
{
    public static DumbbellConnector Create(DumbbellPoint maxPoint, DumbbellPoint minPoint, DumbbellPlotElementStyle style, ChartLabel label, ClippingLocation clipping, int categoryIndex, ISyntaxNodePath nodeKey) {
        // Start always comes from the min point and End from the max point, whatever their order
        // on screen.
        var start = minPoint.Location.ValidateArgument(nameof(minPoint.Location));
        var end = maxPoint.Location.ValidateArgument(nameof(maxPoint.Location));
        return new DumbbellConnector(start, end, style, label, clipping, categoryIndex, 0, nodeKey, minPoint.SeriesIndex, maxPoint.SeriesIndex);
    }

    private DumbbellConnector(Point start, Point end, DumbbellPlotElementStyle style, ChartLabel label, ClippingLocation clipping, int categoryIndex, int seriesIndex, ISyntaxNodePath nodeKey, int minSeriesIndex, int maxSeriesIndex) {
        Start = start;
        End = end;
        Style = style;
        Label = label;
        CategoryIndex = categoryIndex;
        // Always 0 when built through Create; the two ends are identified by MinSeriesIndex and
        // MaxSeriesIndex.
        SeriesIndex = seriesIndex;
        Clipping = clipping;
        NodeKey = nodeKey;
        MinSeriesIndex = minSeriesIndex;
        MaxSeriesIndex = maxSeriesIndex;
    }

    public int CategoryIndex { get; }
    public ClippingLocation Clipping { get; }
    public Point End { get; }
    public ChartLabel Label { get; }
    public int MaxSeriesIndex { get; }
    public int MinSeriesIndex { get; }
    public ISyntaxNodePath NodeKey { get; }
    public int SeriesIndex { get; }
    public Point Start { get; }
    public DumbbellPlotElementStyle Style { get; }
}
