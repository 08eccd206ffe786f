using Dratanor.Elements;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping
{
    /// <summary>
    /// Map element representing a line drawn along a value axis.
    /// </summary>
    /// <param name="start">The start point of the axis line.</param>
    /// <param name="end">The end point of the axis line.</param>
    /// <param name="thickness">The stroke thickness of the axis line.</param>
    [RequireExtensionSupport(typeof(IBroadPhaseCollisionDetector), Justification = "ValueAxisLineMapElement must support broad-phase collision detection.")]
    [RequireExtensionSupport(typeof(IPreciseCollisionDetector), Justification = "ValueAxisLineMapElement must support precise collision detection.")]
    public class ValueAxisLineMapElement(Point start, Point end, double thickness) : IAxisLineMapElement
    {
        /// <inheritdoc />
        public Rectangle BoundingBox => Bounds;

        /// <inheritdoc />
        public Rectangle Bounds { get; } = Rectangle.From(start, end).Inflate(thickness / 2d);

        /// <inheritdoc />
        public Point End { get; } = end;

        /// <inheritdoc />
        public IEnumerable<Rectangle> Primitives => [Bounds];

        /// <inheritdoc />
        public Point Start { get; } = start;

        /// <inheritdoc />
        public double Thickness { get; } = thickness;

        /// <summary>
        /// Determines whether the supplied <paramref name="other"/> element refers to the same instance as this map element.
        /// </summary>
        /// <param name="other">The element to compare with this map element.</param>
        /// <returns><c>true</c> when both references point at the same instance; otherwise <c>false</c>.</returns>
        public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

        /// <summary>Projects this element into renderer artifacts. Yields nothing —
        /// the line is drawn by outer-plate enumeration; the element exists
        /// to identify which line is the axis line.</summary>
        /// <param name="offset">Translation applied to any artifacts (ignored).</param>
        /// <param name="clipBounds">Clip rectangle (ignored).</param>
        /// <returns>An empty enumeration.</returns>
        /// <remarks>Overriding this default behaviour causes the axis line to be drawn twice.</remarks>
        public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
        {
            // Render logic is done by outer plate enumeration. This element type is used identify which line is axis line. Overriding this will cause double render.
            yield break;
        }
    }
}
