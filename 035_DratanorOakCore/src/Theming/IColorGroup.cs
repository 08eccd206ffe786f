using Dratanor.Foundation.Extensions;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core.Behavior.HistoryCommands;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// Represents a group of <see cref="IStaticVariationsColorPack"/> instances.
    /// </summary>
    public interface IColorGroup
    {
        /// <summary>
        /// Gets a <see cref="IReadOnlyObservableCollection{T}"/> of the group's <see cref="IStaticVariationsColorPack"/> instances.
        /// </summary>
        /// <value>A <see cref="IReadOnlyObservableCollection{T}"/> of the group's <see cref="IStaticVariationsColorPack"/> instances.</value>
        IReadOnlyObservableCollection<IColorPack> Colors { get; }
    }
}
