using Dratanor.Library.Serializable.Collections;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A named group of colours in the colour picker.
    /// </summary>
    public interface IColorGroup
    {
        string Name { get; }

        IReadOnlyObservableCollection<IColorPack> Colors { get; }
    }
}
