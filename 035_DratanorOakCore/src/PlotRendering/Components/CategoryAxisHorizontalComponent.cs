/*
 * Lays out a horizontal category axis for a plot vector in two steps. Measure works out the
 * spacing the axis needs from its tickmark length, its tallest label and an optional title.
 * Arrange adds the axis, its labels and an optional origin line to the vector's arrange map.
 * Arrange chooses a path by the concrete axis type of the plot space. Plain category axes are
 * built streak by streak here, and Mekko axes are built from category boundary positions. Value
 * and date axes are wrapped in proxies and handed to the vertical value-axis and horizontal
 * date-axis components.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public static class CategoryAxisHorizontalComponent
{
    /// <summary>
    /// Returns the margin the axis takes up. Its last component is the tickmark length plus the
    /// tallest non-null label height, with any axis title spacing added on top. For example, line
    /// thickness 1, a static tickmark length of 5 and labels 12 and 14 high give 1 + 5 + 14 = 20.
    /// </summary>
    public static SpacingData Measure(ICategoryAxisVisual visual)
    {
        // An axis placed at the origin gets no spacing reserved at all, not even for its labels or
        // title.
        if (visual.Placement == AxisPlacement.Origo)
        {
            return SpacingData.Empty;
        }

        var tickmarkLength = visual.Style.LineThickness + CategoryAxisMapElement.s_tickmarkLength;
        // DefaultIfEmpty keeps Max from throwing when every label is null or there are no labels;
        // the label height then counts as 0.
        var labelSpacing = visual.Labels.ExceptNulls().Select(x => x.Size.Height).DefaultIfEmpty(0).Max();
        var labelSpace = new SpacingData(0, 0, 0, labelSpacing + tickmarkLength);

        if (visual.AxisTitle != null)
        {
            // The title is measured as a bottom-positioned title and its spacing is summed with
            // the label space.
            var axisTitleSpacing = AxisTitleModule.MeasureAxisTitle(visual.AxisTitle, Position.Bottom, 9);
            labelSpace = labelSpace.Sum(axisTitleSpacing);
        }

        return labelSpace;
    }

    /// <summary>
    /// Builds one axis map element per enabled category streak, all sharing a single set of label
    /// elements arranged once for the whole axis.
    /// </summary>
    private static IPlotArrangeMap ArrangeCategoryAxis(
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage)
    {
        // Any mismatch of space, vector or axis type returns an empty map, which discards the
        // incoming arrange map.
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space ||
            vectorPackage.PlotVector is not PlotVectorHorizontal plotVector ||
            plotVector.CategoryAxis == null ||
            space.CategoryAxis is not CategoryAxis categoryAxis)
        {
            return PlotArrangeMap.Empty;
        }

        var axisVisual = plotVector.CategoryAxis;
        var origoLine = plotVector.OrigoLine;
        var arrangeMap = vectorPackage.ArrangeMap;
        var categoryStreaks = categoryAxis.Streaks.CategoryStreaks;

        // With no streaks, or when the first streak's start or the last streak's end can't be
        // resolved, the incoming map is returned untouched.
        if (!categoryStreaks.Any())
        {
            return arrangeMap;
        }

        var streakStart1 = categoryAxis.GetCategoryStart(categoryStreaks.First().StartDimensionIndex);
        var streakEnd1 = categoryAxis.GetStreakEnd(categoryStreaks.Last().EndDimensionIndex);

        if (!streakStart1.HasValue || !streakEnd1.HasValue)
        {
            return arrangeMap;
        }

        // The clustered gap data is built from the plain gap data, so this order is required.
        var gizmoData =
            GapGizmoData.TryCreate(plotPackage, vectorPackage.PlotVector, categoryAxis);
        var clusteredGizmoData =
            ClusteredGapGizmoData.TryCreate(plotPackage, vectorPackage.PlotVector, gizmoData);

        var (yAxisStart, originY) = GetPlacementPosition(space, axisVisual.Placement);

        // Labels are arranged before the loop and passed to every streak element, then merged into
        // the map once at the end.
        var sharedLabelElements = ArrangeLabels(plotVector, space);

        foreach (var categoryStreak in categoryStreaks)
        {
            if (!categoryStreak.IsEnabled)
            {
                continue;
            }

            var streakStart = categoryAxis.GetCategoryStart(categoryStreak.StartDimensionIndex);
            var streakEnd = categoryAxis.GetStreakEnd(categoryStreak.EndDimensionIndex);

            // The range check above only covers the first start and last end. An enabled streak
            // whose own start or end resolves to nothing throws here instead of being skipped.
            if (!streakStart.HasValue)
            {
                throw new InvalidOperationException("streakStart has no value");
            }

            if (!streakEnd.HasValue)
            {
                throw new InvalidOperationException("streakEnd has no value");
            }

            var s = streakStart.Value;
            var e = streakEnd.Value;

            var mapElement = CategoryAxisMapElement.Create(
                categoryAxis,
                sharedLabelElements,
                ChartDirection.Horizontal,
                axisVisual,
                new Point(s, yAxisStart),
                new Point(e, yAxisStart),
                gizmoData,
                clusteredGizmoData);

            // The origin line spans the same horizontal range as this streak and is added before
            // the streak's axis element.
            if (originY != null && origoLine != null)
            {
                var fromPoint = new Point(s, originY.Value);
                var toPoint = new Point(e, originY.Value);
                var origoMapElement = new OrigoLineMapElement(origoLine, fromPoint, toPoint, ChartDirection.Horizontal);

                arrangeMap = arrangeMap.Add(origoMapElement);
            }

            arrangeMap = arrangeMap.Add(mapElement);
        }

        // Extent

        var axisArea = arrangeMap
            .OfType<CategoryAxisMapElement>()
            .Aggregate(Rectangle.Empty, (b, a) => b.SurroundingRectangle(a.Bounds));

        // Merging last places the shared labels after all streak and origin-line elements.
        arrangeMap = arrangeMap.Merge(sharedLabelElements);

        return arrangeMap;
    }

    /// <summary>
    /// Date axes are drawn by the date axis component, using a proxy visual at the bottom position
    /// and a date space built from this categorical space; no value is passed for one of its
    /// arguments.
    /// </summary>
    private static IPlotArrangeMap ArrangeDateCategoryAxis(
        PlotArrangePackage plotPackage,
        PlotVectorHorizontal vector,
        DateCategoryAxis dateCategoryAxis,
        ICategoryAxisVisual axisVisual,
        GridlineVisual? origoLine,
        HorizontalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap)
    {
        var dateAxisVisual = DateCategoryAxisVisualProxy.Create(dateCategoryAxis, axisVisual, Position.Bottom);
        var dateAxisSpace = LegacyDateAxisPlotSpace.FromCategorical(space);

        return DateAxisHorizontalComponent.Arrange(
            plotPackage, 
            vector, 
            dateCategoryAxis,
            dateAxisSpace, 
            dateAxisVisual, 
            null,
            origoLine, 
            arrangeMap);
    }

    /// <summary>
    /// Pairs each label slot with its index so the label is looked up by slot position. Slots
    /// without a value, and slots whose label is null, are dropped.
    /// </summary>
    private static PlotArrangeMap ArrangeLabels(
        PlotVectorHorizontal vector,
        HorizontalCategoricalPlotSpace space)
    {
        if (vector.CategoryAxis is not CategoryAxisVisual axisVisual ||
            space.CategoryAxis is not CategoryAxis categoryAxis)
        {
            return PlotArrangeMap.Empty;
        }

        var orderedLabels = categoryAxis.AxisPositioningResult.LabelSlots
            .Select((x, i) => (x, i))
            .Where(x => x.Item1.HasValue)
            .Select(x => (x.Item1!.Value, axisVisual.GetLabel(x.Item2)))
            .Where(x => x.Item2 != null);

        // Each label is centred on its slot, 4 units beyond the space bottom plus the auxiliary
        // minimum, with the slot width as available width. For example, a slot from 10 to 30 gives
        // width 20.
        return AxisModule.ArrangeCategoryLabelsHorizontal(
            orderedLabels.Select(x => (
                new Point(x.Item1.Center, 4 + space.Bounds.Bottom + space.AuxiliarySpacing.Minimum),
                x.Item1.End - x.Item1.Start,
                x.Item2!)));
    }

    /// <summary>
    /// Mekko categories have variable widths, so labels are placed between consecutive boundary
    /// positions instead of on label slots.
    /// </summary>
    private static IPlotArrangeMap ArrangeMekkoCategoryAxis(
        MekkoCategoryAxis mekkoCategoryAxis,
        PlotVectorHorizontal vector,
        HorizontalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap)
    {
        // Without a visual the incoming map is returned unchanged.
        if (vector.CategoryAxis is not { } axisVisual)
        {
            return arrangeMap;
        }

        var numberOfCategories = vector.Categories.Length;

        // N categories give N + 1 boundaries. Category i lies between boundary i and i + 1, so
        // positions 0, 40 and 100 give two labels, centred at 20 and 70 with widths 40 and 60.
        var columnPositions = Enumerable.Range(0, numberOfCategories + 1)
            .Select(mekkoCategoryAxis.GetPosition);

        // Horizontal positioning
        var (yAxisStart, originY) = AxisModule.GetPlacementPosition(
            new PlotGuides(space.Bounds.Bottom, space.Origo.Y, space.Bounds.Top,
                PlotCutAway.FromSpace(space)),
            axisVisual.Placement);

        // Horizontal layout with intervals
        var sharedLabelElements = AxisModule.ArrangeCategoryLabelsHorizontal(
            columnPositions.Zip(columnPositions.Skip(1), (from, to) => (from, to))
                .Select((x, i) => (x.from, x.to, categoryAxis: mekkoCategoryAxis.GetLabel(i)))
                .Where(x => x is { from: not null, to: not null, categoryAxis: not null})
                .Select(x => (
                    new Point((x.from!.Value + x.to!.Value) / 2, yAxisStart + 4),
                    x.to!.Value - x.from!.Value,
                    x.categoryAxis!)));

        // The Mekko axis element spans the full width of the space at the axis baseline, unlike
        // plain category axes, which span each streak.
        var mekkoCategoryAxisMapElement = MekkoCategoryAxisMapElement.Create(
            space,
            vector,
            mekkoCategoryAxis,
            sharedLabelElements,
            vector.CategoryAxis,
            new Point(space.Bounds.Left, yAxisStart),
            new Point(space.Bounds.Right, yAxisStart));
        
        // The origin line and the axis element are appended to the label map, so all three are
        // merged into the arrange map together.
        if (vector.OrigoLine != null && originY != null)
        {
            var fromPoint = new Point(space.Bounds.Left, originY.Value);
            var toPoint = new Point(space.Bounds.Right, originY.Value);
            var origoMapElement = new OrigoLineMapElement(vector.OrigoLine, fromPoint, toPoint, ChartDirection.Horizontal);
            sharedLabelElements = sharedLabelElements.Add(origoMapElement);
        }
        
        sharedLabelElements = sharedLabelElements.Add(mekkoCategoryAxisMapElement);

        // Extent
        var axisArea = mekkoCategoryAxisMapElement.BoundingBox; 
        
        arrangeMap = arrangeMap.Merge(sharedLabelElements);

        return arrangeMap;
    }

    /// <summary>
    /// A value category axis is drawn as a value axis through a proxy pointing right. It is
    /// anchored at the origin X and the placement Y, and the vertical value-axis component lays it
    /// out with a vector of (1, -1).
    /// </summary>
    private static IPlotArrangeMap ArrangeValueCategoryAxis(
        ValueCategoryAxis valueCategoryAxis,
        ICategoryAxisVisual axisVisual,
        GridlineVisual? origoLine,
        HorizontalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap)
    {
        var anchorX = space.Origo.X;
        var (anchorY, originY) = GetPlacementPosition(space, axisVisual.Placement);
        var valueAxisProxy = ValueCategoryAxisProxy.Create(valueCategoryAxis, axisVisual, Position.Bottom, Vector.Right);

        arrangeMap = ValueAxisVerticalComponent.Arrange(
            new VerticalCategoricalPlotSpace(
                space.Bounds, 
                new Point(anchorX, anchorY), 
                valueAxisProxy,
                space.CategoryAxis,
                space.AuxiliarySpacing, 
                new Vector(1, -1)),
            arrangeMap,
            valueAxisProxy, 
            null);

        // The origin line for this path always runs across the whole space from its left edge to
        // its right edge.
        var xAxisStart = space.Bounds.Left;
        var xAxisEnd = space.Bounds.Right;

        if (origoLine != null && originY != null)
        {
            var fromPoint = new Point(xAxisStart, originY.Value);
            var toPoint = new Point(xAxisEnd, originY.Value);
            var origoMapElement = new OrigoLineMapElement(origoLine, fromPoint, toPoint, ChartDirection.Horizontal);

            arrangeMap = arrangeMap.Add(origoMapElement);
        }

        return arrangeMap;
    }

    /// <summary>
    /// Returns the axis baseline Y and the Y of an origin line, or null when no separate origin
    /// line should be drawn. The baseline is the origin Y for origin placement, otherwise the space
    /// bottom plus the auxiliary minimum, clamped between the top and that limit.
    /// </summary>
    private static (double, double?) GetPlacementPosition(HorizontalCategoricalPlotSpace space, AxisPlacement placement)
    {
        // Calculate origo position
        var minValue = space.Bounds.Bottom + space.AuxiliarySpacing.Minimum;

        var originPosition = space.Origo.Y;
        var yAxisStart = placement == AxisPlacement.Origo ? originPosition : minValue;
        var minLimit = space.Bounds.Bottom + space.AuxiliarySpacing.Minimum;
        var maxLimit = space.Bounds.Top;

        // Clamping keeps an origin that lies outside the plot from pulling the axis off the space.
        yAxisStart = MathUtility.Clamp(yAxisStart, maxLimit, minLimit);

        // No origin line is returned when the origin lies outside the limits, or when it is within
        // 0.1 of the baseline. For example, with bottom 300, auxiliary minimum 10 and top 0, an
        // origin at 150 yields (310, 150) for non-origin placement but (150, null) for origin
        // placement.
        var realOrigoPosition =
            originPosition.LessThan(maxLimit) ||
            originPosition.GreaterThan(minLimit) ||
            double.Abs(yAxisStart - originPosition).IsLessThanOrCloseTo(0.1)
                ? (double?)null
                : originPosition;

        return (yAxisStart, realOrigoPosition);
    }

    /// <summary>
    /// Entry point for arranging: returns the package unchanged when the space or vector isn't
    /// horizontal categorical or there is no axis visual. Otherwise it returns a copy carrying the
    /// new arrange map.
    /// </summary>
    public static PlotVectorArrangePackage Arrange(
        PlotArrangePackage plotPackage, 
        PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space ||
            vectorPackage.PlotVector is not PlotVectorHorizontal vector ||
            vector.CategoryAxis == null)
        {
            return vectorPackage;
        }

        IPlotArrangeMap arrangeMap;
        
        // Each case starts from the package's current arrange map; the plain category path reads
        // it from the package itself.
        switch (space.CategoryAxis)
        {
            case CategoryAxis:
                arrangeMap = ArrangeCategoryAxis(plotPackage, vectorPackage);
                break;
            case ValueCategoryAxis valueCategoryAxis:
                arrangeMap = ArrangeValueCategoryAxis(
                    valueCategoryAxis, 
                    vector.CategoryAxis, 
                    vector.OrigoLine, 
                    space, 
                    vectorPackage.ArrangeMap);
                break;
            case DateCategoryAxis dateCategoryAxis:
                arrangeMap = ArrangeDateCategoryAxis(
                    plotPackage,
                    vector, 
                    dateCategoryAxis, 
                    vector.CategoryAxis, 
                    vector.OrigoLine, 
                    space, 
                    vectorPackage.ArrangeMap);
                break;
            case MekkoCategoryAxis mekkoCategoryAxis:
                arrangeMap = ArrangeMekkoCategoryAxis(mekkoCategoryAxis, vector, space, vectorPackage.ArrangeMap);
                break;
            // Any other axis type is unsupported and throws.
            default:
                throw new InvalidOperationException();
        }

        return vectorPackage with
        {
            ArrangeMap = arrangeMap
        };
    }
}
