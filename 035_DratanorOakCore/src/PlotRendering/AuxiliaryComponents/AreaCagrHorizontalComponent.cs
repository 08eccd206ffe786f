/*
 * Places a CAGR line for a horizontal area chart between two category positions and appends it to
 * the arrange map. Arrange checks the plot space, the plot vector and both categories first; any
 * failed check returns the map unchanged. Legacy mode computes heights from value-axis offsets
 * measured from the origin. Map-based mode reads the first area map element already in the arrange
 * map, so that element must be arranged before this component runs. Both modes pass their points
 * through CagrArrangeModule.ArrangeRoots before adding a CagrLineMapElement.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;

public sealed class AreaCagrHorizontalComponent : IAuxiliaryComponentHorizontal<StackedCagrAuxiliary>
{
    /// <summary>
    /// The class has no fields, so one shared instance serves every chart.
    /// </summary>
    public static readonly AreaCagrHorizontalComponent Instance = new();

    /// <summary>
    /// Legacy positioning: positions CAGR below the axis based on fixed offset calculation.
    /// </summary>
    private static IPlotArrangeMap LegacyArrange(
        ICategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap,
        PlotVectorHorizontal vector,
        Category fromCategory,
        Category toCategory,
        StackedCagrAuxiliary auxiliary)
    {
        var categoryAxis = space.CategoryAxis;
        var fromX = categoryAxis.GetCategoryPosition(fromCategory);
        var toX = categoryAxis.GetCategoryPosition(toCategory);

        var (fromOffset, toOffset, fromRootOffset, toRootOffset) =
            StackedCagrModule.LegacyCalculateCagrOffset(vector.Categories, space.ValueAxis, auxiliary);

        // With origin Y 200, fromOffset 30 and toOffset 10, fromY is 170 and toY is 160. The to
        // end is offset from the from height rather than from the origin.
        var fromY = space.Origo.Y - fromOffset;
        var toY = -toOffset + space.Origo.Y - fromOffset;

        var from = new Point(fromX, fromY);
        var to = new Point(toX, toY);

        // The root points use their own offsets from the origin, separate from the line ends.
        var fromRootPoint = new Point(fromX, space.Origo.Y - fromRootOffset);
        var toRootPoint = new Point(toX, space.Origo.Y - toRootOffset);

        (from, to, arrangeMap) = CagrArrangeModule.ArrangeRoots(
            auxiliary, arrangeMap, from, to, fromRootPoint, toRootPoint, vector.ChartDirection);

        var lineMapElement = CagrLineMapElement.Create(from, to, auxiliary);
        return arrangeMap.Add(lineMapElement);
    }

    public IPlotArrangeMap Arrange(
        StackedCagrAuxiliary auxiliary,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        IPlotArrangeMap arrangeMap)
    {
        if (vectorPackage.Space is not ICategoricalPlotSpace space)
        {
            return arrangeMap;
        }

        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
        {
            return arrangeMap;
        }

        // Categories are matched by their Index value, not by their position in the list.
        var fromCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
        var toCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);

        if (fromCategory is null || toCategory is null)
        {
            return arrangeMap;
        }

        // Legacy positioning: fixed below-axis placement
        if (!auxiliary.ArrangeMapBasedCagrPosition)
        {
            // The area-based steps below are skipped entirely in this mode.
            return LegacyArrange(space, arrangeMap, vector, fromCategory, toCategory, auxiliary);
        }

        // Find the area plus map element to determine positioning
        var areaPlusMapElement = arrangeMap.OfType<AreaPlotMapElement>().FirstOrDefault();
        if (areaPlusMapElement is null)
        {
            return arrangeMap;
        }

        // Get the value point with the lowest Y position for each category
        var categoryAverages = areaPlusMapElement.ValuePoints.Categories
            .Select(x => (x.CategoryIndex, AverageYPoint: x.Values.MinByWithTies(a => a.Location.Y).FirstOrDefault()?.Location))
            .Aggregate(ImmutableDictionary<int, Point>.Empty, (a, x) =>
            {
                if (x.AverageYPoint is not { } averagePoint)
                {
                    return a;
                }

                return a.Add(x.CategoryIndex, averagePoint);
            });

        // Calculate the the actual from and to points to draw the line between
        if (!categoryAverages.TryGetValue(fromCategory.Index, out var fromValuePoint)
            || !categoryAverages.TryGetValue(toCategory.Index, out var toValuePoint))
        {
            return arrangeMap;
        }

        // The from category may lie to the right of the to category, so the two points are ordered
        // by X before the span is measured.
        var (leftPoint, rightPoint) = fromValuePoint.X < toValuePoint.X
            ? (fromValuePoint, toValuePoint)
            : (toValuePoint, fromValuePoint);

        // Only points whose X lies inside the inclusive left-to-right span affect the push-up
        // amount.
        var pushupPoint = CagrArrangeModule.HorizontalCalculatePushupPoint(
            categoryAverages.Values.Where(x => x.X >= leftPoint.X && x.X <= rightPoint.X),
            leftPoint,
            rightPoint);

        // Calculate the moved from and to root points
        var fromRootPoint = new Point(fromValuePoint.X, fromValuePoint.Y + pushupPoint);
        var toRootPoint = new Point(toValuePoint.X, toValuePoint.Y + pushupPoint);

        // Calculate the CAGR line points from the root point to the y axis starting point
        var fromPoint = new Point(fromRootPoint.X, fromValuePoint.Y);
        var toPoint = new Point(toRootPoint.X, toValuePoint.Y);

        (fromRootPoint, toRootPoint, arrangeMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, fromRootPoint, toRootPoint, fromPoint, toPoint, vector.ChartDirection);

        // Create the CAGR line map element
        var cagrLineMapElement = CagrLineMapElement.Create(
            fromRootPoint,
            toRootPoint,
            auxiliary);

        arrangeMap = arrangeMap.Add(cagrLineMapElement);

        return arrangeMap;
    }

    public SpacingData CalculateSpacing(StackedCagrAuxiliary stackedCagrAuxiliary, PlotVectorHorizontal vector,
        IValueAxis axis)
    {
        // The spacing comes from the same module as the legacy offsets.
        return StackedCagrModule.CalculateCagrSpacing(stackedCagrAuxiliary, vector, axis);
    }
}
