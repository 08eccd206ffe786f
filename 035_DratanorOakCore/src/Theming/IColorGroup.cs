using Dratanor.Foundation.Extensions;
using Dratanor.Library.ComponentModel;
using Dratanor.Library.ObjectModel.Metadata.Core;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Library.Serializable.Data;
using Dratanor.Library.Serializable.ObjectModel.Metadata;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.ComponentModel.Scaling;
using Dratanor.Oak.Core.Data.Slots;
using Dratanor.Oak.Core.Modification.Driven;
using Dratanor.Oak.Core.UI.Charting;
using Dratanor.Oak.Core.Utility;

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
