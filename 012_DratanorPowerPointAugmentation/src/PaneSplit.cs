/*
 * Immutable pair of horizontal and vertical split fractions; ApplicationWindow multiplies Vertical
 * by the workspace height to find the split line.
 */
using Dratanor.Library.Extensions;

namespace Dratanor.PowerPoint.Augmentation
{
    public struct PaneSplit
    {
        #region Constructors

        public PaneSplit(double horizontal, double vertical)
        {
            Horizontal = horizontal;
            Vertical   = vertical;
        }

        #endregion

        #region Properties

        public double Horizontal { get; }

        public double Vertical { get; }

        #endregion

        #region Methods

        /// <summary>
        /// True only when both components are close under the IsCloseTo extension.
        /// </summary>
        public bool IsCloseTo(PaneSplit other)
        {
            return Horizontal.IsCloseTo(other.Horizontal) &&
                   Vertical.IsCloseTo(other.Vertical);
        }

        #endregion
    }
}
