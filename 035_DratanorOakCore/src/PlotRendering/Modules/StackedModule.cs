/*
 * Places total labels at the ends of stacked bars and resolves configurable lengths against the
 * room a cell allows. Both label builders project the total onto the plot space's value direction.
 * They return null when that position is clipped. Otherwise they put the label just past the stack
 * end on the side given by the total's sign. A manual relative placement moves the bounds and
 * anchors them back to the stack end. Each label gets a priority vector scaled by its total and
 * its category index.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class StackedModule
{
   /// <summary>
   /// Automatic lengths take 75% of the safe extent, while FitToContent uses the fixed 60 defaults
   /// below.
   /// </summary>
   private const double c_automaticRelative = 0.75;
   private const double c_defaultHeight = 60.0;
   private const double c_defaultWidth = 60.0;

   /// <summary>
   /// Gap between the end of a stack and its total label.
   /// </summary>
   private const double c_totalLabelMargin = 2.0;
   public static LabelMapElement? CreateHorizontalTotalLabel(
      ChartLabel label,
      double totalValue,
      HorizontalCategoricalPlotSpace space,
      HorizontalCellGuides cellGuides,
      int categoryIndex,
      double labelMargin = c_totalLabelMargin)
   {
      var clipped = space.VerticalClippedPosition(totalValue);
      if (clipped.ClippingLocation != ClippingLocation.None)
         return null;

      var size = label.Size;
      var x = cellGuides.Left + cellGuides.Width / 2.0;
      var edge = clipped.Position;
      var sign = totalValue < 0 ? -1.0 : 1.0;
      // The anchor sits the margin plus half the label height away from the edge, on the side set
      // by the sign: edge 100, height 10 and margin 2 give 93 for a positive total and 107 for a
      // negative one.
      var yTop = edge - (labelMargin + size.Height / 2.0) * sign;
      var anchorPoint = new Point(x, yTop);

      LabelMapElement result;
      if (label.LabelPlacement is LabelPlacementManualRelative manualRelative)
      {
         var valuePoint = new Point(x, edge);
         var bounds = new Rectangle(anchorPoint + manualRelative.Offset, size);
         // The anchoring flag is true when the manual offset points further along the total's
         // direction, up for positive totals and down for negative ones.
         var anchoring = LabelAnchoring.Create(
            valuePoint,
            bounds,
            Vector.Dot(manualRelative.Offset, Vector.Up * sign) > 0);
         result = LabelMapElement.Create(label, bounds).WithAnchoring(anchoring);
      }
      else
      {
         result = LabelMapElement.Create(label, anchorPoint);
      }

      // A zero total or category index 0 gives a zero priority vector; a total of 5 at index 3
      // gives Up scaled by 15.
      return result.WithPriorityVector(Vector.Up * totalValue * categoryIndex);
   }

   public static LabelMapElement? CreateVerticalTotalLabel(
      ChartLabel label,
      double totalValue,
      VerticalCategoricalPlotSpace space,
      VerticalCellGuides cellGuides,
      int categoryIndex,
      double labelMargin = c_totalLabelMargin)
   {
      var clipped = space.HorizontalClippedPosition(totalValue);
      if (clipped.ClippingLocation != ClippingLocation.None)
         return null;

      var size = label.Size;
      var edge = clipped.Position;
      // A positive total starts the label the margin past the edge, and a negative one ends it the
      // margin before the edge: edge 200, width 40 and margin 2 give x 202 or 158.
      var x = totalValue < 0 ? edge - labelMargin - size.Width : edge + labelMargin;
      var yTop = cellGuides.Top + (cellGuides.Height - size.Height) / 2.0;
      var bounds = new Rectangle(x, yTop, size.Width, size.Height);

      LabelMapElement result;
      if (label.LabelPlacement is LabelPlacementManualRelative manualRelative)
      {
         var sign = totalValue < 0 ? -1.0 : 1.0;
         var valuePoint = new Point(edge, yTop + size.Height / 2.0);
         var finalBounds = bounds.Offset(manualRelative.Offset);
         // The anchoring flag is true when the manual offset points further along the total's
         // direction on the horizontal axis.
         var anchoring = LabelAnchoring.Create(
            valuePoint,
            finalBounds,
            Vector.Dot(manualRelative.Offset, Vector.Right * sign) > 0);
         result = LabelMapElement.Create(label, finalBounds).WithAnchoring(anchoring);
      }
      else
      {
         result = LabelMapElement.Create(label, bounds);
      }

      return result.WithPriorityVector(Vector.Right * totalValue * categoryIndex);
   }

   /// <summary>
   /// Relative lengths are percentages of HeightSafe and Absolute lengths are capped by it:
   /// Relative 50 with HeightSafe 120 gives 60, and Absolute 200 gives 120; an unset state throws.
   /// </summary>
   public static double GetHeight(ModableLength size, VerticalCellGuides verticalGuides) =>
      size.State switch
      {
         ModableLengthState.Automatic => c_automaticRelative * verticalGuides.HeightSafe,
         ModableLengthState.FitToContent => c_defaultHeight,
         ModableLengthState.Absolute => Math.Min(size.Length, verticalGuides.HeightSafe),
         ModableLengthState.Relative => size.Length / 100.0 * verticalGuides.HeightSafe,
         ModableLengthState.FitToSize => verticalGuides.HeightSafe,
         _ => throw new InvalidOperationException("State must be set")
      };

   /// <summary>
   /// Applies the same rules as GetHeight, but as an extension method taking the safe width
   /// directly.
   /// </summary>
   public static double GetWidth(this ModableLength size, double safeWidth) =>
      size.State switch
      {
         ModableLengthState.Automatic => c_automaticRelative * safeWidth,
         ModableLengthState.FitToContent => c_defaultWidth,
         ModableLengthState.Absolute => Math.Min(size.Length, safeWidth),
         ModableLengthState.Relative => size.Length / 100.0 * safeWidth,
         ModableLengthState.FitToSize => safeWidth,
         _ => throw new InvalidOperationException("State must be set")
      };
}
