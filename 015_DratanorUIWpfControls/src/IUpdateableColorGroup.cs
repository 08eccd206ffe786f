using System.Windows.Media;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A colour group that remembers the colours the user picks (such as recent colours).
    /// </summary>
    public interface IUpdateableColorGroup : IColorGroup
    {
        void Add(Color color);

        bool TryMove(Color color);
    }
}
