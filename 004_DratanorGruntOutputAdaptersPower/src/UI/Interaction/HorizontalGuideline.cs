/*
 * Immutable horizontal guideline at height Y, covering only the span from SegmentMinX to
 * SegmentMaxX; the two ends are stored as given, not ordered.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   public sealed class HorizontalGuideline : IGuideline
   {
      public HorizontalGuideline(double y, double segmentMinX, double segmentMaxX)
      {
         Y = y;
         SegmentMinX = segmentMinX;
         SegmentMaxX = segmentMaxX;
      }

      public double SegmentMaxX { get; }

      public double SegmentMinX { get; }

      public double Y { get; }
   }
}
