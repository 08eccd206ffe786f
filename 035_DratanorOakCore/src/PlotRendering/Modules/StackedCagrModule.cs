/*
 * Computes how far a compound-growth line over stacked categories must be lifted to clear every
 * stack between two chosen categories, and how much space that lift needs. Both calculations
 * resolve the endpoint categories by index. They project each category's coerced maximum through
 * the value axis. They then raise a running offset until a straight path with the endpoints' slope
 * sits above every stack in range. The spacing calculation also counts each category's positive
 * total label and turns the result into a SpacingData oriented along the chart direction.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class StackedCagrModule
{
   public static SpacingData CalculateCagrSpacing(StackedCagrAuxiliary auxiliary, ICategoricalPlotVector vector, IValueAxis axis)
   {
      // Pass the vector's ChartDirection so the spacing routine knows which axis hosts the totals.
      return MeasureCagrSpacing(vector.Categories, axis, auxiliary, vector.ChartDirection);
   }

#pragma warning disable CA1502
   public static (double verticalOffset, double slopeRate, double fromCategoryYPos, double toCategoryYPos) LegacyCalculateCagrOffset(
      ImmutableArray<Category> categories,
      IValueAxis axis,
      StackedCagrAuxiliary stackedCagrAuxiliary)
   {
      // An index with no matching category falls back to the first or last category; First and
      // Last throw on an empty array, so at least one category is required.
      var fromCategory = categories.FirstOrDefault(x => x.Index == stackedCagrAuxiliary.FromCategoryIndex)
                         ?? categories.First();
      var toCategory = categories.FirstOrDefault(x => x.Index == stackedCagrAuxiliary.ToCategoryIndex)
                       ?? categories.Last();

      /* The CAGR line is anchored at the per-category stack maxima, coerced onto the
       * value axis before projection.
       */
      var fromCategoryYPos = axis.CalculateUnclippedPosition(axis.Coerce(fromCategory.CalculateMaximumValue()));
      var toCategoryYPos = axis.CalculateUnclippedPosition(axis.Coerce(toCategory.CalculateMaximumValue()));
      var dY = toCategoryYPos - fromCategoryYPos;

      var indexDifference = toCategory.Index - fromCategory.Index;
      // With equal endpoint indices slopeRate is 0, so every path height is 0 and the offset
      // simply becomes the highest stack maximum, if that is above 0.
      var slopeRate = indexDifference == 0 ? 0 : dY / indexDifference;
      var isHigher = indexDifference >= 0;
      var indexOffset = dY > 0 ? -0.4 : 0.4; // Negative for positive slope, positive for negative slope.

      var minCategoryIndex = Math.Min(fromCategory.Index, toCategory.Index);
      var maxCategoryIndex = Math.Max(fromCategory.Index, toCategory.Index);

      // Only categories between the two endpoints, inclusive, take part; pathHeight is the rise of
      // the sloped path at that category, shifted by the fractional indexOffset.
      var sortedPoints = categories
         .Where(c => c.Index >= minCategoryIndex && c.Index <= maxCategoryIndex)
         .Select(c => (
            index: c.Index,
            stackMax: axis.CalculateUnclippedPosition(axis.Coerce(c.CalculateMaximumValue())),
            pathHeight: slopeRate * (Math.Abs(c.Index - fromCategory.Index) + indexOffset)))
         .OrderBy(x => x.index)
         .ToArray();

      var verticalOffset = 0.0;
      // The offset only ever grows: whenever a stack maximum exceeds the path at its category, the
      // offset is raised so the path meets it exactly. Example: anchors 100 at index 0 and 160 at
      // index 2 give dY 60, slope 30 and indexOffset -0.4; index 0 (pathHeight -12) lifts the
      // offset to 112; index 1 with a stack maximum of 150 (pathHeight 18) lifts it to 132; index
      // 2 (pathHeight 48, path 180) is already clear, and adding 20 returns 152.
      foreach (var point in sortedPoints)
      {
         var truePathHeight = isHigher ? verticalOffset + point.pathHeight : verticalOffset - point.pathHeight;

         if (point.stackMax > truePathHeight)
            verticalOffset = isHigher ? point.stackMax - point.pathHeight : point.stackMax + point.pathHeight;
      }

      verticalOffset += 20.0;
      // The second item carries dY, the pixel difference between the two anchor positions.
      return (verticalOffset, dY, fromCategoryYPos, toCategoryYPos);
   }
