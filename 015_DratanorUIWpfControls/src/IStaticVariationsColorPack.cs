using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A colour that comes with a fixed set of shades, shown beside it in the picker.
    /// </summary>
    public interface IStaticVariationsColorPack : IColorPack
    {
        ImmutableArray<Color> Variations { get; }
    }
}
