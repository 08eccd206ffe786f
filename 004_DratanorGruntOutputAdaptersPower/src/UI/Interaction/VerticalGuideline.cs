/*
 * Immutable vertical guideline at position X, covering only the span from SegmentMinY to
 * SegmentMaxY; the two ends are stored as given, not ordered.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   public sealed class VerticalGuideline : IGuideline
   {
      public VerticalGuideline(double x, double segmentMinY, double segmentMaxY)
      {
         X = x;
         SegmentMinY = segmentMinY;
         SegmentMaxY = segmentMaxY;
      }

      public double SegmentMaxY { get; }

      public double SegmentMinY { get; }

      public double X { get; }
   }
}
