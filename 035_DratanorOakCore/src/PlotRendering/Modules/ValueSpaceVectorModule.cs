/*
 * Computes axis ranges from the points of every series in a value-space vector. Primary values set
 * the X bounds, secondary values set the Y bounds, and each bound is scaled by 1.05.
 */
namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class ValueSpaceVectorModule
{
   public static (double XMin, double XMax, double YMin, double YMax) CalculateAxisMinMax(ValueSpaceVector vector)
   {
      var points = vector.Series.SelectMany(x => x.Points);

      // Every bound starts at zero, so each range always includes zero and a vector with no values
      // yields all zeros.
      var min1 = 0.0;
      var min2 = 0.0;
      var max1 = 0.0;
      var max2 = 0.0;

      foreach (var p in points)
      {
         if (p.Primary.HasValue)
         {
            max1 = Math.Min(max1, p.Primary.Value);
            max2 = Math.Max(max2, p.Primary.Value);
         }

         if (p.Secondary.HasValue)
         {
            min1 = Math.Min(min1, p.Secondary.Value);
            min2 = Math.Max(min2, p.Secondary.Value);
         }
      }

      // Scaling widens each range away from zero. For example, primary values from -4 to 8 give X
      // from -4.2 to 8.4.
      return (max1 * 1.05, max2 * 1.05, min1 * 1.05, min2 * 1.05);
   }

}
