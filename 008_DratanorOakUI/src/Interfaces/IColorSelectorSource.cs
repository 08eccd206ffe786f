using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Collections;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.Interfaces
{
    /// <summary>
    /// Provides ColorGroups for the color selector.
    /// </summary>
    public interface IColorSelectorSource
    {
        /// <summary>
        /// List of color groups.
        /// </summary>
        List<IColorGroup> ColorGroups { get; }
    }
}
