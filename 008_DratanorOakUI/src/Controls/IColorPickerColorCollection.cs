/*
 * A named collection that exposes its picker schemes as an immutable observable collection.
 */
using Dratanor.Library.Serializable.Collections;

namespace Dratanor.Oak.UI.Controls
{
    public interface IColorPickerColorCollection
    {
        string Name { get; }
        ImmutableObservableCollection<IColorPickerScheme> Schemes { get; }
    }
}
