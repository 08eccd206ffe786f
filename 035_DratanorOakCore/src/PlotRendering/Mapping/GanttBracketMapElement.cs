/*
 * Describes a Gantt bracket for plot mapping. A single rectangle serves as both bounding box and
 * collision primitive, and rendering emits one filled path placed at the bounds' top-left corner
 * plus the offset. BracketGeometry builds that path as a closed outline: a one-unit-thick
 * horizontal bar at half height, an upright leg at each end, and a solid triangular tip pointing
 * down from the centre. Two such elements count as the same when their Bracket values are equal.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Artifacts = Dratanor.Elements.Artifacts;
namespace Dratanor.Oak.Core.PlotRendering.Mapping {
    /// <summary>
    /// RENDERABLE: Bounds = Primary bracket line, Primitives = Bounds
    /// </summary>
    public sealed record GanttBracketMapElement(Rectangle Bounds, GanttPlotBracket Bracket) : IRenderableMapElement {
        public Rectangle BoundingBox => Bounds;

        public IEnumerable<Rectangle> Primitives {
            get {
                yield return BoundingBox;
            }
        }

        /// <summary>
        /// Identity rests on the Bracket value alone, so two elements with different Bounds but
        /// equal brackets are treated as the same.
        /// </summary>
        public bool IsSame(ICollidablePlotElement other) => (other is GanttBracketMapElement a) && a.Bracket.Equals(Bracket);

        public PathGeometry BracketGeometry(Size size) {
            // Half of a one-unit stroke width, so each edge of the shape is stroked across its
            // nominal position.
            const double offset = 0.5;
            Double halfWidth = size.Width / 2, halfHeight = size.Height / 2;

            // The eleven segments walk around the bracket outline. They run over the left leg,
            // along the top of the bar, over the right leg and back along the bottom, out to the
            // tip and up to the start. For a 100 by 20 size, the bar spans y 9.5 to 10.5, the legs
            // rise to y 0 at x 0 and 100, and the tip's base runs from x 40 to 60 with its apex at
            // (50, 20).
            ImmutableArray<ISegment> segments = [
                    new LineSegment(new(-offset, 0), new(offset, 0)),
                    new LineSegment(new(offset, 0), new(offset, halfHeight - offset)),
                    new LineSegment(new(offset, halfHeight - offset), new(size.Width - offset, halfHeight - offset)),
                    new LineSegment(new(size.Width - offset, halfHeight - offset), new(size.Width - offset, 0)),
                    new LineSegment(new(size.Width - offset, 0), new(size.Width + offset, 0)),
                    new LineSegment(new(size.Width + offset, 0), new(size.Width + offset, halfHeight + offset)),
                    new LineSegment(new(size.Width + offset, halfHeight + offset), new(halfWidth + halfHeight, halfHeight + offset)),
                    new LineSegment(new(halfWidth + halfHeight, halfHeight + offset), new(halfWidth, size.Height)),
                    new LineSegment(new(halfWidth, size.Height), new(halfWidth - halfHeight, halfHeight + offset)),
                    new LineSegment(new(halfWidth - halfHeight, halfHeight + offset), new(-offset, halfHeight + offset)),
                    new LineSegment(new(-offset, halfHeight + offset), new(-offset, 0))
                ];

            return new(FillRule.EvenOdd, [new(true, true, segments)], size.Width, size.Height);
        }

        /// <summary>
        /// Width is the horizontal span endX minus startX, and height is always the element's own
        /// Bounds height.
        /// </summary>
        public PathGeometry BracketGeometry(double startX, double endX) => BracketGeometry(new(endX - startX, Bounds.Height));

        public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds) {
            // The outline is filled with the style's Fill and drawn with no pen, so its visible
            // thickness comes entirely from the geometry.
            yield return new Artifacts.PathArtifact(Bounds.Point + offset, 1, Bracket.Style.ZOrder, Bracket.Style.Fill, Dratanor.Elements.Primitives.Line.Solid, Dratanor.Elements.Primitives.Pen.None, BracketGeometry(Bounds.Size), LineCap.Flat, LineCap.Flat);
        }
    }
}
