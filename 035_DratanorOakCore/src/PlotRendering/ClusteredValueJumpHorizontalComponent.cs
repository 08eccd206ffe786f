/*
 * Places value-jump markers for a clustered chart whose values run along y, turning a pair of bars
 * picked by auxiliary indices into ValueJumpArrangeData and passing it to
 * ValueJumpModule.ArrangeHorizontal. The component keeps the bar container it was built with and
 * reads every bar from it, so each instance is tied to one set of value points. Arrange handles
 * one auxiliary, and ArrangeCluster handles a group that shares one end bar. CalculateSpacing
 * reports how much room the jump and its label need.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ClusteredValueJumpHorizontalComponent
{
    private readonly IValuePointContainer<BarPoint> _valuePoints;
    /// <summary>
    /// The end of the spacing is the clustered offset plus the label height, with height 0 when
    /// there is no label. For example, offset 12 and label height 8 give (0, 20); the start is
    /// always 0.
    /// </summary>
    public static (double start, double end) CalculateSpacing(
        ClusteredValueJumpAuxiliary auxiliary,
        PlotVectorHorizontal vector,
        IValueAxis axis)
    {
        var joinedOffset = AuxiliaryModule.CalculateClusteredOffset(vector, axis, auxiliary);
        var labelHeight = auxiliary.Label?.Size.Height ?? 0;
        var textOffset = joinedOffset + labelHeight;
        return (0, textOffset);
    }

    public static ClusteredValueJumpHorizontalComponent FromBarPoint(IValuePointContainer<BarPoint> valuePoints)
        => new(valuePoints);
    private ClusteredValueJumpHorizontalComponent(IValuePointContainer<BarPoint> valuePoints)
    {
        _valuePoints = valuePoints;
    }

    /// <summary>
    /// Returns null when either bar cannot be found. A toBarPoint passed in replaces the lookup of
    /// the end bar.
    /// </summary>
    private ValueJumpArrangeData CreateArrangeData(ClusteredValueJumpAuxiliary auxiliary, ICategoricalPlotVector vector, ICategoricalPlotSpace space, BarPoint toBarPoint = null)
    {
        var startPoint = _valuePoints.GetBarPoint(auxiliary.FromCategoryIndex, auxiliary.FromSeriesIndex);
        toBarPoint ??= _valuePoints.GetBarPoint(auxiliary.ToCategoryIndex, auxiliary.ToSeriesIndex);
        if (startPoint is null || toBarPoint is null)
            return null;
        // The jump's level sits the clustered offset away from the origin, subtracted from
        // Origo.Y.
        var offset = space.Origo.Y - AuxiliaryModule.CalculateClusteredOffset(vector, space.ValueAxis, auxiliary);
        var startX = (startPoint.Bounds.Left + startPoint.Bounds.Right) / 2;
        // Each end sits at its bar's horizontal middle, 4 units above the bar top, capped at the
        // space bottom. For example, a top of 200 gives 196, and with a space bottom of 180 the
        // result is 180.
        var startY = Math.Min(startPoint.Bounds.Top - 4, space.Bounds.Bottom);
        var endX = (toBarPoint.Bounds.Left + toBarPoint.Bounds.Right) / 2;
        var endY = Math.Min(toBarPoint.Bounds.Top - 4, space.Bounds.Bottom);

        return ValueJumpArrangeData.Create(
           auxiliary,
           new Point(startX, startY),
           new Point(endX, endY),
           offset,
           ChartDirection.Horizontal);
    }

    /// <summary>
    /// Gives the distance between the two series indices, or 0 for auxiliaries that are not
    /// clustered; for example, series 1 to 4 gives 3.
    /// </summary>
    private int SeriesSpan(ICategoricalPlotAuxiliary auxiliary)
    {
        if (auxiliary is not IClusteredPlotAuxiliary clustered)
            return 0;
        return Math.Abs(clustered.ToSeriesIndex - clustered.FromSeriesIndex);
    }

    public IPlotArrangeMap ArrangeCluster(
        IEnumerable<IPlotAuxiliary> auxiliaries,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        IPlotArrangeMap arrangeMap)
    {
        var space = vectorPackage.Space as ICategoricalPlotSpace;
        if (space is null)
            return arrangeMap;
        var vector = vectorPackage.PlotVector as ICategoricalPlotVector;
        if (vector is null)
            return arrangeMap;
        var filtered = auxiliaries.OfType<ClusteredValueJumpAuxiliary>().Memoize();
        // Every auxiliary in the group is aimed at the end bar of the first one, so they all
        // converge on one bar. Auxiliaries whose start bar is missing yield null and are dropped.
        var toBarPoint = _valuePoints.GetBarPoint(filtered.First().ToCategoryIndex, filtered.First().ToSeriesIndex);
        IEnumerable<ValueJumpArrangeData> arrangeData = filtered
            .Select(x => CreateArrangeData(x, vector, space, toBarPoint))
            .ExceptNulls();

        // The group is passed with the extra true flag, unlike the single-auxiliary call in
        // Arrange.
        arrangeMap = ValueJumpModule.ArrangeHorizontal(arrangeMap, arrangeData, true);
        return arrangeMap;
    }

    public IPlotArrangeMap Arrange(ClusteredValueJumpAuxiliary auxiliary, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
    {
        var space = vectorPackage.Space as ICategoricalPlotSpace;
        if (space is null)
            return arrangeMap;
        var vector = vectorPackage.PlotVector as ICategoricalPlotVector;
        if (vector is null)
            return arrangeMap;

        // If a bar is missing, the map is left as it was.
        var arrangeData = CreateArrangeData(auxiliary, vector, space);
        if (arrangeData is null)
            return arrangeMap;
        arrangeMap = ValueJumpModule.ArrangeHorizontal(arrangeMap, arrangeData);
        return arrangeMap;
    }
}
