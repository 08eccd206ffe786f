using Dratanor.Elements;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping
{
    /// <summary>
    /// Map element implementing the <see cref="ICollidablePlotElement"/> contract with
    /// plain rectangle geometry: the rectangle is both the bounding box and the single
    /// primitive, and identity is value equality.
    /// </summary>
    /// <param name="Bounds">The rectangle geometry for the map element.</param>
    public record RectangleMapElement(Rectangle Bounds) : ICollidablePlotElement
    {
        /// <inheritdoc />
        public Rectangle BoundingBox => Bounds;

        /// <inheritdoc />
        public IEnumerable<Rectangle> Primitives => GetPrimitives();

        /// <inheritdoc />
        public bool IsSame(ICollidablePlotElement other) => other is RectangleMapElement rme && rme == this;

        /// <summary>
        /// Enumerates the rectangles that make up this element's collidable primitives: the
        /// element's bounding rectangle.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="Rectangle"/> representing the primitives.</returns>
        private IEnumerable<Rectangle> GetPrimitives() { yield return Bounds; }
    }
}
