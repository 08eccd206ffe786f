using Dratanor.Library.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Contains extension methods for horizontal value axis plot spaces.
    /// </summary>
    public static class HorizontalValueAxisPlotSpaceExtensionMethods
    {
        /// <summary>
        /// Gets all tick marks on the horizontal value axis plot space.
        /// </summary>
        /// <param name="space">The horizontal value axis plot space.</param>
        /// <returns>An enumeration containing all tick marks for the value axis.</returns>
        public static IEnumerable<Tick> GetHorizontalValueAxisTickmarks(this IHorizontalValueAxisPlotSpace space)
        {
            // The result is relative to Bounds.Left, unlike the gridlines, which are absolute; no
            // growth direction is applied.
            return space.HorizontalValueAxis.GetMajorTickmarks().Select(x => new Tick(x.Value, space.Origo.X + x.Position - space.Bounds.Left));
        }
    }
}
