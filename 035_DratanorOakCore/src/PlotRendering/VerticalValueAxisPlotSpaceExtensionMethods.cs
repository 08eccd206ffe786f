using Dratanor.Library.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Contains extension methods for vertical value axis plot spaces.
    /// </summary>
    public static class VerticalValueAxisPlotSpaceExtensionMethods
    {
        /// <summary>
        /// Gets all tick marks on the vertical value axis plot space.
        /// </summary>
        /// <param name="space">The vertical value axis plot space.</param>
        /// <returns>An enumeration containing all tick marks for the value axis.</returns>
        public static IEnumerable<Tick> GetVerticalValueAxisTickmarks(this IVerticalValueAxisPlotSpace space)
        {
            // Unlike the horizontal tickmarks, these use the growth direction and are not made
            // relative to the bounds.
            return space.VerticalValueAxis.GetMajorTickmarks().Select(x => new Tick(x.Value, space.Origo.Y + x.Position * space.GrowthDirection.Y));
        }
    }
}
