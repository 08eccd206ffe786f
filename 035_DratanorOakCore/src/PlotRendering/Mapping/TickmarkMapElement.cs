using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using Dratanor.Library;

namespace Dratanor.Oak.Core.PlotRendering.Mapping
{
    /// <summary>
    /// Map element representing a single axis-tick connector.
    /// </summary>
    /// <param name="start">The start point of the tick connector.</param>
    /// <param name="end">The end point of the tick connector.</param>
    /// <param name="zOrder">The Z-order used for layering.</param>
    /// <param name="color">The stroke colour of the tick connector.</param>
    /// <param name="thickness">The stroke thickness of the tick connector.</param>
    [RequireExtensionSupport(typeof(IBroadPhaseCollisionDetector), Justification = "TickmarkMapElement must support broad-phase collision detection.")]
    [RequireExtensionSupport(typeof(IPreciseCollisionDetector), Justification = "TickmarkMapElement must support precise collision detection.")]
    public sealed class TickmarkMapElement(Point start, Point end, int zOrder, Color color, double thickness) : IRenderableMapElement
    {
        /// <inheritdoc />
        public Rectangle BoundingBox => Bounds;

        /// <inheritdoc />
        public Rectangle Bounds => new(0, 0, 0, 0);

        /// <summary>
        /// Color and Thickness are not validated; only the end points are checked when the element
        /// is built.
        /// </summary>
        public Color Color { get; } = color;

        /// <summary>
        /// End is validated before Start, as property initialisers run in declaration order, so a
        /// bad End is reported first when both are bad.
        /// </summary>
        public Point End { get; } = end.ValidateArgument(nameof(end));

        /// <inheritdoc />
        public IEnumerable<Rectangle> Primitives
        {
            // The single primitive is the same empty rectangle, so precise collision gets nothing
            // to hit either.
            get { yield return Bounds; }
        }

        public Point Start { get; } = start.ValidateArgument(nameof(start));

        public double Thickness { get; } = thickness;

        public int ZOrder { get; } = zOrder;

        /// <summary>
        /// Determines whether the supplied <paramref name="other"/> element refers to the same instance as this map element.
        /// </summary>
        /// <param name="other">The element to compare with this map element.</param>
        /// <returns><c>true</c> when both references point at the same instance; otherwise <c>false</c>.</returns>
        public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

        /// <summary>Projects this element into renderer artifacts, offsetting the
        /// tick's endpoints by <paramref name="offset"/>.</summary>
        /// <param name="offset">Translation applied to the tick geometry.</param>
        /// <param name="clipBounds">Clip rectangle; ignored for ticks.</param>
        /// <returns>One <see cref="LineArtifact"/> at <see cref="ZOrder"/>.</returns>
        /// <remarks><paramref name="clipBounds"/> is unused.</remarks>
        public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
        {
            // Always one solid line through both offset end points; clipBounds is not used, so
            // ticks are never clipped here.
            yield return new LineArtifact(Start + offset, End + offset, ZOrder, Line.Solid, Thickness, Color);
        }
    }
}
