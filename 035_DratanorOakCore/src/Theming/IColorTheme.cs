using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// An object with many <see cref="Color" /> properties.
    /// </summary>
    public interface IColorTheme
    {
        /// <summary>
        /// Gets the name of the <see cref="IColorTheme" />.
        /// </summary>
        /// <value>The name of the <see cref="IColorTheme" />.</value>
        string Name { get; }

        /// <summary>
        /// Gets a <see cref="IColorGroup" /> with <see cref="IStaticVariationsColorPack" /> instances.
        /// </summary>
        /// <returns>A <see cref="IColorGroup" /> with <see cref="IStaticVariationsColorPack" /> instances.</returns>
        IColorGroup GetColorGroup();
    }
}
