/*
 * Ties a plot auxiliary to the rectangle it occupies so it can take part in collision checks as
 * one rectangle. Identity follows the auxiliary reference and not the bounds, so a copy moved with
 * Offset still counts as the same element.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    using Dratanor.Library.Extensions;
    using Dratanor.Library.Geometry;
    using System.Collections.Generic;

    public sealed class AuxiliaryRoot : ICollidablePlotElement
    {
        public AuxiliaryRoot(Rectangle bounds, IPlotAuxiliary auxiliary)
        {
            BoundingBox = bounds;
            Auxiliary = auxiliary;
        }

        public IPlotAuxiliary Auxiliary
        {
            get;
        }

        public Rectangle BoundingBox
        {
            get;
        }

        /// <summary>
        /// Yields the bounding box and nothing else, so collision tests see this element as a
        /// single rectangle.
        /// </summary>
        public IEnumerable<Rectangle> Primitives
        {
            get
            {
                yield return BoundingBox;
            }
        }

        public bool IsSame(ICollidablePlotElement other)
        {
            return other is AuxiliaryRoot auxiliary && Auxiliary == auxiliary.Auxiliary;
        }

        public AuxiliaryRoot Offset(Vector offset)
        {
            var bounds = BoundingBox.Offset(offset);
            return new AuxiliaryRoot(bounds, Auxiliary);
        }
    }
}
