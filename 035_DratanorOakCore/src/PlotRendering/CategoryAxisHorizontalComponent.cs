/*
 * Lays out a horizontal category axis by choosing a layout routine from the kind of category
 * coordinate system in the plot space. Arrange is the entry point: it checks that the space and
 * vector are horizontal categorical ones, picks one of four routines by axis type, and stores the
 * resulting arrange map in a copy of the incoming package. Plain and value axes share
 * GetPlacementPosition, which sets the axis line's vertical position and decides whether a
 * separate origo line is needed. Mekko axes do the same through AxisModule, and date axes hand off
 * to DateAxisHorizontalComponent. Measure separately reports how much space below the plot the
 * axis needs.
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
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Rendering;
using static Dratanor.Foundation.IEnumerableExtensions;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Stateless layout component used through the shared Instance, since the constructor is private.
/// </summary>
public sealed class CategoryAxisHorizontalComponent
{
    CategoryAxisHorizontalComponent()
    {
    }

    /// <summary>
    /// Handles a plain CategoryAxis: one axis element is placed per enabled streak, and the labels
    /// are arranged once for the whole axis. Any failed precondition returns PlotArrangeMap.Empty
    /// instead of the incoming map.
    /// </summary>
    static IPlotArrangeMap ArrangeCategoryAxis(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space || vectorPackage.PlotVector is not PlotVectorHorizontal vector || vector.CategoryAxis == null)
        {
            return PlotArrangeMap.Empty;
        }

        if (space.CategoryAxis is not CategoryAxis categoryCoordinateSystem)
        {
            return PlotArrangeMap.Empty;
        }

        var visual = vector.CategoryAxis;
        var origoLine = vector.OrigoLine;
        var arrangeMap = vectorPackage.ArrangeMap;

        var streaks = categoryCoordinateSystem.Streaks.CategoryStreaks;

        if (!streaks.Any())
        {
            return PlotArrangeMap.Empty;
        }

        // Both ends of the full range, from the first streak's start to the last streak's end,
        // must resolve, or nothing is drawn.
        var valA = categoryCoordinateSystem.GetCategoryStart(streaks.First().StartDimensionIndex);
        var valB = categoryCoordinateSystem.GetStreakEnd(streaks.Last().EndDimensionIndex);

        if (!valA.HasValue || !valB.HasValue)
        {
            return PlotArrangeMap.Empty;
        }

        // The clustered source is built from the plain gap source, so the plain one must be
        // created first.
        var gapGizmoSource = GapGizmoSource.TryCreate(plotPackage, vectorPackage.PlotVector, categoryCoordinateSystem);
        var clusteredGapGizmoSource = ClusteredGapGizmoSource.TryCreate(plotPackage, vectorPackage.PlotVector, gapGizmoSource);

        var placementPackage = GetPlacementPosition(space, visual.Placement);

        var placedAxisPosition = placementPackage.axisPosition;
        var placedOrigoPosition = placementPackage.origoPosition;

        // Labels are computed once from the axis's label slots rather than per streak, and are
        // merged after the loop.
        var labels = ArrangeLabels(vector, space);

        foreach (var streak in streaks)
        {
            // Disabled streaks are skipped before their positions are read. Only enabled streaks
            // have to resolve, and one that doesn't raises an exception.
            if (!streak.IsEnabled)
            {
                continue;
            }

            var streakStart = categoryCoordinateSystem.GetCategoryStart(streak.StartDimensionIndex);
            var streakEnd = categoryCoordinateSystem.GetStreakEnd(streak.EndDimensionIndex);

            if (!streakStart.HasValue)
            {
                throw new InvalidOperationException("streakStart has no value");
            }

            if (!streakEnd.HasValue)
            {
                throw new InvalidOperationException("streakEnd has no value");
            }

            var start = streakStart.Value;
            var end = streakEnd.Value;

            // Each streak's axis segment runs horizontally from its start to its end at the shared
            // placed y position.
            var axisPosition = new Point(start, placedAxisPosition);
            var axisEndPosition = new Point(end, placedAxisPosition);

            var mapElement = CategoryAxisMapElement.Create(
                space,
                categoryCoordinateSystem,
                labels,
                ChartDirection.Horizontal,
                visual,
                axisPosition,
                axisEndPosition,
                gapGizmoSource,
                clusteredGapGizmoSource);

            // An origo line is drawn only when GetPlacementPosition returned an origo y different
            // from the axis position. It is added before the streak's axis element, so it comes
            // first in map order.
            if (placedOrigoPosition.HasValue && origoLine != null)
            {
                var origoPoint = new Point(start, placedOrigoPosition.Value);
                var origoEndPoint = new Point(end, placedOrigoPosition.Value);
                var origoMapElement = new OrigoLineMapElement(
                    origoLine,
                    origoPoint,
                    origoEndPoint,
                    ChartDirection.Horizontal);
                arrangeMap = arrangeMap.Add(origoMapElement);
            }

            arrangeMap = arrangeMap.Add(mapElement);
        }

        var totalBoundingBox = arrangeMap
            .OfType<CategoryAxisMapElement>()
            .Aggregate(Rectangle.Empty, (b, a) => b.SurroundingRectangle(a.Bounds));

        // Labels are merged last, after every streak's axis and origo elements.
        arrangeMap = arrangeMap.Merge(labels);

        return arrangeMap;
    }

    /// <summary>
    /// Converts the categorical space into a date plot space and wraps the visual with labels
    /// positioned below. The horizontal date axis component then does all the layout; no gridline
    /// visual is passed to it.
    /// </summary>
    static IPlotArrangeMap ArrangeDateCategoryAxis(
        PlotArrangePackage plotPackage,
        PlotVectorHorizontal vector,
        DateCategoryAxis dateCategoryAxis,
        ICategoryAxisVisual axisVisual,
        GridlineVisual? origoLine,
        HorizontalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap)
    {
        var visual = DateCategoryAxisVisualProxy.Create(dateCategoryAxis, axisVisual, Position.Below);

        var dateSpace = LegacyDateAxisPlotSpace.FromCategorical(space);

        var updatedArrangeMap = DateAxisHorizontalComponent.Instance.Arrange(
            plotPackage,
            vector,
            dateCategoryAxis,
            dateSpace,
            visual,
            null,
            origoLine,
            arrangeMap);

        return updatedArrangeMap;
    }

    /// <summary>
    /// Pairs each label slot with its index before filtering, so a label still matches its slot
    /// when earlier slots are null. Slots without a label are dropped. Each label sits at the
    /// slot's center, 4 units below bottom plus the auxiliary minimum, and is as wide as the slot.
    /// Example: bottom 200, auxiliary minimum 10, slot 10..30 gives y = 214 and width 20.
    /// </summary>
    static PlotArrangeMap ArrangeLabels(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space)
    {
        var visual = vector.CategoryAxis;

        if (visual is not CategoryAxisVisual categoryVisual)
        {
            return PlotArrangeMap.Empty;
        }

        if (space.CategoryAxis is not CategoryAxis categoryAxis)
        {
            return PlotArrangeMap.Empty;
        }

        var labels = categoryAxis.AxisPositioningResult.LabelSlots
            .Select((x, i) => (slot: x, index: i))
            .Where(x => x.slot != null)
            .Select(x => (slot: x.slot!.Value, label: categoryVisual.GetLabel(x.index)))
            .Where(x => x.label != null)
            .Select(x => (position: new Point(x.slot.Center, 4 + space.Bounds.Bottom + space.AuxiliarySpacing.Minimum), width: x.slot.End - x.slot.Start, label: x.label!));

        var result = AxisModule.ArrangeCategoryLabelsHorizontal(labels);

        return result;
    }

    /// <summary>
    /// Handles a Mekko axis, whose categories have variable widths. cnt categories need cnt + 1
    /// boundaries. Consecutive pairs (p0,p1), (p1,p2)… form category i's span, and label i is
    /// centered in it. Example: boundaries 100 and 160 give x = 130 and width 60. Spans with a
    /// missing boundary or label are skipped.
    /// </summary>
    static IPlotArrangeMap ArrangeMekkoCategoryAxis(
        MekkoCategoryAxis mekkoCategoryAxis,
        PlotVectorHorizontal vector,
        HorizontalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap)
    {
        var visual = vector.CategoryAxis;

        if (visual == null)
        {
            return arrangeMap;
        }

        var cnt = vector.Categories.Length;

        var positions = Enumerable.Range(0, cnt + 1)
            .Select(i => mekkoCategoryAxis.GetPosition(i));

        // Builds guides from bottom, origo y and top, then lets AxisModule place the axis instead
        // of the local helper. The axis and origo line then span the full bounds rather than per
        // streak.
        var point = AxisModule.GetPlacementPosition(
            new PlotGuides(space.Bounds.Bottom, space.Origo.Y, space.Bounds.Top, PlotCutAway.FromSpace(space)),
            visual.Placement);
        var placedAxisPosition = point.axisPosition;
        var placedOrigoPosition = point.origoPosition;

        var labels = AxisModule.ArrangeCategoryLabelsHorizontal(positions.Zip(
                positions.Skip(1),
                (from, to) => (from, to))
            .Select((x, i) => (from: x.from, to: x.to, label: mekkoCategoryAxis.GetLabel(i)))
            .Where(x => x.from.HasValue && x.to.HasValue && x.label != null)
            .Select(x => (position: new Point((x.from!.Value + x.to!.Value) / 2, placedAxisPosition + 4), width: x.to!.Value - x.from!.Value, label: x.label!)));

        var mapElement = MekkoCategoryAxisMapElement.Create(
            space,
            vector,
            mekkoCategoryAxis,
            labels,
            vector.CategoryAxis,
            new Point(space.Bounds.Left, placedAxisPosition),
            new Point(space.Bounds.Right, placedAxisPosition));

        if (vector.OrigoLine != null && placedOrigoPosition.HasValue)
        {
            var origoPoint = new Point(space.Bounds.Left, placedOrigoPosition.Value);
            var origoEndPoint = new Point(space.Bounds.Right, placedOrigoPosition.Value);
            var origoMapElement = new OrigoLineMapElement(
                vector.OrigoLine,
                origoPoint,
                origoEndPoint,
                ChartDirection.Horizontal);
            // The origo line goes into the label map ahead of the axis element, and everything is
            // merged into the incoming map at the end.
            labels = labels.Add(origoMapElement);
        }

        labels = labels.Add(mapElement);

        var totalBoundingBox = mapElement.BoundingBox;

        return arrangeMap.Merge(labels);
    }

    /// <summary>
    /// Handles a value-based category axis by reusing the vertical value axis component. The axis
    /// is wrapped in a proxy with labels below pointing right, and the layout runs on a vertical
    /// space whose origo is moved to (origo x, placed axis y). The origo line is added afterwards
    /// across the full width.
    /// </summary>
    static IPlotArrangeMap ArrangeValueCategoryAxis(
        ValueCategoryAxis valueCategoryAxis,
        ICategoryAxisVisual axisVisual,
        GridlineVisual? origoLine,
        HorizontalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap)
    {
        var spaceLeft = space.Bounds.Left;
        var spaceOrigoX = space.Origo.X;
        var spaceRight = space.Bounds.Right;

        var point = GetPlacementPosition(space, axisVisual.Placement);
        var placedAxisPosition = point.axisPosition;
        var placedOrigoPosition = point.origoPosition;

        var visual = ValueCategoryAxisProxy.Create(
            valueCategoryAxis,
            axisVisual,
            Position.Below,
            Vector.Right);

        var verticalSpace = new VerticalCategoricalPlotSpace(
            space.Bounds,
            new Point(spaceOrigoX, placedAxisPosition),
            visual,
            space.CategoryAxis,
            space.AuxiliarySpacing,
            new Vector(1, -1));

        arrangeMap = ValueAxisVerticalComponent.Instance.Arrange(
            verticalSpace,
            arrangeMap,
            visual,
            null);

        if (origoLine != null && placedOrigoPosition.HasValue)
        {
            var origoPoint = new Point(spaceLeft, placedOrigoPosition.Value);
            var origoEndPoint = new Point(spaceRight, placedOrigoPosition.Value);
            var origoMapElement = new OrigoLineMapElement(
                origoLine,
                origoPoint,
                origoEndPoint,
                ChartDirection.Horizontal);
            arrangeMap = arrangeMap.Add(origoMapElement);
        }

        return arrangeMap;
    }

    /// <summary>
    /// With Origo placement the axis stays at the space's origo y; any other placement puts it at
    /// bottom plus the auxiliary minimum. The result is clamped to [top, bottom + auxiliary
    /// minimum]. An origo position is returned only when the origo y lies inside that range and
    /// differs from the axis. Example: top 0, bottom 200, auxiliary 10, origo 120, non-origo
    /// placement gives axis 210 and origo 120. Origo placement gives axis 120 and no origo. Origo
    /// 250 is out of range, so there is no origo line.
    /// </summary>
    static (double axisPosition, double? origoPosition) GetPlacementPosition(
        HorizontalCategoricalPlotSpace space,
        AxisPlacement placement)
    {
        var originalAxisPosition = space.Origo.Y;
        var placedAxisPosition = placement switch
        {
            AxisPlacement.Origo => originalAxisPosition,
            _ => space.Bounds.Bottom + space.AuxiliarySpacing.Minimum
        };

        var max = space.Bounds.Bottom + space.AuxiliarySpacing.Minimum;
        var min = space.Bounds.Top;
        placedAxisPosition = MathUtility.Clamp(placedAxisPosition, min, max);

        double? origoPosition;

        if (originalAxisPosition.LessThan(min) || originalAxisPosition.GreaterThan(max))
        {
            origoPosition = null;
        }
        else if (originalAxisPosition.IsCloseTo(placedAxisPosition))
        {
            origoPosition = null;
        }
        else
        {
            origoPosition = originalAxisPosition;
        }

        return (placedAxisPosition, origoPosition);
    }

    /// <summary>
    /// Arranges category axis for a horizontal category space
    /// </summary>
    public PlotVectorArrangePackage Arrange(
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space || vectorPackage.PlotVector is not PlotVectorHorizontal vector || vector.CategoryAxis == null)
        {
            return vectorPackage;
        }

        var coordinateSystem = space.CategoryAxis;

        // An axis type outside these four throws, so a new category axis kind must be added here.
        var arrangeMap = coordinateSystem switch
        {
            CategoryAxis categoryAxis => ArrangeCategoryAxis(plotPackage, vectorPackage),
            ValueCategoryAxis valueCategoryAxis => ArrangeValueCategoryAxis(valueCategoryAxis, vector.CategoryAxis, vector.OrigoLine, space, vectorPackage.ArrangeMap),
            DateCategoryAxis dateCategoryAxis => ArrangeDateCategoryAxis(plotPackage, vector, dateCategoryAxis, vector.CategoryAxis, vector.OrigoLine, space, vectorPackage.ArrangeMap),
            MekkoCategoryAxis mekkoCategoryAxis => ArrangeMekkoCategoryAxis(mekkoCategoryAxis, vector, space, vectorPackage.ArrangeMap),
            _ => throw new InvalidOperationException()
        };

        // Only ArrangeMap is replaced; every other field of the package carries over unchanged.
        return vectorPackage with
        {
            ArrangeMap = arrangeMap
        };
    }

    /// <summary>
    /// An axis placed at the origo reserves no space. Otherwise the bottom spacing is the tallest
    /// label plus line thickness plus tick length, plus the measured title when there is one.
    /// Example: labels 12 and 14 high, thickness 1 gives 15 + tick length. With no labels,
    /// DefaultIfEmpty(0) leaves just line and tick.
    /// </summary>
    public SpacingData Measure(ICategoryAxisVisual visual)
    {
        if (visual.Placement == AxisPlacement.Origo)
        {
            return SpacingData.Empty;
        }

        var spacing = visual.Style.LineThickness + CategoryAxisMapElement.s_tickmarkLength;

        var labelHeight = visual.Labels
            .ExceptNulls()
            .Select(x => x.Size.Height)
            .DefaultIfEmpty(0)
            .Max();

        var data = new SpacingData(0, 0, 0, labelHeight + spacing);

        if (visual.AxisTitle != null)
        {
            var titleData = AxisTitleModule.MeasureAxisTitle(visual.AxisTitle, Position.Below, 9);
            data = data.Sum(titleData);
        }

        return data;
    }

    /// <summary>
    /// Single shared instance; callers can't construct another because the constructor is private.
    /// </summary>
    public static readonly CategoryAxisHorizontalComponent Instance = new();
}
