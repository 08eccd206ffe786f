/*
 * Adds the vertical category axis of a plot to the plot's arrange map. Arrange checks the plot
 * space and vector, then picks an arranger by the axis type and returns a copy of the package
 * whose ArrangeMap is replaced. Plain category axes get one axis element per enabled streak, plus
 * label placements and an optional origo line. Value axes are handed to the horizontal value axis
 * component through a proxy and a rebuilt horizontal space, and date axes go to the vertical date
 * axis component. GetPlacementPosition is shared by the plain and value paths and decides where
 * the axis line sits and whether a separate origo line is drawn.
 */
using System;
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

public static class CategoryAxisVerticalComponent
{
    /// <summary>
    /// Distance between the left edge of the plot bounds and each label's anchor point. It is also
    /// passed as the margin when measuring the axis title.
    /// </summary>
    public const double c_labelHorizontalMargin = 6.0;

    /// <summary>
    /// Returns the package unchanged if the space is not vertical categorical, the vector is not
    /// vertical, or the vector has no category axis visual. Any axis type other than the three
    /// handled kinds throws.
    /// </summary>
    public static PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace categoricalSpace)
        {
            return vectorPackage;
        }

        if (vectorPackage.PlotVector is not PlotVectorVertical verticalVector)
        {
            return vectorPackage;
        }

        if (verticalVector.CategoryAxis is null)
        {
            return vectorPackage;
        }

        var categoryAxis = categoricalSpace.CategoryAxis;

        var newArrangeMap = categoryAxis switch
        {
            CategoryAxis => ArrangeCategoryAxis(plotPackage, vectorPackage),
            ValueCategoryAxis valueCategoryAxis => ArrangeValueCategoryAxis(
                valueCategoryAxis,
                verticalVector.CategoryAxis,
                verticalVector.OrigoLine,
                categoricalSpace,
                vectorPackage.ArrangeMap
            ),
            DateCategoryAxis dateCategoryAxis => ArrangeDateCategoryAxis(
                plotPackage,
                verticalVector,
                dateCategoryAxis,
                verticalVector.CategoryAxis,
                verticalVector.OrigoLine,
                categoricalSpace,
                vectorPackage.ArrangeMap
            ),
            _ => throw new InvalidOperationException(),
        };

        return vectorPackage with { ArrangeMap = newArrangeMap };
    }

    public static SpacingData Measure(ICategoryAxisVisual visual)
    {
        // An axis at the origo sits inside the plot, so no outside spacing is reserved for it.
        if (visual.Placement == AxisPlacement.Origo)
        {
            return SpacingData.Empty;
        }

        // Only the first spacing component is set. It is the widest label plus the tickmark width
        // plus 2. For example, labels 30 and 42 wide with line thickness 1 give 42 + 1 + tickmark
        // length + 2. With no labels, DefaultIfEmpty makes the label term 0.
        var tickmarkWidth = visual.Style.LineThickness + CategoryAxisMapElement.s_tickmarkLength;

        var axisSpacing = new SpacingData(
            visual.Labels.ExceptNulls().Select(x => x.Size.Width).DefaultIfEmpty(0).Max()
            + tickmarkWidth
            + 2.0,
            0.0,
            0.0,
            0.0
        );

        if (visual.AxisTitle is not null)
        {
            var titleSpacing = AxisTitleModule.MeasureAxisTitle(visual.AxisTitle, Position.Top, c_labelHorizontalMargin);
            axisSpacing = axisSpacing.Sum(titleSpacing);
        }

        return axisSpacing;
    }

    private static IPlotArrangeMap ArrangeCategoryAxis(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Repeats Arrange's checks so that the concrete CategoryAxis and the vertical vector are
        // in scope. If any check fails, the incoming map is returned untouched.
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace categoricalSpace
            || vectorPackage.PlotVector is not PlotVectorVertical verticalVector
            || verticalVector.CategoryAxis is null
            || categoricalSpace.CategoryAxis is not CategoryAxis categoryAxis)
        {
            return vectorPackage.ArrangeMap;
        }

        var axisVisual = verticalVector.CategoryAxis;
        var origoLine = verticalVector.OrigoLine;
        var newArrangeMap = vectorPackage.ArrangeMap;

        var (originPosition, origoLinePosition) = GetPlacementPosition(categoricalSpace, axisVisual.Placement);

        // Labels are arranged once, passed to every streak's element, and merged into the map
        // after the loop.
        var labelArrangeMap = ArrangeLabels(verticalVector, categoricalSpace);

        var streaks = categoryAxis.Streaks.CategoryStreaks;

        // With no streaks, the method returns before the merge, so no labels are added either.
        if (!streaks.Any())
        {
            return newArrangeMap;
        }

        var firstStreak = streaks.First();
        var lastStreak = streaks.Last();

        var start = categoryAxis.GetCategoryStart(firstStreak.StartDimensionIndex);
        var end = categoryAxis.GetStreakEnd(lastStreak.EndDimensionIndex);

        // The first start and last end are used only as this guard. If either cannot be resolved,
        // nothing at all is added.
        if (!start.HasValue || !end.HasValue)
        {
            return newArrangeMap;
        }

        // Gap gizmo data is built once and shared by all streak elements; the clustered data is
        // derived from it.
        var gapGizmoData = GapGizmoData.TryCreate(plotPackage, vectorPackage.PlotVector, categoryAxis);
        var clusteredGapGizmoData = ClusteredGapGizmoData.TryCreate(plotPackage, vectorPackage.PlotVector, gapGizmoData);

        foreach (var streak in streaks)
        {
            // Disabled streaks are skipped. An enabled streak whose start or end cannot be
            // resolved throws instead of being skipped.
            if (!streak.IsEnabled)
            {
                continue;
            }

            var streakStart = categoryAxis.GetCategoryStart(streak.StartDimensionIndex);
            var streakEnd = categoryAxis.GetStreakEnd(streak.EndDimensionIndex);

            if (!streakStart.HasValue)
            {
                throw new InvalidOperationException("streakStart has no value");
            }

            if (!streakEnd.HasValue)
            {
                throw new InvalidOperationException("streakEnd has no value");
            }

            var start0 = streakStart.Value;
            var end0 = streakEnd.Value;

            // The axis segment keeps a fixed x, the placement position, and runs in y from the
            // streak's start to its end.
            var firstStart = new Point(originPosition, start0);
            var firstEnd = new Point(originPosition, end0);

            var element = CategoryAxisMapElement.Create(
                categoryAxis,
                labelArrangeMap,
                ChartDirection.Vertical,
                axisVisual,
                firstStart,
                firstEnd,
                gapGizmoData,
                clusteredGapGizmoData
            );

            // Each streak gets its own origo line over the same y range, added to the map before
            // that streak's axis element.
            if (origoLine is not null && origoLinePosition.HasValue)
            {
                var lineStart = new Point(origoLinePosition.Value, start0);
                var lineEnd = new Point(origoLinePosition.Value, end0);
                var origoElement = new OrigoLineMapElement(origoLine, lineStart, lineEnd, ChartDirection.Vertical);
                newArrangeMap = newArrangeMap.Add(origoElement);
            }

            newArrangeMap = newArrangeMap.Add(element);
        }

        newArrangeMap = newArrangeMap.Merge(labelArrangeMap);

        return newArrangeMap;
    }

    private static IPlotArrangeMap ArrangeDateCategoryAxis(
        PlotArrangePackage plotPackage,
        PlotVectorVertical vector,
        DateCategoryAxis dateCategoryAxis,
        ICategoryAxisVisual axisVisual,
        GridlineVisual? origoLine,
        VerticalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap
    )
    {
        // The category axis and visual are wrapped so the date component can treat them as a date
        // axis, using a temporal space converted from the categorical one.
        var dateCategoryAxisVisualProxy = DateCategoryAxisVisualProxy.Create(dateCategoryAxis, axisVisual, Position.Bottom);

        var temporalSpace = LegacyDateAxisPlotSpace.FromCategorical(space);

        var dateAxisMap = DateAxisVerticalComponent.Arrange(
            plotPackage,
            vector,
            dateCategoryAxis,
            temporalSpace,
            dateCategoryAxisVisualProxy,
            null,
            origoLine
        );

        return arrangeMap.Merge(dateAxisMap);
    }

    /// <summary>
    /// Yields labels only when the space holds a plain CategoryAxis and the vector a
    /// CategoryAxisVisual; otherwise it returns an empty map.
    /// </summary>
    private static PlotArrangeMap ArrangeLabels(PlotVectorVertical vector, VerticalCategoricalPlotSpace space)
    {
        CategoryAxis categoryAxis;
        CategoryAxisVisual axisVisual;

        if (space.CategoryAxis is CategoryAxis categoryAxis0)
        {
            categoryAxis = categoryAxis0;

            if (vector.CategoryAxis is CategoryAxisVisual categoryAxisVisual)
            {
                axisVisual = categoryAxisVisual;
            }
            else
            {
                return PlotArrangeMap.Empty;
            }
        }
        else
        {
            return PlotArrangeMap.Empty;
        }

        // The slot index is the label index. Slots without a value and labels that are null are
        // dropped. Each anchor sits at the plot's left edge minus the margin, at the slot centre
        // in y, with the slot's length as extent; a slot from 100 to 140 gives extent 40.
        return AxisModule.ArrangeCategoryLabelsVertical(
            categoryAxis.AxisPositioningResult.LabelSlots
                .Select((x, i) => (slot: x, i))
                .Where(x => x.slot.HasValue)
                .Select(x => (slot: x.slot!.Value, label: axisVisual.GetLabel(x.i)))
                .Where(x => x.label is not null)
                .Select(x => (new Point(space.Bounds.Left - c_labelHorizontalMargin, x.slot.Center), x.slot.End - x.slot.Start, x.label!))
        );
    }

    private static IPlotArrangeMap ArrangeValueCategoryAxis(
        ValueCategoryAxis valueCategoryAxis,
        ICategoryAxisVisual axisVisual,
        GridlineVisual? origoLine,
        VerticalCategoricalPlotSpace space,
        IPlotArrangeMap arrangeMap
    )
    {
        var top = space.Bounds.Top;
        var originY = space.Origo.Y;
        var bottom = space.Bounds.Bottom;

        var (originPosition, origoLinePosition) = GetPlacementPosition(space, axisVisual.Placement);

        // The value axis is drawn by the horizontal component through a proxy built with
        // Position.Top and Vector.Down.
        var valueCategoryAxisVisualProxy = ValueCategoryAxisProxy.Create(
            valueCategoryAxis,
            axisVisual,
            Position.Top,
            Vector.Down
        );

        // The space handed over keeps the bounds but uses the placement x with the origo's y as
        // its origin, and a scale vector of (1, 1).
        arrangeMap = ValueAxisHorizontalComponent.Arrange(
            new HorizontalCategoricalPlotSpace(
                space.Bounds,
                new Point(originPosition, originY),
                valueCategoryAxisVisualProxy,
                space.CategoryAxis,
                space.AuxiliarySpacing,
                new Vector(1.0, 1.0)
            ),
            arrangeMap,
            valueCategoryAxisVisualProxy,
            null
        );

        // Unlike the per-streak lines of the plain path, this origo line spans the full bound
        // height from top to bottom.
        if (origoLine is not null && origoLinePosition.HasValue)
        {
            var start = new Point(origoLinePosition.Value, top);
            var end = new Point(origoLinePosition.Value, bottom);
            var element = new OrigoLineMapElement(origoLine, start, end, ChartDirection.Vertical);
            arrangeMap = arrangeMap.Add(element);
        }

        return arrangeMap;
    }

    private static (double originPosition, double? origoLinePosition) GetPlacementPosition(VerticalCategoricalPlotSpace space, AxisPlacement placement)
    {
        // x of value 0, which may fall outside the bounds.
        var origin0 = space.ValueUnclippedPosition(0.0);

        var originPosition = placement switch
        {
            AxisPlacement.Origo => origin0,
            _ => space.Bounds.Left - space.AuxiliarySpacing.Minimum,
        };

        // The axis x is kept between the left bound minus the auxiliary spacing minimum and the
        // right bound.
        originPosition = MathUtility.Clamp(
            originPosition,
            space.Bounds.Left - space.AuxiliarySpacing.Minimum,
            space.Bounds.Right
        );

        double? origoLinePosition;

        // Example: left 50, right 450, auxiliary minimum 10, value 0 at 200. Non-origo placement
        // puts the axis at 40 with an origo line at 200. Origo placement puts the axis at 200 with
        // no line. If 0 were at 500, the axis clamps to 450 and no line is drawn.
        if (origin0.LessThan(space.Bounds.Left - space.AuxiliarySpacing.Minimum) || origin0.GreaterThan(space.Bounds.Right))
        {
            origoLinePosition = null;
        }
        else if (Math.Abs(originPosition - origin0).IsLessThanOrCloseTo(0.1))
        {
            origoLinePosition = null;
        }
        else
        {
            origoLinePosition = origin0;
        }

        return (originPosition, origoLinePosition);
    }
}
