using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Data.TextRendering;
using Dratanor.Library;
using Dratanor.Library.Collections;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class ValueAxisModule
{
   public const double c_minimumGridlineDistance = 1.0;
   public const double c_pointErrorMargin = 0.1;
   public const double c_tickMarkLength = 3.0;

   public static ImmutableArray<Tick> CalculateMajorTicks(IValueAxis valueAxis)
   {
      var resolution = valueAxis.Resolution;
      if (double.IsNaN(resolution) || double.IsInfinity(resolution))
         return [];
      // Ticks closer than one pixel apart produce no ticks at all.
      if (valueAxis.MajorTick * resolution < c_minimumGridlineDistance)
         return [];

      var tolerance = c_pointErrorMargin / resolution;
      // Starts at the first multiple of MajorTick at or above MinValue, accepting MinValue itself
      // when it lies within the pixel tolerance.
      var modulo = valueAxis.MinValue.Modulo(valueAxis.MajorTick);
      var firstPositive = modulo < tolerance
         ? valueAxis.MinValue
         : valueAxis.MinValue + valueAxis.MajorTick - modulo;

      // Negative ticks stop just below zero, so zero is emitted only once, by the positive loop.
      var negativeEnd = Math.Min(-tolerance, valueAxis.MaxValue + tolerance);
      var positiveEnd = valueAxis.MaxValue + tolerance;
      var negativeStart = firstPositive;
      var positiveStart = Math.Max(0, firstPositive);

      /* Estimate the tick count of each side so the pooled builder isn't reallocated. */
      var negativeTickCount = Math.Max(0, Math.Ceiling((negativeEnd - negativeStart) / valueAxis.MajorTick));
      var positiveTickCount = Math.Max(0, Math.Ceiling((positiveEnd - positiveStart) / valueAxis.MajorTick));
      var estimatedTickCount = (int)(negativeTickCount + positiveTickCount);

      using var majorTicks = new PooledImmutableArrayBuilder<Tick>(Math.Max(16, estimatedTickCount));

      for (var tickValue = negativeStart ; tickValue < negativeEnd ; tickValue += valueAxis.MajorTick)
      {
         // Ticks strictly inside an axis break are skipped; the break's own bounds are kept.
         if (valueAxis.AxisBreak.HasValue)
         {
            if (tickValue.GreaterThan(valueAxis.AxisBreak.Value.MinValue))
            {
               if (tickValue.LessThan(valueAxis.AxisBreak.Value.MaxValue))
                  continue;
            }
         }

         majorTicks.Add(new Tick(tickValue, valueAxis.CalculateUnclippedPosition(tickValue)));
      }

      for (var tickValue = positiveStart ; tickValue < positiveEnd ; tickValue += valueAxis.MajorTick)
      {
         if (valueAxis.AxisBreak.HasValue)
         {
            if (tickValue.GreaterThan(valueAxis.AxisBreak.Value.MinValue))
            {
               if (tickValue.LessThan(valueAxis.AxisBreak.Value.MaxValue))
                  continue;
            }
         }

         majorTicks.Add(new Tick(tickValue, valueAxis.CalculateUnclippedPosition(tickValue)));
      }

      return majorTicks.ToImmutable();
   }

   /// <summary>
   /// Returns the value range over which tick positions fall within <see cref="c_pointErrorMargin"/>
   /// pixels of a clipping boundary. The pixel threshold is fixed in chart-pixel space, so the
   /// value-space threshold scales inversely with <paramref name="resolution"/>.
   /// </summary>
   public static double ClippingThreshold(double resolution)
   {
      // Infinite or non-positive resolutions give a zero threshold instead of an infinity or a
      // negative value.
      if (double.IsInfinity(resolution))
         return 0;

      if (resolution.IsLessThanOrCloseTo(0))
         return 0;

      /* c_pointErrorMargin / resolution gives the value difference that corresponds to
       * the pixel margin, so the threshold is zoom-independent. */
      return c_pointErrorMargin / resolution;
   }

   /// <summary>
   /// Whether or not an axis should be visible at all.
   /// </summary>
   public static bool IsAxisVisible(IValueAxisVisual valueAxis) =>
      valueAxis.Style.LineThickness > 0 ||
      valueAxis.LabelTemplate.CreateLabel(0d, 0) is not null ||
      valueAxis.AxisTitle is not null;

   /// <summary>
   /// The number of decimals needed to render value-axis labels at the given major tick spacing.
   /// </summary>
   public static int RequiredDecimals(this double majorTick) =>
      NumberTextRenderer.RequiredDecimals(majorTick, 3);

   public readonly record struct TickLine(Point TickStart, Point TickEnd);

   public record TickLabel(ChartLabel Label, Point Point, LabelPosition Position, double OffsetMagnitude);
}
