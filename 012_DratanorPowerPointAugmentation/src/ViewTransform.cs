/*
 * Immutable view origin and scale, compared component by component with the IsCloseTo extension
 * instead of exact equality.
 */
using Dratanor.Library.Extensions;

namespace Dratanor.PowerPoint.Augmentation
{
    public struct ViewTransform
    {
        #region Constructors

        public ViewTransform(double originX, double originY, double scale)
        {
            OriginX = originX;
            OriginY = originY;
            Scale   = scale;
        }

        #endregion

        /// <summary>
        /// Zero origin and a scale of 1, leaving coordinates unchanged.
        /// </summary>
        public static ViewTransform Default { get; } = new ViewTransform(0, 0, 1);

        #region Properties

        public double OriginX { get; }

        public double OriginY { get; }

        public double Scale { get; }

        #endregion

        #region Methods

        /// <summary>
        /// True only when all three components are close.
        /// </summary>
        public bool IsCloseTo(ViewTransform other)
        {
            return OriginX.IsCloseTo(other.OriginX) &&
                   OriginY.IsCloseTo(other.OriginY) &&
                   Scale.IsCloseTo(other.Scale);
        }

        #endregion
    }
}
