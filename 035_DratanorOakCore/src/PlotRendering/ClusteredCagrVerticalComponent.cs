/*
 * Adds a CAGR line element to an arrange map for a chart whose values run along x, linking one bar
 * (picked by series and category) to another. Arrange looks up both bars and returns the map
 * unchanged when anything is missing or clipped. It then places the line ends in one of two ways:
 * the legacy way derives x from offsets along the value axis, and the other derives x from peaks
 * measured over the map itself. In both, CagrArrangeModule.ArrangeRoots takes the line ends and
 * root points and returns possibly moved ends and an updated map, and those results must be used
 * before the line element is created. The component keeps no state and is used through Instance.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Grunt.Chromatics;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ClusteredCagrVerticalComponent
{
    /// <summary>
    /// This is the single shared instance; the private constructor blocks any others, which works
    /// because the class holds no state.
    /// </summary>
    public static readonly ClusteredCagrVerticalComponent Instance = new();
    private ClusteredCagrVerticalComponent() { }

    /// <summary>
    /// Start x is origoX + pushUp, end x adds slope on top of that, and each y is the vertical
    /// middle of its bar. For example, origoX 50, pushUp 20 and slope 10 give x 70 and 80, and a
    /// bar from top 100 to bottom 140 gives y 120.
    /// </summary>
    private static (Point start, Point end) GetCagrRenderingPositions(
        double pushUp,
        double slope,
        double origoX,
        BarPoint startBar,
        BarPoint endBar)
    {

        var verticalStartPos = origoX + pushUp;
        var verticalEndPos = slope + origoX + pushUp;
        var startLayout = (startBar.Bounds.Top + startBar.Bounds.Bottom) / 2;
        var endLayout = (endBar.Bounds.Top + endBar.Bounds.Bottom) / 2;

        return
        (
            new Point(verticalStartPos, startLayout),
            new Point(verticalEndPos, endLayout)
        );
    }

    private IPlotArrangeMap LegacyArrange(
        ICategoricalPlotVector vector,
        ICategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap,
        ClusteredCagrAuxiliary auxiliary,
        BarPoint startBarPoint,
        BarPoint endBarPoint)
    {
        // MaxCagrOffset lifts both ends off the origin, while VerticalHeight is added to the end
        // only, so the line is tilted by that amount.
        var offsets = ClusteredCagrModule.LegacyCalculateCagrOffset(vector, space.ValueAxis, auxiliary);
        var adjusted = GetCagrRenderingPositions(
            offsets.MaxCagrOffset,
            offsets.VerticalHeight,
            space.Origo.X,
            startBarPoint,
            endBarPoint);

        // Root points sit at the origin plus each bar's FromValue or ToValue offset, at the same y
        // as the line ends, so ArrangeRoots can join the line back to the bars.
        var startPoint = new Point(space.Origo.X + offsets.FromValue, adjusted.start.Y);
        var endPoint = new Point(space.Origo.X + offsets.ToValue, adjusted.end.Y);

        (adjusted.start, adjusted.end, arrangeMap) = CagrArrangeModule.ArrangeRoots(
            auxiliary,
            arrangeMap,
            adjusted.start,
            adjusted.end,
            startPoint,
            endPoint,
            vector.ChartDirection);
        
        // The ends reassigned by ArrangeRoots are used here; using the earlier positions would
        // lose its adjustments.
        var cagrLinePoints = new[] { adjusted.start, adjusted.end };
        var debugRect = Rectangle.From(cagrLinePoints);
        var cagrLineElement = CagrLineMapElement.Create(adjusted.start, adjusted.end, auxiliary);

        return arrangeMap
            .Add(cagrLineElement);
    }

    /// <summary>
    /// The map is returned unchanged, with nothing added, unless the space and vector are
    /// categorical, both series exist by index, and each series has a bar at its category index.
    /// </summary>
    public IPlotArrangeMap Arrange(ClusteredCagrAuxiliary auxiliary, PlotVectorArrangePackage vectorPackage, ValuePointContainerClustered<BarPoint> valuePoints, IPlotArrangeMap arrangeMap)
    {
        var space = vectorPackage.Space as ICategoricalPlotSpace;
        if (space is null)
            return arrangeMap;
        var vector = vectorPackage.PlotVector as ICategoricalPlotVector;
        if (vector is null)
            return arrangeMap;

        var startSeries = valuePoints.Series.FirstOrDefault(x => x.SeriesIndex == auxiliary.FromSeriesIndex);
        var endSeries = valuePoints.Series.FirstOrDefault(x => x.SeriesIndex == auxiliary.ToSeriesIndex);
        if (startSeries is null || endSeries is null)
            return arrangeMap;

        var startBarPoint = startSeries.Values.FirstOrDefault(x => x.CategoryIndex == auxiliary.FromCategoryIndex);
        var endBarPoint = endSeries.Values.FirstOrDefault(x => x.CategoryIndex == auxiliary.ToCategoryIndex);
        if (startBarPoint is null || endBarPoint is null)
            return arrangeMap;

        // This applies only to a continuous category axis. If either position is clipped, or the
        // axis returns no position (null compares unequal to None), no line is drawn.
        if (space.CategoryAxis is IContinuousCategoryAxis contCatAxis &&
            (contCatAxis.GetUnclippedPosition(startBarPoint.SeriesIndex)?.ClippingLocation != ClippingLocation.None ||
             contCatAxis.GetUnclippedPosition(endBarPoint.SeriesIndex)?.ClippingLocation != ClippingLocation.None))
        {
            return arrangeMap;
        }
        // When map-based placement is off, the legacy offset path is taken instead.
        if (auxiliary.ArrangeMapBasedCagrPosition is false)
            return LegacyArrange(vector, space, arrangeMap, auxiliary, startBarPoint, endBarPoint);

        // On this path, x for each end comes from peaks computed against what the map already
        // holds, and y comes from the bar centers.
        var peaksMapRelative = ClusteredCagrModule.CalculatePeaks(vector, arrangeMap, auxiliary);
        var peakStartMapRelative = peaksMapRelative.FromOffset;
        var peakEndMapRelative = peaksMapRelative.ToOffset;
        var verticalStartPos = new Point(peakStartMapRelative, startBarPoint.Bounds.CenterY);
        var verticalEndPos = new Point(peakEndMapRelative, endBarPoint.Bounds.CenterY);

        // Roots sit at each bar's right edge, where the bar ends along x.
        var barStartPos = new Point(startBarPoint.Bounds.Right, startBarPoint.Bounds.CenterY);
        var barEndPos = new Point(endBarPoint.Bounds.Right, endBarPoint.Bounds.CenterY);
        (verticalStartPos, verticalEndPos, arrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, verticalStartPos, verticalEndPos, barStartPos, barEndPos, vector.ChartDirection);

        var cagrLinePoints = new[] { verticalStartPos, verticalEndPos };
        var debugRect = Rectangle.From(cagrLinePoints);
        var cagrLineElement = CagrLineMapElement.Create(verticalStartPos, verticalEndPos, auxiliary);

        return arrangeMap
            .Add(cagrLineElement);
    }
}
