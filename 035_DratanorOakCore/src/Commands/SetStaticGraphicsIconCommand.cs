using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command that requests applying an icon static graphics to cells within a <see cref="TableObject"/>.
    /// </summary>
    /// <param name="tableObjectKey">The key of the table object to modify.</param>
    /// <param name="cellKeys">The keys of the cells to apply the icon graphics to.</param>
    /// <param name="icon">The key of the icon to display.</param>
    public sealed class SetStaticGraphicsIconCommand(PageObjectKey tableObjectKey, ImmutableHashSet<CellStructureKey> cellKeys, IconKey icon)
    {
        /// <summary>The keys of the cells to apply the icon graphics to.</summary>
        public ImmutableHashSet<CellStructureKey> CellKeys { get; } = cellKeys;
        /// <summary>The key of the icon to display.</summary>
        public IconKey Icon { get; } = icon;
        /// <summary>The key of the table object to modify.</summary>
        public PageObjectKey TableObjectKey { get; } = tableObjectKey;
    }
}
