using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// One colour of a colour picker group.
    /// </summary>
    public interface IColorPack
    {
        Color BaseColor { get; }
    }
}