#pragma warning restore CA1502

   /// <summary>
   /// Extent of the positive total label along the value axis: its height for Vector.Right,
   /// otherwise its width, and 0 when there is no label.
   /// </summary>
   private static double LabelDimension(ILabeledCategory category, Vector direction)
   {
      if (category.PositiveTotalChartLabel == null)
         return 0;

      return direction == Vector.Right
         ? category.PositiveTotalChartLabel.Size.Height
         : category.PositiveTotalChartLabel.Size.Width;
   }

   /// <summary>
   /// Same lifting loop as LegacyCalculateCagrOffset, except that categories that are not
   /// ILabeledCategory are skipped and each stack maximum is extended by its total label.
   /// </summary>
   private static SpacingData MeasureCagrSpacing(
      ImmutableArray<Category> categories,
      IValueAxis axis,
      StackedCagrAuxiliary stackedCagrAuxiliary,
      Vector chartDirection)
   {
      var fromCategory = categories.FirstOrDefault(x => x.Index == stackedCagrAuxiliary.FromCategoryIndex)
                         ?? categories.First();
      var toCategory = categories.FirstOrDefault(x => x.Index == stackedCagrAuxiliary.ToCategoryIndex)
                       ?? categories.Last();

      var fromCategoryYPos = axis.CalculateUnclippedPosition(axis.Coerce(fromCategory.CalculateMaximumValue()));
      var dY = axis.CalculateUnclippedPosition(axis.Coerce(toCategory.CalculateMaximumValue())) - fromCategoryYPos;

      var indexDifference = toCategory.Index - fromCategory.Index;
      var slopeRate = indexDifference == 0 ? 0 : dY / indexDifference;
      var isHigher = indexDifference >= 0;
      var indexOffset = dY > 0 ? -0.4 : 0.4;

      var minCategoryIndex = Math.Min(fromCategory.Index, toCategory.Index);
      var maxCategoryIndex = Math.Max(fromCategory.Index, toCategory.Index);

      // Total labels sit on top of the stacks, so their extent along the value axis counts too.
      var sortedPoints = categories
         .OfType<ILabeledCategory>()
         .Where(c => c.Index >= minCategoryIndex && c.Index <= maxCategoryIndex)
         .Select(c => (
            index: c.Index,
            stackMax: axis.CalculateUnclippedPosition(axis.Coerce(c.CalculateMaximumValue())) + LabelDimension(c, chartDirection),
            pathHeight: slopeRate * (Math.Abs(c.Index - fromCategory.Index) + indexOffset)))
         .OrderBy(x => x.index);

      var verticalOffset = 0.0;
      foreach (var point in sortedPoints)
      {
         var truePathHeight = isHigher ? verticalOffset + point.pathHeight : verticalOffset - point.pathHeight;

         if (point.stackMax > truePathHeight)
            verticalOffset = isHigher ? point.stackMax - point.pathHeight : point.stackMax + point.pathHeight;
      }

      verticalOffset += 20.0;
      // The extent covers the lifted offset plus any upward rise dY; a falling or flat line (dY ≤
      // 0) adds nothing.
      var extent = verticalOffset + Math.Max(0, dY);

      // The extent goes into the second SpacingData argument for Vector.Right and into the third
      // otherwise, with the remaining arguments zero.
      return chartDirection == Vector.Right
         ? new SpacingData(0, extent, 0, 0)
         : new SpacingData(0, 0, extent, 0);
   }
}
