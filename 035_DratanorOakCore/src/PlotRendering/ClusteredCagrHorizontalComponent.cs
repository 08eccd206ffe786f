/*
 * Places a horizontal CAGR line between two bars of a clustered chart. Arrange finds the start and
 * end bars in the stored value points by series index and category index. It returns the map
 * unchanged if the space or vector is not categorical, if a bar is missing, or if either position
 * is clipped. It then sets heights in one of two ways: a legacy offset calculation measured from
 * the origin, or peak heights read from the arrange map. Both ways send their points through
 * CagrArrangeModule.ArrangeRoots and add one line element to the returned map.
 */
using System.Diagnostics;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The horizontal part of a Clustered CAGR aux, calculating and rendering the horizontal line between bars.
/// </summary>
/// <remarks>Bound to CAGR Number, since calculation depends on amount of data points.</remarks>
public sealed class ClusteredCagrHorizontalComponent
{
    /// <summary>
    /// Bar points searched on every Arrange call to find the two bars the line connects.
    /// </summary>
    private readonly IValuePointContainer<BarPoint> _valuePoints;

    public static ClusteredCagrHorizontalComponent FromBarPoint(IValuePointContainer<BarPoint> valuePoints)
    {
        return new ClusteredCagrHorizontalComponent(valuePoints);
    }

    private ClusteredCagrHorizontalComponent(IValuePointContainer<BarPoint> valuePoints)
    {
        _valuePoints = valuePoints;
    }

    /// <summary>
    /// X is the centre of each bar, the mean of Left and Right. Y is taken up from the origin: the
    /// start is raised by pushUp and the end by pushUp plus slope. For example, origoY 300, pushUp
    /// 40 and slope 20 give startY 260 and endY 240.
    /// </summary>
    private static (Point startPoint, Point endpoint) GetCagrRenderingPositions(double pushUp, double slope, double origoY, BarPoint startBar, BarPoint endBar)
    {
        var startBarCenter = (startBar.Bounds.Left + startBar.Bounds.Right) / 2d;
        var endBarCenter = (endBar.Bounds.Left + endBar.Bounds.Right) / 2d;
        var startY = origoY - pushUp;
        var endY = -slope + origoY - pushUp;

        return (new Point(startBarCenter, startY), new Point(endBarCenter, endY));
    }

    private IPlotArrangeMap LegacyArrange(IPlotArrangeMap arrangeMap, ICategoricalPlotVector vector, ICategoricalPlotSpace space, ClusteredCagrAuxiliary auxiliary, BarPoint startBarPoint, BarPoint endBarPoint)
    {
        var (pushUp, slope, cpOffsetStart, cpOffsetEnd) = ClusteredCagrModule.LegacyCalculateCagrOffset(vector, space.ValueAxis, auxiliary);
        var (start, end) = GetCagrRenderingPositions(pushUp, slope, space.Origo.Y, startBarPoint, endBarPoint);

        _ = space.Bounds;

        // The second pair of points keeps each line end's X and takes its height from a separate
        // offset above the origin. ArrangeRoots receives these and returns the start, end and map
        // to use from here on.
        var cp1 = new Point(start.X, space.Origo.Y - cpOffsetStart);
        var cp2 = new Point(end.X, space.Origo.Y - cpOffsetEnd);

        (start, end, arrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, start, end, cp1, cp2, vector.ChartDirection);

        _ = Rectangle.From([start, end]);
        var lineElement = CagrLineMapElement.Create(start, end, auxiliary);
        arrangeMap = arrangeMap.Add(lineElement);
        return arrangeMap;
    }

    public IPlotArrangeMap Arrange(ClusteredCagrAuxiliary auxiliary, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
    {
        if (vectorPackage.Space is not ICategoricalPlotSpace space)
            return arrangeMap;

        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
            return arrangeMap;

        // FirstOrDefault takes the first series whose index matches, so any later duplicates are
        // ignored.
        var fromSeries = _valuePoints.Series.FirstOrDefault(x => x.SeriesIndex == auxiliary.FromSeriesIndex);
        var toSeries = _valuePoints.Series.FirstOrDefault(x => x.SeriesIndex == auxiliary.ToSeriesIndex);

        Debug.Assert(fromSeries != null, "The starting series was not found in value points");
        Debug.Assert(toSeries != null, "The starting series was not found in value points");

        // Debug.Assert only runs in debug builds, so the null-conditional lookups and the check
        // below are what stop a missing series or bar in release builds.
        var startBarPoint = fromSeries?.Values.FirstOrDefault(x => x.CategoryIndex == auxiliary.FromCategoryIndex);
        var endBarPoint = toSeries?.Values.FirstOrDefault(x => x.CategoryIndex == auxiliary.ToCategoryIndex);

        Debug.Assert(startBarPoint != null, "The point corresponding to the start category could not be found ");
        Debug.Assert(endBarPoint != null, "The point corresponding to the end category could not be found ");

        if (startBarPoint == null || endBarPoint == null)
            return arrangeMap;

        // Do not attempt rendering if either point is (partly) clipped.
        if (space.CategoryAxis is IContinuousCategoryAxis axis &&
            (axis.GetUnclippedPosition(startBarPoint.SeriesIndex)?.ClippingLocation != ClippingLocation.None ||
             axis.GetUnclippedPosition(endBarPoint.SeriesIndex)?.ClippingLocation != ClippingLocation.None))
        {
            // This branch is also taken when GetUnclippedPosition returns null, because null
            // compares unequal to ClippingLocation.None.
            return arrangeMap;
        }

        if (!auxiliary.ArrangeMapBasedCagrPosition)
        {
            return LegacyArrange(arrangeMap, vector, space, auxiliary, startBarPoint, endBarPoint);
        }

        var (startPeakY, endpeakY) = ClusteredCagrModule.CalculatePeaks(vector, arrangeMap, auxiliary);

        // The line ends sit at the bar centres at the peak heights, and the bar tops form the
        // second pair. In the legacy route the line points fill the first two slots of
        // ArrangeRoots and the origin-based points fill the other two; here that order is
        // reversed.
        var startCp = new Point(startBarPoint.Bounds.CenterX, startPeakY);
        var endCp = new Point(endBarPoint.Bounds.CenterX, endpeakY);

        var startPoint = new Point(startCp.X, startBarPoint.Bounds.Top);
        var endPoint = new Point(endCp.X, endBarPoint.Bounds.Top);
        
        (startCp, endCp, arrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, startCp, endCp, startPoint, endPoint, vector.ChartDirection);
        
        _ = Rectangle.From([startCp, endCp]);
        // The line is drawn between the points returned by ArrangeRoots, not the peak points
        // computed above.
        var lineElement = CagrLineMapElement.Create(startCp, endCp, auxiliary);
        arrangeMap = arrangeMap.Add(lineElement);
        return arrangeMap;
    }
}
