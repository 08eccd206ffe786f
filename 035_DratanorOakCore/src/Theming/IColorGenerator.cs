using Dratanor.Foundation.Extensions;
using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// Generates colors based on a given color.
    /// </summary>
    public interface IColorGenerator
    {
        /// <summary>
        /// Generates colors based on a color.
        /// </summary>
        /// <returns>Generated colors.</returns>
        Color[] GenerateColors(Color baseColor);
    }
}
