/*
 * Describes a Gantt milestone marker as a vertical line that may be broken into several segments.
 * Bounds is recomputed on each access as the union of every segment's rectangle. Render emits one
 * line artifact per segment, each shifted by the offset. WithSegments swaps in a new segment list,
 * and an empty list falls back to a single straight segment from Start to End.
 */
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Artifacts = Dratanor.Elements.Artifacts;
namespace Dratanor.Oak.Core.PlotRendering.Mapping {
    /// <summary>
    /// RENDERABLE - Line segments for basic line, straight or broken, Bounds = outer bounds = encompasses all segments
    /// </summary>
    public sealed record GanttMilestoneLineMapElement(GanttProcessMilestone Milestone, Point Start, Point End, Pen Pen, Line Line, FunctionalList<LineSegment> Segments) : IRenderableMapElement, IBreakableLineMapElement {
        public Rectangle BoundingBox => Bounds;

        /// <summary>
        /// The rectangles from Primitives are folded, starting from Rectangle.Empty, into one
        /// surrounding rectangle.
        /// </summary>
        public Rectangle Bounds => Primitives.Aggregate(Rectangle.Empty, (a, b) => b.SurroundingRectangle(a));

        /// <summary>
        /// Each segment contributes the rectangle spanned by its start and end points.
        /// </summary>
        public IEnumerable<Rectangle> Primitives => Segments.Select(o => new Rectangle(o.StartPoint, o.EndPoint));

        public Orientation Orientation => Orientation.Vertical;

        public bool IsSame(ICollidablePlotElement other) => (other is GanttMilestoneLineMapElement a) && (a.Milestone == Milestone);

        public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds) {
            foreach (var s in Segments) {
                yield return new Artifacts.LineArtifact(s.StartPoint + offset, s.EndPoint + offset, 3, Line, Pen, LineCap.Flat, LineCap.Flat);
            }
        }

        public IBreakableLineMapElement WithSegments(FunctionalList<LineSegment> segments) {
            // With no segments the line would vanish, so an empty list restores the unbroken
            // Start-to-End line.
            if (segments.Length == 0) {
                return this with { Segments = CreateSegments(Start, End) };
            }
            return this with { Segments = segments };
        }

        private static FunctionalList<LineSegment> CreateSegments(Point start, Point end) => FunctionalList.Create<LineSegment>([new(start, end)]);
    }
}
