/*
 * Lays out the category axis of a vertical categorical plot. Measure reserves room for tick marks,
 * labels and an optional title before layout. Arrange, reached through the shared Instance, picks
 * a path by the space's category axis type and returns the vector package with an updated arrange
 * map. Plain category axes get one axis element per enabled streak plus label elements, value
 * category axes are recast as a horizontal value-axis layout, and date category axes are handed to
 * the date axis component through proxies. GetPlacementPosition supplies the axis coordinate and,
 * when it lies elsewhere, the coordinate of the zero value for the origo line.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class CategoryAxisVerticalComponent
{
   private const double c_automaticRelative = 0.75;
   /// <summary>
   /// Gap between the plot's left bound and the anchor point of each category label; Measure also
   /// passes it as the title margin.
   /// </summary>
   public const double c_labelHorizontalMargin = 6;
   /// <summary>
   /// Shared instance for Arrange; the private constructor keeps callers from creating others,
   /// while Measure is static and needs no instance.
   /// </summary>
   public static readonly CategoryAxisVerticalComponent Instance = new();

   private CategoryAxisVerticalComponent()
   {
   }

   public static SpacingData Measure(ICategoryAxisVisual visual)
   {
      // An axis placed at the origo is drawn inside the plot, so it reserves no outer spacing at
      // all, not even for its title.
      if (visual.Placement == AxisPlacement.Origo)
      {
         return SpacingData.Empty;
      }

      double gridlineAndTickmarksHeight = visual.Style.LineThickness + CategoryAxisMapElement.s_tickmarkLength;
      // Widest non-null label. DefaultIfEmpty turns an empty sequence into a single 0, so Max
      // returns 0 instead of throwing when there are no labels.
      double labelHorizontalSize = visual.Labels.ExceptNulls().Select(x => x.Size.Width).DefaultIfEmpty().Max();
      // Only the first spacing component is non-zero. For example, labels 40 wide with a line
      // thickness of 1 give 40 + 1 + tickmark length + 2.
      SpacingData spacing = new(labelHorizontalSize + gridlineAndTickmarksHeight + 2d, 0d, 0d, 0d);

      if (visual.AxisTitle != null)
      {
         // Title spacing is measured separately and added onto the label and tickmark spacing.
         SpacingData titleSpacing = AxisTitleModule.MeasureAxisTitle(visual.AxisTitle, Position.Top, c_labelHorizontalMargin);
         spacing = spacing.Sum(titleSpacing);
      }

      return spacing;
   }

   /// <summary>
   /// Arranges the category axis of a vertical plot vector.
   /// </summary>
   /// <param name="plotPackage">The plot arrange package.</param>
   /// <param name="vectorPackage">The vector arrange package.</param>
   /// <returns>The vector arrange package with the arranged axis.</returns>
   public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
   {
      // Spaces, vectors or missing axis visuals this component cannot handle leave the package
      // unchanged.
      if (vectorPackage.Space is not VerticalCategoricalPlotSpace space
          || vectorPackage.PlotVector is not PlotVectorVertical vector
          || vector.CategoryAxis == null)
      {
         return vectorPackage;
      }

      // Dispatch on the space's axis type; any other axis type throws.
      IPlotArrangeMap arrangeMap = space.CategoryAxis switch
      {
         CategoryAxis => ArrangeCategoryAxis(plotPackage, vectorPackage),
         ValueCategoryAxis valueCategoryAxis => ArrangeValueCategoryAxis(valueCategoryAxis, vector.CategoryAxis, vector.OrigoLine, space, vectorPackage.ArrangeMap),
         DateCategoryAxis dateCategoryAxis => ArrangeDateCategoryAxis(plotPackage, vector, dateCategoryAxis, vector.CategoryAxis, vector.OrigoLine, space, vectorPackage.ArrangeMap),
         _ => throw new InvalidOperationException(),
      };

      // The with-expression returns a copy of the package that differs only in its arrange map.
      return vectorPackage with { ArrangeMap = arrangeMap };
   }

   /// <summary>
   /// Arranges the category axis component.
   /// </summary>
   /// <param name="plotPackage">The plot arrange package.</param>
   /// <param name="vectorPackage">The vector arrange package.</param>
   /// <returns>The arrange package transformation.</returns>
   private static IPlotArrangeMap ArrangeCategoryAxis(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
   {
      // The checks repeat the ones in Arrange because this method receives only the packages, and
      // it also needs the axis as a plain CategoryAxis.
      if (vectorPackage.Space is not VerticalCategoricalPlotSpace space
          || vectorPackage.PlotVector is not PlotVectorVertical plotVector
          || plotVector.CategoryAxis == null
          || space.CategoryAxis is not CategoryAxis axis)
      {
         return vectorPackage.ArrangeMap;
      }

      ICategoryAxisVisual axisVisual = plotVector.CategoryAxis;
      GridlineVisual? origoLine = plotVector.OrigoLine;
      IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;
      (double position, var oppositePosition) = GetPlacementPosition(space, axisVisual.Placement);
      var labelsArrangeMap = ArrangeLabels(plotVector, space);
      var streaks = axis.Streaks.CategoryStreaks;

      // With no streaks, neither axis elements nor labels are added and the incoming map is
      // returned unchanged.
      if (streaks.Any())
      {
         var streakStart = axis.GetCategoryStart(streaks.First().StartDimensionIndex);
         var streakEnd = axis.GetStreakEnd(streaks.Last().EndDimensionIndex);

         // Only the first streak's start and the last streak's end are checked here, whether or
         // not those streaks are enabled; if either is unresolved, the whole axis is skipped,
         // labels included.
         if (!streakStart.HasValue || !streakEnd.HasValue)
         {
            return arrangeMap;
         }

         // The gizmo sources are built once and shared by every streak element; either may be
         // null.
         GapGizmoSource? gapGizmoSource = GapGizmoSource.TryCreate(plotPackage, vectorPackage.PlotVector, axis);
         ClusteredGapGizmoSource? clusteredGapGizmoSource = ClusteredGapGizmoSource.TryCreate(plotPackage, vectorPackage.PlotVector, gapGizmoSource);
         foreach (CategoryStreak streak in streaks)
         {
            // A disabled streak gets no axis element and no origo line segment.
            if (!streak.IsEnabled)
            {
               continue;
            }

            var start = axis.GetCategoryStart(streak.StartDimensionIndex);
            var end = axis.GetStreakEnd(streak.EndDimensionIndex);

            // Unlike the span check above, an enabled streak whose start or end cannot be resolved
            // throws instead of being skipped.
            if (!start.HasValue)
            {
               throw new InvalidOperationException("streakStart has no value");
            }

            if (!end.HasValue)
            {
               throw new InvalidOperationException("streakEnd has no value");
            }

            double streakStart2 = start.Value;
            double streakEnd2 = end.Value;

            // Each streak becomes one axis element running vertically at the axis position from
            // the streak start to the streak end.
            var mapElement = CategoryAxisMapElement.Create(space, axis, labelsArrangeMap, ChartDirection.Vertical, axisVisual, new Point(position, streakStart2), new Point(position, streakEnd2), gapGizmoSource, clusteredGapGizmoSource);

            // The origo line is split into one segment per enabled streak and added before that
            // streak's axis element.
            if (origoLine != null && oppositePosition.HasValue)
            {
               Point s = new(oppositePosition.Value, streakStart2);
               Point e = new(oppositePosition.Value, streakEnd2);
               OrigoLineMapElement origoLineElement = new(origoLine, s, e, ChartDirection.Vertical);
               arrangeMap = arrangeMap.Add(origoLineElement);
            }

            arrangeMap = arrangeMap.Add(mapElement);
         }

         Rectangle bounds = Rectangle.Empty;
         IEnumerable<CategoryAxisMapElement> culumnBars = arrangeMap.OfType<CategoryAxisMapElement>();
         bounds = culumnBars.Aggregate(bounds, (b, a) => b.SurroundingRectangle(a.Bounds));

         // Label elements are merged once, after every streak element has been added.
         arrangeMap = arrangeMap.Merge(labelsArrangeMap);
      }

      return arrangeMap;
   }

   /// <summary>
   /// Arranges the date category axis.
   /// Delegates to DateAxisVerticalComponent.
   /// </summary>
   /// <param name="plotPackage">The plot arrange package.</param>
   /// <param name="vector">The vector package.</param>
   /// <param name="dateCategoryAxis">The dateCategoryAxis to arrange.</param>
   /// <param name="axisVisual">The axis visual.</param>
   /// <param name="origoLine">The origo line.</param>
   /// <param name="space">The space to arrange within.</param>
   /// <param name="arrangeMap">The arranging transformations.</param>
   /// <returns>The axis label mapping.</returns>
   private static IPlotArrangeMap ArrangeDateCategoryAxis(PlotArrangePackage plotPackage, PlotVectorVertical vector, DateCategoryAxis dateCategoryAxis, ICategoryAxisVisual axisVisual, GridlineVisual? origoLine, VerticalCategoricalPlotSpace space, IPlotArrangeMap arrangeMap)
   {
      // 1. Create adapter from DateCategoryAxis + visual
      DateCategoryAxisVisualProxy adapter = DateCategoryAxisVisualProxy.Create(dateCategoryAxis, axisVisual, Position.Bottom);
      
      // 2. Create adapter space from the categorical plot space
      LegacyDateAxisPlotSpace adapterSpace = LegacyDateAxisPlotSpace.FromCategorical(space);
      
      // 3. Delegate to DateAxisVerticalComponent
      return arrangeMap.Merge(DateAxisVerticalComponent.Instance.Arrange(plotPackage, vector, dateCategoryAxis, adapterSpace, adapter, null, origoLine));
   }

   /// <summary>
   /// Arranges the labels.
   /// </summary>
   /// <param name="vector">The plot vector arrange package.</param>
   /// <param name="space">The plot space.</param>
   /// <returns>The category axis label mappings.</returns>
   private static PlotArrangeMap ArrangeLabels(PlotVectorVertical vector, VerticalCategoricalPlotSpace space)
   {
      // Labels are produced only for the concrete CategoryAxis and CategoryAxisVisual types;
      // anything else yields an empty map.
      if (space.CategoryAxis is not CategoryAxis axis
          || vector.CategoryAxis is not CategoryAxisVisual axisVisual)
      {
         return PlotArrangeMap.Empty;
      }

      // Slot indexes are captured before filtering, so GetLabel receives each slot's own index
      // rather than its position among the filled slots. For example, slots [a, null, c] request
      // labels 0 and 2. Each label is anchored c_labelHorizontalMargin left of the plot at its
      // slot's center, and End - Start serves as its size.
      var labels = axis.AxisPositioningResult.LabelSlots.Select((x, i) => (Value: x, Index: i)).Where(x => x.Value.HasValue).Select(x => (Value: x.Value!.Value, ChartLabel: axisVisual.GetLabel(x.Index))).Where(x => x.ChartLabel != null).Select(x => (ClippedPosition: new Point(space.Bounds.Left - c_labelHorizontalMargin, x.Value.Center), x.Value.End - x.Value.Start, x.ChartLabel));

      PlotArrangeMap arrangeMap = AxisModule.ArrangeCategoryLabelsVertical(labels);

      return arrangeMap;
   }

   /// <summary>
   /// Arranges the value category axis.
   /// </summary>
   /// <param name="valueCategoryAxis">The value category axis.</param>
   /// <param name="axisVisual">The axis visual.</param>
   /// <param name="origoLine">The origo line.</param>
   /// <param name="space">The plot space.</param>
   /// <param name="arrangeMap">The arranging transformations.</param>
   /// <returns>The arrange package transformation.</returns>
   private static IPlotArrangeMap ArrangeValueCategoryAxis(ValueCategoryAxis valueCategoryAxis, ICategoryAxisVisual axisVisual, GridlineVisual? origoLine, VerticalCategoricalPlotSpace space, IPlotArrangeMap arrangeMap)
   {
      // Top and bottom are read here so the origo line can span the full height of the plot
      // bounds.
      double top = space.Bounds.Top;
      double horizontalOrigo = space.Origo.Y;
      double bottom = space.Bounds.Bottom;
      (double position, var oppositePosition) = GetPlacementPosition(space, axisVisual.Placement);
      ValueCategoryAxisProxy visual = ValueCategoryAxisProxy.Create(valueCategoryAxis, axisVisual, Position.Top, Vector.Down);
      // The adapted space keeps this space's bounds, category axis and auxiliary spacing, but
      // takes the axis position as its origin X and this space's Origo.Y as its origin Y.
      HorizontalCategoricalPlotSpace adaptedSpace = new(space.Bounds, new Point(position, horizontalOrigo), visual, space.CategoryAxis, space.AuxiliarySpacing, new Vector(1d, 1d));

      // The horizontal value-axis component does all the axis and label layout for this case.
      arrangeMap = ValueAxisHorizontalComponent.Instance.Arrange(adaptedSpace, arrangeMap, visual, null);

      // Unlike the streak path, the origo line here is a single segment across the whole plot
      // height.
      if (origoLine != null && oppositePosition.HasValue)
      {
         Point s = new(oppositePosition.Value, top);
         Point e = new(oppositePosition.Value, bottom);
         OrigoLineMapElement origoLineElement = new(origoLine, s, e, ChartDirection.Vertical);
         arrangeMap = arrangeMap.Add(origoLineElement);
      }

      return arrangeMap;
   }

   /// <summary>
   /// Computes the placement position.
   /// </summary>
   /// <param name="space">The plot space.</param>
   /// <param name="placement">The placement.</param>
   /// <returns>The placement position.</returns>
   private static (double Position, double? Opposite) GetPlacementPosition(VerticalCategoricalPlotSpace space, AxisPlacement placement)
   {
      // Coordinate of the value 0, which marks both the origo placement and the origo line.
      double valueUnclippedPosition = space.ValueUnclippedPosition(0);
      // An origo placement puts the axis at zero; any other placement puts it left of the plot,
      // outside the auxiliary spacing.
      double position = placement == AxisPlacement.Origo
         ? valueUnclippedPosition
         : space.Bounds.Left - space.AuxiliarySpacing.Minimum;
      double max = space.Bounds.Left - space.AuxiliarySpacing.Minimum;
      double min = space.Bounds.Right;

      // The clamp bounds are the same left-minus-spacing and right values that the opposite check
      // below uses.
      position = MathUtility.Clamp(position, max, min);
      double? opposite;
      // For example, with left 50, minimum spacing 10, right 400 and zero at 200, a non-origo
      // placement gives position 40 and opposite 200. A zero at 500 lies outside, so no origo line
      // is drawn.
      if (valueUnclippedPosition.LessThan(max) || valueUnclippedPosition.GreaterThan(min))
      {
         opposite = null;
      }
      else if (valueUnclippedPosition.IsCloseTo(position))
      {
         opposite = null;
      }
      else
      {
         opposite = valueUnclippedPosition;
      }

      return (position, opposite);
   }
}
