using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Contains extension methods for the <see cref="IPlotSpace"/> interface.
    /// </summary>
    public static class PlotSpaceExtensions
    {
        /// <summary>
        /// Calculates a point's position as a fraction of the plot space size.
        /// </summary>
        /// <param name="plotSpace">The plot space.</param>
        /// <param name="point">The point to calculate position for.</param>
        /// <returns>The point's position as a fraction of the plot space.</returns>
        public static Point CalculatePointAsPercentageAcrossBounds(this IPlotSpace plotSpace, Point point)
        {
            // A zero width or height gives infinity or NaN. For example, with a width of 200, an X
            // of 50 gives 0.25.
            return new Point(point.X / plotSpace.Bounds.Width, point.Y / plotSpace.Bounds.Height);
        }

        /// <summary>
        /// Calculates the unclipped position of the plot space edge.
        /// </summary>
        /// <param name="plotSpace">The plot space.</param>
        /// <param name="position">The edge that is targeted.</param>
        /// <returns>The position.</returns>
        public static double EdgePosition(this IPlotSpace plotSpace, Position position)
        {
            // Unknown positions fall back to the left edge instead of throwing.
            return position switch
            {
                Position.Left => plotSpace.Bounds.Left,
                Position.Top => plotSpace.Bounds.Top,
                Position.Right => plotSpace.Bounds.Right,
                Position.Bottom => plotSpace.Bounds.Bottom,
                _ => plotSpace.Bounds.Left,
            };
        }
    }
}
