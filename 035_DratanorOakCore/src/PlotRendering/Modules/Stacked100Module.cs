using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Shared rendering primitives for the stacked 100% chart family. Data points are
/// normalised to 0..1 by the absolute category total and positioned on the value axis.
/// </summary>
public static class Stacked100Module
{
   /// <summary>
   /// Locates a stacked-100% data point on the value axis. The point's value and the running
   /// stack mark are divided by <paramref name="absoluteValue"/> to get normalised proportions.
   /// Positive values start at the positive mark, negative values at the negative mark; both
   /// ends are projected through the value axis and any clipping is registered with the tracker.
   /// </summary>
   /// <param name="absoluteValue">
   /// Per-category sum of absolute data-point values.
   /// </param>
   /// <returns>
   /// A tuple containing a boolean indicating whether the bar is fully visible or spans the
   /// visible range (both ends visible, or clipped on different sides) and the position and
   /// size of the value bar on the value axis.
   /// </returns>
   public static (bool isFullyVisible, double position, double size) CalculateDataPointLocation(
      ChartDataPoint dp,
      double absoluteValue,
      ValueStack stack,
      ICategoricalPlotSpace space,
      ClippingTracker clippingTracker)
   {
      // A zero category total gives NaN for 0/0 and an infinity for x/0; only NaN is reset to zero
      // here.
      double relative = (dp.DataPoint ?? 0d) / absoluteValue;
      if (relative.IsNaN())
         relative = 0d;

      // The sign of the point's own share picks the running mark, so positive values grow up from
      // the positive stack and negative ones down from the negative stack.
      double baseline = relative >= 0
         ? stack.PositiveMark / absoluteValue
         : stack.NegativeMark / absoluteValue;
      if (baseline.IsNaN())
         baseline = 0d;

      var (from, fromClipping) = space.ValueClippedPosition(baseline);
      if (fromClipping != ClippingLocation.None)
         clippingTracker.RegisterClipping(fromClipping);

      var (to, toClipping) = space.ValueClippedPosition(baseline + relative);
      if (toClipping != ClippingLocation.None)
         clippingTracker.RegisterClipping(toClipping);

      // The ends are ordered so the returned size is never negative, whatever the sign of the
      // value.
      var min = Math.Min(from, to);
      var size = Math.Max(from, to) - min;
      // Both ends clipped on the same side means the bar lies wholly off screen; different sides
      // mean it spans the visible range.
      return (fromClipping == ClippingLocation.None && toClipping == ClippingLocation.None || fromClipping != toClipping, min, size);
   }
}
