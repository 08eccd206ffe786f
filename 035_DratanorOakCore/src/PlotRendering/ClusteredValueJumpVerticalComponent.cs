/*
 * Places value-jump markers for a clustered chart whose values run along x, building
 * ValueJumpArrangeData from two bars and passing it to ValueJumpModule.ArrangeVertical. The
 * component keeps no state, so it is used through Instance and takes the bar container on each
 * call. Arrange handles one auxiliary, and ArrangeCluster handles a group that shares one end bar.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Dratanor.Foundation.EnumExtensions;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ClusteredValueJumpVerticalComponent
{
    public static readonly ClusteredValueJumpVerticalComponent Instance = new();
    private ClusteredValueJumpVerticalComponent() { }

    /// <summary>
    /// Returns null if either bar is missing. An endBarPoint passed in skips the lookup of the end
    /// bar.
    /// </summary>
    private ValueJumpArrangeData CreateArrangeData(ClusteredValueJumpAuxiliary auxiliary, ICategoricalPlotVector vector, ICategoricalPlotSpace space, IValuePointContainer<BarPoint> valuePoints, BarPoint endBarPoint = null)
    {
        var startPoint = valuePoints.GetBarPoint(auxiliary.FromCategoryIndex, auxiliary.FromSeriesIndex);
        endBarPoint ??= valuePoints.GetBarPoint(auxiliary.ToCategoryIndex, auxiliary.ToSeriesIndex);

        if (startPoint is null || endBarPoint is null)
            return null;
        // The jump's level is the clustered offset added to Origo.X.
        var offset = space.Origo.X + AuxiliaryModule.CalculateClusteredOffset(vector, space.ValueAxis, auxiliary);
        var startValue = (startPoint.Bounds.Top + startPoint.Bounds.Bottom) / 2;
        var endValue = (endBarPoint.Bounds.Top + endBarPoint.Bounds.Bottom) / 2;

        // Each end sits 4 units right of its bar's right edge, at the bar's vertical middle, but
        // never left of the space. For example, a right edge of 30 with a space left of 40 gives x
        // 40.
        var startX = Math.Max(startPoint.Bounds.Right + 4, space.Bounds.Left);
        var endX = Math.Max(endBarPoint.Bounds.Right + 4, space.Bounds.Left);

        var startPoint2 = new Point(startX, startValue);
        var endPoint2 = new Point(endX, endValue);

        return ValueJumpArrangeData.Create(
           auxiliary,
           startPoint2,
           endPoint2,
           offset,
           ChartDirection.Vertical);
    }

    public IPlotArrangeMap ArrangeCluster(
        IEnumerable<IPlotAuxiliary> auxiliaries,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        IValuePointContainer<BarPoint> valuePoints,
        IPlotArrangeMap arrangeMap)
    {
        // Unlike Arrange, the group path requires a PlotVectorVertical rather than any categorical
        // vector; otherwise the map is returned as is.
        if (vectorPackage.Space is not ICategoricalPlotSpace space)
            return arrangeMap;
        if (vectorPackage.PlotVector is not PlotVectorVertical vector)
            return arrangeMap;
        var filtered = auxiliaries.OfType<ClusteredValueJumpAuxiliary>().Memoize();

        // All auxiliaries target the first one's end bar. Those whose start bar is missing produce
        // null and are dropped.
        var endPoint = valuePoints.GetBarPoint(filtered.First().ToCategoryIndex, filtered.First().ToSeriesIndex);
        IEnumerable<ValueJumpArrangeData> arrangeData = filtered
            .Select(x => CreateArrangeData(x, vector, space, valuePoints, endPoint))
            .ExceptNulls();

        // The group is passed with the true flag, unlike the single call in Arrange.
        arrangeMap = ValueJumpModule.ArrangeVertical(arrangeMap, arrangeData, true);
        return arrangeMap;
    }

    public IPlotArrangeMap Arrange(
        ClusteredValueJumpAuxiliary auxiliary,
        PlotVectorArrangePackage vectorPackage,
        IValuePointContainer<BarPoint> valuePoints,
        IPlotArrangeMap arrangeMap)
    {
        var space = vectorPackage.Space as ICategoricalPlotSpace;
        if (space is null)
            return arrangeMap;
        var vector = vectorPackage.PlotVector as ICategoricalPlotVector;
        if (vector is null)
            return arrangeMap;

        // A null result means a bar was missing, and the map is left unchanged.
        var arrangeData = CreateArrangeData(auxiliary, vector, space, valuePoints);
        if (arrangeData is null)
            return arrangeMap;
        arrangeMap = ValueJumpModule.ArrangeVertical(arrangeMap, arrangeData);
        return arrangeMap;
    }
}
