using System.Windows.Media;

namespace Dratanor.Oak.Core.Modification
{
    /// <summary>
    /// Provides a <see cref="Color"/> for a specific series within a series family.
    /// </summary>
    public interface IColorSource
    {
        /// <summary>
        /// Gets the color, given a specific series.
        /// </summary>
        ///
        /// <returns>
        /// The color of the series within the series family.
        /// </returns>
        Color GetColor(int seriesIndex, int seriesCount);
    }
}
