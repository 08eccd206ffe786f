using Dratanor.Library.Serializable.Collections;
using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// Represents a base color and its six variations, which are static and cannot be changed.
    /// </summary>
    public interface IStaticVariationsColorPack : IColorPack
    {
        /// <summary>
        /// Gets an immutable array containing the <see cref="Color" /> instances of the `ColorPack`'s variations.
        /// </summary>
        /// <value>An immutable array containing the <see cref="Color" /> instances of the `ColorPack`'s variations.</value>
        ImmutableArray<Color> Variations { get; }
    }
}
